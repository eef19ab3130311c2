/*
 * Handler signature taking a sender and RichTextPanelEventArgs.
 */
using dalvilio.PlayerLib.WPF_Liquid.Richtext.Components;
using System;

namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
    public delegate void RichTextPanelEventHandler(Object sender, RichTextPanelEventArgs e);
}

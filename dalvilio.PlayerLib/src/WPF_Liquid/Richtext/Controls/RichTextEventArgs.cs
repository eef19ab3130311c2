using System;

namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
    /// <summary>
    /// These carry no data; handlers get nothing beyond the sender.
    /// </summary>
    public class RichTextBoxEventArgs : EventArgs
    {
    }

    public class RichTextBoxHtmlEventArgs : EventArgs
    {
    }

    public class RichTextPanelEventArgs : EventArgs
    {
    }

    public class TableEventArgs : EventArgs
    {
    }
}

namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Components
{
    public class AutoCompleteEventArgs : EventArgs
    {
    }
}

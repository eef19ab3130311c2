using System;

namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Components
{
    /// <summary>
    /// Typ der Ereignismethode, die AutoComplete-Ereignisbenachrichtigungen
    /// behandelt.
    /// </summary>
    /// <param name="sender">
    /// RichTextBox-Objekt, das die AutoComplete-Ereignisbenachrichtigung
    /// sendet.
    /// </param>
    /// <param name="e">
    /// AutoCompleteEventArgs, das Informationen über das AutoComplete-Ereignis
    /// liefert.
    /// </param>
    public delegate void AutoCompleteEventHandler(Object sender, AutoCompleteEventArgs e);
}

namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
	/// <summary>
	/// Stellt den Aktivitätsmodus des RichTextBoxes dar.
	/// </summary>
	public enum SelectMode
	{
		/// <summary>
		/// Den Textbearbeitung-Modus aktivieren.
		/// </summary>
		Edit,
		/// <summary>
		/// Den Lesemodus (schreibgeschützt) aktivieren.
		/// </summary>
		ReadOnly,
		/// <summary>
		/// Den Auswahlmodus aktivieren.
		/// </summary>
		Select
	}
}

namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
	/// <summary>
	/// Stellt ein Format dar, in dem die Daten in- und exportiert werden.
	/// </summary>
	public enum Format
	{
		/// <summary>
		/// HTML-Format.
		/// </summary>
		HTML,
		/// <summary>
		/// Einfacher Text.
		/// </summary>
		Text,
		/// <summary>
		/// XPS-XML-Format.
		/// </summary>
		XML,
		/// <summary>
		/// XPS-XAML-Format.
		/// </summary>
		XAML
	}
}

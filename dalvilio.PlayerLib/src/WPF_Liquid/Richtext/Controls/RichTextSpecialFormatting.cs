namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
	/// <summary>
	/// Stellt zusätzliche Formatierungen dar
	/// </summary>
	public enum RichTextSpecialFormatting
	{
		/// <summary>
		/// Keine zusätzliche Formatierung.
		/// </summary>
		None,
		/// <summary>
		/// Index-Formatierung.
		/// </summary>
		Subscript,
		/// <summary>
		/// Hochstell-Formatierung.
		/// </summary>
		Superscript
	}
}

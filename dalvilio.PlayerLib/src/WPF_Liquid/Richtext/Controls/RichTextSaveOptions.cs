namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
	/// <summary>
	/// Stellt die Optionen beim Speichern dar.
	/// </summary>
	public enum RichTextSaveOptions
	{
		/// <summary>
		/// Powers of two, so options combine with bitwise OR. Example: ListStyles | InlineStyles is
		/// 3.
		/// </summary>
		None = 0,
		ListStyles = 1,
		InlineStyles = 2,
		ExcludeCustomStyles = 4
	}
}

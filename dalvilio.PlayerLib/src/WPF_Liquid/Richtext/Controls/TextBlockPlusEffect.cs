namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
	/// <summary>
	/// Stellt die Art des Effekts dar.
	/// </summary>
	public enum TextBlockPlusEffect
	{
		None,
		Strike
	}

	/// <summary>
	/// Stellt die Art des Auswahleffekts dar.
	/// </summary>
	public enum TextBlockPlusSelectionEffect
	{
		/// <summary>
		/// This is the only member, so every value, including the default, is DottedUnderline.
		/// </summary>
		DottedUnderline
	}
}

namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
	/// <summary>
	/// Stellt den Stilansatz für einen
	/// Rahmeneffekt dar.
	/// </summary>
	public enum BorderEffect
	{
		/// <summary>
		/// None is 0, so a default-initialized value means no border.
		/// </summary>
		None,
		Solid,
		Dotted,
		Dashed
	}
}

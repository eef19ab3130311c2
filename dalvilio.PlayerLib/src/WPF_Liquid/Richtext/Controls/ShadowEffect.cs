namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
	/// <summary>
	/// Stellt einen Schatteneffekt dar.
	/// </summary>
	public enum ShadowEffect
	{
		/// <summary>
		/// None is 0, so a default-initialized value means no shadow.
		/// </summary>
		None,
		Slight,
		Normal
	}
}

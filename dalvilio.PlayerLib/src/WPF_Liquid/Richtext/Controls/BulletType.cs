namespace dalvilio.PlayerLib.WPF_Liquid.Richtext.Controls
{
	/// <summary>
	/// Stellt eine Aufzählungszeichen-Art
	/// dar.
	/// </summary>
	public enum BulletType
	{
		/// <summary>
		/// Bullet is 0, so an unset BulletType defaults to Bullet.
		/// </summary>
		Bullet,
		Number,
		Image,
		Indent
	}
}

namespace dalvilio.PlayerLib.Controls.Animationen.PathAnimation
{
	//
	// Summary:
	//     Diese Aufzählung gibt an, auf welches Layoutelement angewandt wird, das den Pfad
	//     darstellt, während eine animierung ausgeführt wird.
	public enum PathAnimationSource
	{
		/// <summary>
		///Gibt an, dass die X-Koordinate die Länge des 
		/// Animationspfads darstellt. 
		/// </summary>
		X,
		/// <summary>
		///Gibt an, dass die Y Koordinate die Länge des 
		/// Animationspfads darstellt. 
		/// </summary>
		Y,
		/// <summary>
		///Gibt an, dass die Winkeleigenschaft die Länge 
		/// des Animationspfads darstellt. 
		/// </summary>
		Angle,
	}
}

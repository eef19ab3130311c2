namespace dalvilio.PlayerLib.Display.TouchButtons
{
	/// <summary> Der aktuelle Playstate des Buttons. </summary>
	public enum ButtonPlayState
	{
		/// <summary> Field to prevent result of XMLSerializer of button states in PlayerUserControl and TouchControl to be 0. </summary>
		Play = 1,
		/// <summary>
		/// Pause is 2 by implicit numbering. Inserting a value before it changes stored numbers.
		/// </summary>
		Pause,
	}
	/// <summary> Der aktuelle Screenstate des Buttons. </summary>
	public enum ButtonScreenState
	{
		/// <summary> Field to prevent result of XMLSerializer of button states in PlayerUserControl and TouchControl to be 0. </summary>
		FullScreen = 1,
		/// <summary>
		/// Normal is 2 and None is 3. Reordering changes the serialized values.
		/// </summary>
		Normal,
		None,
	}

	public interface ITouchButton
	{
		bool IsNavigationVisible { get; set; }
		bool IsNumerationVisible { get; set; }
		bool ShowAll { get; set; }
		ButtonPlayState CurrentPlayState { get; set; }
		ButtonScreenState CurrentScreenState { get; set; }
		string SektorID { get; set; }
	}
}

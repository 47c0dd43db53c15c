/// <summary>
/// Mini-game input gestures; MAX equals 3, the number of gestures declared before it.
/// </summary>
public enum MiniGameButtonType
	{
		Tap,
		Flick,
		Slide,

		MAX,
	}

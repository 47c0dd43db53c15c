/// <summary>
/// Mini-game kinds; the select scene sets Training on Training00Scene.MGType.
/// </summary>
public enum MiniGameType
	{
		None,
		Training,
		PV,
	}

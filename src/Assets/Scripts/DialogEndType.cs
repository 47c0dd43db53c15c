/// <summary>
/// Dialog outcomes; the mini-game select scene's dialog handler acts only on Yes and No.
/// </summary>
public enum DialogEndType {
    NotEnd,
    Yes,
    No,
    None,      
	Choice,
}

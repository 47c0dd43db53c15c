/// <summary>
/// Two list scroll kinds, Flick and Over, valued 0 and 1.
/// </summary>
public enum enListSctollType
{
	Flick,
	Over,
}

/// <summary>
/// Touch ratings from Bad to Perfect; MAX equals 3, the number of ratings.
/// </summary>
public enum MiniGameTouchValue
	{
		Bad,
		Good,
		Perfect,
		MAX,
	}

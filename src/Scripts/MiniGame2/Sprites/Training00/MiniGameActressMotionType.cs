/// <summary>
/// ミニゲームの女優モーション（WA2Actress.MotionListsの2番目の添字）
/// </summary>
public enum MiniGameActressMotionType
{
	/// <summary>
	/// Takes its number from the mini-game motion pack type, not from zero.
	/// </summary>
	Average		= (int)WA2Data.MotionPackType.MiniGame,
}

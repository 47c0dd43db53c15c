/// <summary>
/// ミニゲームの結果ランク（低い順）
/// ランク別ボイス（1401 + ランク）とランク別獲得WP（MiniGameWPDataItem.m_RankWP）の添字になる
/// </summary>
public enum GameRank
{
	RANK_C = 0,
	RANK_B,
	RANK_A,
	RANK_S,
}

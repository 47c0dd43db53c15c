/// <summary>
/// 非表示の方法
/// </summary>
public enum enSchollItemVisibleType
{
	/// <summary>
	/// 透明
	/// </summary>
	VISIBLE,

	/// <summary>
	/// 見えない
	/// </summary>
	INVISIBLE,

	/// <summary>
	/// 見えない+描画コスト削減
	/// </summary>
	GONE,

	/// <summary>
	/// 非表示化しない
	/// </summary>
	IGNORE,
}

using UnityEngine;

/// <summary>
/// 構造体スプライトグループ基本情報
/// </summary>
public class StSpriteGroupBaseData{
	public Vector3					position;		// グループの座標
	/// <summary>
	/// Null until assigned; each entry describes one sprite of the group.
	/// </summary>
	public StSpriteBaseData[]		dataarray;		// グループ毎のスプライト情報配列
}

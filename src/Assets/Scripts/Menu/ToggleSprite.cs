using UnityEngine;

/// <summary>
/// オン・オフの状態を持つスプライト
/// </summary>
public class ToggleSprite : TouchSprite
{
	/// <summary>
	/// スプライト名（ゲームオブジェクト名）
	/// </summary>
	public string spriteName {
		get { return gameObject.name; }
	}

	/// <summary>
	/// オン・オフ
	/// </summary>
	public bool Toggle { get; set; }

	/// <summary>
	/// 半色（暗く）表示するか
	/// </summary>
	public void SetHalfColor(bool _half) {
		// true shows the sprite gray (dimmed); false shows it white (full color).
		SetColor(_half ? Color.gray : Color.white);
	}
}

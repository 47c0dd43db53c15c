using UnityEngine;

/// <summary>
/// オン・オフで表示（UV）を切り替えるスプライト
/// UVが未指定(幅0)の状態は初期化時のUVを使う
/// </summary>
public class ToggleSprite : TouchSprite
{
	public Rect m_OffUV;						// オフ時のUV（ピクセル）
	public Rect m_OnUV;							// オン時のUV（ピクセル）

	private static readonly Color HalfColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);	// 半色時の色

	private bool m_Toggle;
	private bool m_IsHalfColor;

	/// <summary>
	/// スプライト名（ゲームオブジェクト名）
	/// </summary>
	public string spriteName {
		get { return gameObject.name; }
	}

	/// <summary>
	/// オン・オフ
	/// </summary>
	public bool Toggle {
		get { return m_Toggle; }
		set {
			m_Toggle = value;
			Rect r = m_Toggle ? m_OnUV : m_OffUV;
			ChangeUV((int)r.x, (int)r.y, (int)r.width, (int)r.height);
		}
	}

	public override void Initialize() {
		base.Initialize();
		Rect now = new Rect(pixelX, pixelY, pixelWidth, pixelHeight);
		if (m_OffUV.width == 0) { m_OffUV = now; }
		if (m_OnUV.width == 0) { m_OnUV = now; }
		Toggle = m_Toggle;
		SetHalfColor(m_IsHalfColor);
	}

	/// <summary>
	/// 半色（暗く）表示するか
	/// </summary>
	public void SetHalfColor(bool _half) {
		m_IsHalfColor = _half;
		SetColor(_half ? HalfColor : Color.white);
	}
}

using UnityEngine;

/// <summary>
/// UVアニメーションスプライト
/// テクスチャ上で右へpixelWidthずつ並んだコマを一定時間ごとに順に表示する（ループ）
/// </summary>
public class UVAnimSprite : TouchSprite
{
	public int m_FrameNum = 1;					// コマ数
	public float m_FrameTime = 0.1f;			// 1コマの表示時間（秒）

	private int m_Frame;						// 現在のコマ
	private float m_Timer;

	public override void Initialize() {
		// 最初のコマに戻す
		pixelX -= m_Frame * pixelWidth;
		m_Frame = 0;
		m_Timer = 0.0f;
		base.Initialize();
	}

	public override void SelfUpdate() {
		base.SelfUpdate();
		if (!IsInitialized || !IsDraw || m_FrameNum <= 1 || m_FrameTime <= 0.0f) {
			return;
		}
		m_Timer += Time.deltaTime;
		while (m_Timer >= m_FrameTime) {
			m_Timer -= m_FrameTime;
			int baseX = pixelX - m_Frame * pixelWidth;
			m_Frame = (m_Frame + 1) % m_FrameNum;
			ChangeUV(baseX + m_Frame * pixelWidth, pixelY, pixelWidth, pixelHeight);
		}
	}
}

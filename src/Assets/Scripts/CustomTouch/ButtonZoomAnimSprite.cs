/*
 * Adds a looping size pulse and a touch zoom to the three-state button. Each frame, while not
 * touched and with m_isZoom set, SelfUpdate interpolates localScale between m_ZoomSize2 and
 * m_ZoomSize1, advancing m_ZoomWait by m_ZoomSpeed times GameData.deltaTime, then reverses
 * direction. On press, TouchBegan sets the base class's target scale from the current scale times
 * m_TouchZoom before the base handler runs.
 */
using UnityEngine;

public class ButtonZoomAnimSprite : ButtonSprite {

	/// <summary>
	/// タッチした時の変化率
	/// </summary>
	public Vector2 m_TouchZoom = Vector2.one;

	/// <summary>
	/// ループ変化時のサイズ１
	/// </summary>
	public Vector2 m_ZoomSize1 = Vector2.one;
	/// <summary>
	/// ループ変化時のサイズ２
	/// </summary>
	public Vector2 m_ZoomSize2 = Vector2.one;
	/// <summary>
	/// 変化速度
	/// </summary>
	public float m_ZoomSpeed = 1.0f;
	/// <summary>
	/// 変化させるかどうか
	/// </summary>
	public bool m_isZoom = false;

	//ループ変化中サイズフラグ
	private bool m_isZooming1 = true;

	/// <summary>
	/// ループ変化待ち
	/// </summary>
	private float m_ZoomWait;

	public override void Initialize()
	{
		base.Initialize();
	}

	//開放
	void OnDestory()
	{
	}

	public override void SelfUpdate()
	{
		base.SelfUpdate();

		if(IsActive == true)
		{
			//タッチ中なら無視
			return;
		}

		if(m_isZoom == false)
		{
			//サイズ変更しないなら無視
			return;
		}

		Vector3 size = transform.localScale;
		if(m_isZooming1 == true)
		{
			// Example: a speed of 2 and a deltaTime of 0.1 add 0.2 per frame, so one leg takes
			// five frames. m_ZoomWait can pass 1 slightly on the last frame, giving a scale just
			// beyond the end size.
			m_ZoomWait += m_ZoomSpeed*GameData.deltaTime;

			Vector2 zoom = m_ZoomSize1 - m_ZoomSize2;
			zoom = m_ZoomSize2+ zoom * m_ZoomWait;
			size.x = zoom.x;
			size.y = zoom.y;
			transform.localScale = size;
			//サイズ反映
			TransformSprite();

		}else{
			m_ZoomWait += m_ZoomSpeed*GameData.deltaTime;

			Vector2 zoom = m_ZoomSize2  - m_ZoomSize1 ;
			zoom = m_ZoomSize1  + zoom * m_ZoomWait;
			size.x = zoom.x;
			size.y = zoom.y;
			transform.localScale = size;
			//サイズ反映
			TransformSprite();
		}
		
		if(m_ZoomWait >= 1.0f)
		{
			// Flipping the direction and zeroing the timer makes the next leg start from the size
			// this leg ended on.
			m_isZooming1 = !m_isZooming1;
			m_ZoomWait = 0.0f;
		}
	
	}

	/// <summary>
	///　演出用初期化処理
	/// </summary>
	public void SetInitScale()
	{
		Vector3 size = transform.localScale;
		// Restarts the loop so the next leg runs from m_ZoomSize1 toward m_ZoomSize2.
		m_ZoomWait = 0;
		m_isZooming1  = true;
		size.x = m_ZoomSize1.x;
		size.y = m_ZoomSize1.y;
		transform.localScale = size;

	}
	public override void TouchBegan( Vector3 touchPos )

	{
		///演技中なら拒否
		if(IsAnimNone == false)
		{
			return;
		}

		Vector3 size = transform.localScale;

		// Example: a current scale of 1.2 and an m_TouchZoom.x of 0.9 give a target of 1.08. The
		// base scale is the pulse's current size, not a fixed value.
		targetScale.x = m_TouchZoom.x * size.x;
		targetScale.y = m_TouchZoom.y * size.y;
		baseScale.x = size.x;
		baseScale.y = size.y;
		base.TouchBegan(touchPos);
	}
	
	/// <summary>
	/// 終了位置（正常終了）
	/// </summary>
	public override void TouchEnded( Vector3 touchPos )
	{
		base.TouchEnded(touchPos);
	}
	/// <summary>
	/// タッチがキャンセルした場合
	/// </summary>
	public override void TouchCanceled(Vector3 touchPos)
	{
		base.TouchCanceled(touchPos);
	}

}

/*
 * Press-and-release button sprite driven by a small state machine. A touch in the None state sets
 * Start, and SelfUpdate launches an iTween scale to targetScale on this object and each child in
 * mSpriteTable. Ending or canceling the touch sets Return; once the grow tween reports AnimEnd,
 * SelfUpdate scales back to baseScale. When that finishes, AnimEnd returns to None, re-allows
 * touch adding on the parent scene, and fires Action unless the touch was canceled or the sprite
 * is hidden.
 */
using System;
using UnityEngine;
/// <summary>
/// スケールアニメーションスプライト
/// </summary>
public class ScaleAnimSprite : TouchSprite
{
	public UnityEngine.Vector2 targetScale = UnityEngine.Vector2.one;	// TouchするとScaleす変化
	public UnityEngine.Vector2 baseScale = UnityEngine.Vector2.one;	// デフォルトのスケール
	public float animTime = 1.0f;					// 倍率を増減するまでの時間
	private bool m_isAnimEnd = true;				// アニメション終了フラグ
	/// <summary>
	/// When nonzero, TouchEnded plays this sound effect number through GameData.
	/// </summary>
	public int iSeNo = 0;
	/// <summary>
	/// アニメション終わったらtrue,動いている間はfalse
	/// </summary>
	public bool IsAnimEnd{
		get{
			return m_isAnimEnd;
		}
	}
	public bool IsAnimNone{
		get{
			return  m_NowState == AnimState.None? true:false;
		}
	}

	private AnimState m_NowState;
	/// <summary>
	/// Set by TouchCanceled so the final AnimEnd skips Action.
	/// </summary>
	private	bool m_bCansel;
	/// <summary>
	/// モード
	/// </summary>
	private enum AnimState
	{
		None,			// 静止
		Start,			// 倍に変化(タッチされた)
		StartWait,		// 倍に変化待ち
		StartEnd,		// 倍に変化終了
		Return,			// 元に戻る(押され終わった)
		ReturnWait,		// 元に戻る待ち
	}
	/// <summary>
	/// 初期済
	/// </summary>
	public override void Initialize ()
	{
		base.Initialize ();
		m_NowState = AnimState.None;
	}
	
	// So it's per frame update.
	public override void SelfUpdate()
	{
		base.SelfUpdate();
		// Nothing animates until initialization has finished.
		if (IsInitialized == false) {
			return;
		}
		switch (m_NowState) {
		case AnimState.Start:
			// Moving to StartWait in the same frame makes the tween start only once.
			m_NowState = AnimState.StartWait;
			m_isAnimEnd = false;
			iTween.ScaleTo(gameObject, iTween.Hash("x", targetScale.x,"y", targetScale.y, "time",animTime,"onupdate", "AnimUpdate", "oncomplete", "AnimEnd"));
			// Children get the same tween without oncomplete, so AnimEnd is called only by this
			// object's tween.
			foreach(TouchSprite sp in mSpriteTable.Values) {
				iTween.ScaleTo(sp.gameObject, iTween.Hash("x", targetScale.x,"y", targetScale.y, "time",animTime, "onupdate", "AnimUpdate" ) );
			}
			break;
		case AnimState.Return:
			// Waits for the grow tween's AnimEnd. A quick release therefore still plays the full
			// grow before shrinking back.
			if(m_isAnimEnd == true){
				m_NowState = AnimState.ReturnWait;
				m_isAnimEnd = false;
				iTween.ScaleTo(gameObject, iTween.Hash("x", baseScale.x,"y", baseScale.y, "time",animTime,"onupdate", "AnimUpdate", "oncomplete", "AnimEnd"));
				foreach(TouchSprite sp in mSpriteTable.Values) {
					iTween.ScaleTo(sp.gameObject, iTween.Hash("x", baseScale.x,"y", baseScale.y, "time",animTime, "onupdate", "AnimUpdate" ) );
				}
			}
			break;
		default:
			break;
		}
	}
	// Animation時間中、呼ばれ続けます.
	void AnimUpdate() {
		// Updates the transformation of the same family Sprites .
		TransformSprite ();
	}

	/// <summary>
	/// コールバック
	/// </summary>
	void AnimEnd(){
		m_isAnimEnd = true;
		switch (m_NowState) {
		case AnimState.StartWait:
			// The grow finishing changes no state. Only m_isAnimEnd matters, and Return checks it.
			break;
		case AnimState.ReturnWait:
			m_NowState = AnimState.None;
			if(parentScene != null) {
				// Undoes the block set in TouchBegan, so new touches can start again.
				parentScene.IsTouchAddSprite = true;
			}
			if(isDraw == true  && m_bCansel == false){
				Action(this);  // 押され終わって処理を行う　					
			}
	
			break;
		}
	} 

	/// <summary>
	/// タッチされたら呼ばれる
	/// </summary>
	/// <param name="touchPos">スプライト座標</param>
    public override void TouchBegan(UnityEngine.Vector3 touchPos) {
		// Touches arriving while an animation is running are ignored.
		if (m_NowState == AnimState.None) {
			base.TouchBegan (touchPos);
			if(parentScene != null) {
				// Blocks other touch starts in the scene until the press animation completes.
				parentScene.IsTouchAddSprite = false;
			}
			m_bCansel = false;
			m_NowState = AnimState.Start;
		}
	}

	/// <summary>
	/// タッチ終了したら
	/// </summary>
	/// <param name="touchPos">Touch position.</param>
    public override void TouchEnded (UnityEngine.Vector3 touchPos)
	{
		// Repeated ends during the return phase are ignored, so the sound plays only once per
		// press.
		if (m_NowState == AnimState.ReturnWait || m_NowState == AnimState.Return) {
			return;
		}
		if ( iSeNo != 0 )
		{
			GameData.Instance.SE_Play( iSeNo );
		}
		mIsActive = false;
		m_NowState = AnimState.Return;
	}


	/// <summary>
	/// OnTouchCanselの通知
	/// </summary>
	/// <param name="touchPos">Touch position.</param>
    public override void TouchCanceled (UnityEngine.Vector3 touchPos)
	{
		if (m_NowState == AnimState.ReturnWait || m_NowState == AnimState.Return) {
			return;
		}
		// The canceled press still animates back, but AnimEnd will not fire Action.
		base.TouchCanceled( touchPos );
		m_bCansel = true;
		m_NowState = AnimState.Return;
	}


}

/*
 * Scales this sprite and every child sprite in mSpriteTable to targetScale over animTime with
 * iTween, and can scale them back to 1. StartScaleAnim only sets the state. The next SelfUpdate
 * launches the tweens and moves to StartWait. iTween calls AnimUpdate by name on each frame to
 * refresh the sprite transform, and calls AnimEnd by name when the root tween finishes. AnimEnd
 * sets m_isAnimEnd. The Return state waits for that flag before starting the shrink, and
 * ReturnWait goes back to None once that tween completes.
 */
using UnityEngine;
public class RankImgSprite : TouchSprite
{	//===========================================================
	//	Enum
	//===========================================================
	private enum AnimState{
		None = 0,
		Start,
		StartWait,
		StartEnd,
		Return,
		ReturnWait,
	}
	
	//===========================================================
	//	変数
	//===========================================================
	private AnimState m_NowState;
	public Vector2 targetScale = Vector2.one;
	public float animTime = 1f;
	/// <summary>
	/// True while no root tween is running. Return checks it so it does not start a shrink over an
	/// unfinished grow.
	/// </summary>
	private bool m_isAnimEnd = true;
	
	//===========================================================
	//	初期化処理
	//===========================================================
	public override void Initialize ()
	{
		base.Initialize ();
		m_NowState = AnimState.None;
	}
	
	//===========================================================
	//	終了処理
	//===========================================================
	private void OnDestory()
	{

	}

	//===========================================================
	//	更新処理
	//===========================================================
	public override void SelfUpdate ()
	{
		switch( m_NowState )
		{
		case AnimState.Start:
			// The state changes before the tweens start, so the next SelfUpdate does not launch
			// them a second time.
			m_NowState = AnimState.StartWait;
			m_isAnimEnd = false;
			// The onupdate and oncomplete values are method names that iTween calls on this
			// gameObject, so renaming AnimUpdate or AnimEnd breaks the callbacks silently.
			iTween.ScaleTo( gameObject,	iTween.Hash( 
				"x", targetScale.x,
				"y", targetScale.y,
				"time", animTime,
				"onupdate",	"AnimUpdate",
				"oncomplete", "AnimEnd"
				)
			);
			// The child tweens carry no oncomplete, so only the root tween's completion drives
			// AnimEnd and the state changes.
			foreach( TouchSprite spr in mSpriteTable.Values )
			{
				//スプライトを出し入れするのか毎フレームごみが出る（特に左右のスケーリングのゴミが目立つ）
				iTween.ScaleTo( spr.gameObject,	iTween.Hash( 
					"x", targetScale.x,
					"y", targetScale.y,
					"time", animTime,
					"onupdate",	"AnimUpdate"
					)
				);
			}
			break;
		case AnimState.Return:
			// If the grow tween is still running, this state is checked again on every frame until
			// AnimEnd sets the flag.
			if( m_isAnimEnd ){
				m_NowState = AnimState.ReturnWait;
				m_isAnimEnd = false;
				// Returns to unit scale regardless of the value of targetScale.
				iTween.ScaleTo( gameObject,	iTween.Hash( 
					"x", 1f,
					"y", 1f,
					"time", animTime,
					"onupdate",	"AnimUpdate",
					"oncomplete", "AnimEnd"
					)
				);
				foreach( TouchSprite spr in mSpriteTable.Values )
				{
					iTween.ScaleTo( spr.gameObject,	iTween.Hash( 
						"x", 1f,
						"y", 1f,
						"time", animTime,
						"onupdate",	"AnimUpdate"
						)
					);
				}
			}
			break;
		}
	}
	
	//===========================================================
	//	iTween更新
	//===========================================================
	private void AnimUpdate()
	{
		TransformSprite();
	}
	
	//===========================================================
	//	iTween完了時
	//===========================================================
	private void AnimEnd()
	{
		m_isAnimEnd = true;
		switch( m_NowState )
		{
		case AnimState.StartWait:
			// StartWait stays as it is. Only the flag changes, which lets a later Return proceed.
			break;
		case AnimState.ReturnWait:
			m_NowState = AnimState.None;
			break;
		}
	}
	
	//===========================================================
	//	降臨アニメーション開始処理
	//===========================================================
	public void StartScaleAnim()
	{
		m_NowState = AnimState.Start;
	}
}

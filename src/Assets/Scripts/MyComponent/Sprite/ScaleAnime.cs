/*
 * Pulsing sprite that, while drawn, lerps localScale back and forth between the scale captured at
 * Initialize and targetScale. mTimer advances by deltaTime × animTime, so each half-cycle lasts
 * 1/animTime seconds. mBaseScale flips at the end of each half to choose the direction of the next
 * one. Becoming visible again restarts the cycle from the original scale.
 */
using UnityEngine;

public class ScaleAnime : TouchSprite {
	
	public UnityEngine.Vector2 targetScale = UnityEngine.Vector2.one;	// TouchするとScaleす変化
	public float animTime = 1.0f;					// 倍率を増減するまでの時間
	float mTimer;
	protected bool mBaseScale;
	
	UnityEngine.Vector2 origialScale;

	private AnimState mNowState;

	private enum AnimState
	{
		None,			// 静止
		Run,	
	}

	public override void Initialize() {
		base.Initialize();
		mNowState = AnimState.None;

		// The rest scale is captured here, so Initialize has to run before SelfUpdate for the lerp
		// to start from the right size.
		origialScale = transform.localScale;
	}

	public override void SelfUpdate(){
		base.SelfUpdate ();

		// A fresh showing starts the grow half of the cycle from zero.
		if (this.IsDraw == true && mNowState == AnimState.None ) {
			mNowState = AnimState.Run;
			mBaseScale = false;
			mTimer = 0.0f;
		}

		if (this.IsDraw == false && mNowState == AnimState.Run ) {
			mNowState = AnimState.None;
		}

		if ( this.IsDraw == true ){
			Vector2 fromScale = origialScale;
			Vector2 toScale = origialScale;

			// mBaseScale true means the next half runs from targetScale back to the original
			// scale.
			if ( mBaseScale == true ){
				fromScale = targetScale;
			}else{
				toScale = targetScale;
			}
			// Example: with animTime 2, mTimer reaches 1 after 0.5 seconds, which completes one
			// half-cycle.
			mTimer += UnityEngine.Time.deltaTime * animTime;
			float fLerp = mTimer;
			// On reaching 1, the lerp is pinned to the end value and the direction flips, so the
			// next frame starts the reverse half.
			if ( mTimer >= 1.0f ){
				fLerp = 1.0f;
				mTimer = 0.0f;
				if ( mBaseScale == true ){
					mBaseScale = false;
				}else{
					mBaseScale = true;
				}
			}
			transform.localScale = UnityEngine.Vector2.Lerp(fromScale,toScale,fLerp);

			AnimUpdate();
		}
	}

	/// <summary>
	/// Refreshes the attached sprite after the scale change so it follows the new transform.
	/// </summary>
	void AnimUpdate() {
		if (mSprite != null) {
			mSprite.Transform();
		}
	}
}

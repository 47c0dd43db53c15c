/*
 * A pointer marker that first plays the inherited ScaleAnime grow. When that first half-cycle
 * completes and mBaseScale turns true, it switches to a fade-out. The fade lowers alpha from 1 to
 * 0 over 1/fadeOutSpeed seconds, after which the sprite removes and destroys itself. A static
 * counter is decremented when the object is destroyed.
 */
using System;
using UnityEngine;


public class PointerSprite : ScaleAnime {

	int mDestroyCount;

	public float fadeOutSpeed = 3f;
	bool mIsFadeOut;

	/// <summary>
	/// Shared across all instances and decremented here in OnDestroy.
	/// </summary>
	public static int sCounter;
	float mFadeOutWait;
	void OnDestroy() {
		sCounter--;
	}
	public override void SelfUpdate(){
		if (mIsFadeOut == false) {
			base.SelfUpdate ();
			// Clearing mBaseScale before switching modes means the scale animation is not run
			// again once fading has begun.
			if (mBaseScale == true) {
				mBaseScale = false;
				mIsFadeOut = true;
			}
		} else {

	    // With fadeOutSpeed 3, the fade reaches 1 after about 0.33 seconds.
	    mFadeOutWait += UnityEngine.Time.deltaTime * fadeOutSpeed;
	    if (mFadeOutWait >= 1f) {
	        RemoveSprite(this);
	        UnityEngine.Object.Destroy(base.gameObject);
	        // Returns right after Destroy so the alpha is not set once removal has started.
	        return;
	    }
	    this.SetAlpha (Mathf.Lerp (1f, 0f, mFadeOutWait));
		}
	}
}

/* Over Scroller是一種滑鼠（手指）一放，繼續惯性捲動，直到超出捲動最大範圍後彈回來的捲動方式*/
public class OverScroller : BaseScroller
{
	//牽涉到捲動的常數
	protected const float scrollDecelCoef = 0.4f;	//scroll位置減速時的係數
	protected const float reboundSpeed = 1.0f;			//scroll位置拉回原始位置的速度
	protected const float lowPassKernelWidthInSeconds = 0.03f;	//由於滑鼠(手指)輸入的捲動會有高頻成分，經由低通濾波器將高頻成分消除的「低通濾波器」的內核的寬的時間
	protected const float scrollDeltaUpdateInterval = 0.0166f;	//每隔多少秒進行更新scroll的計算
	//算出低通濾波器作業時采用係數(0,1)的低通濾波因子。
	//需要低通濾波器的內核寬度，和計算時間。
	protected const float lowPassFilterFactor = scrollDeltaUpdateInterval/lowPassKernelWidthInSeconds;

	//scroll位置的增減分
	float scrollDelta;

    protected bool isScrolling = false; //是否執行捲動

	float scrollMax;
	float lastTime;
	float timeDelta;


    /// <summary>
    /// The passed list is not stored here.
    /// </summary>
    public OverScroller(SelectSpriteList _parentSelectList)
    {
    }

	//********************************************
	//					Method					//
	//********************************************
    protected override void Update()
    {
        base.Update();

		//we calculate the maximum scroll distance.
		scrollMax = (mParentSelectList.viewableArea.x / (mParentSelectList.ContentExtents - mParentSelectList.viewableArea.x)) * 0.5f;
		// Real time since the previous Update, independent of Time.timeScale. It scales
		// deceleration and rebound so their speed does not depend on frame rate.
		timeDelta = UnityEngine.Time.realtimeSinceStartup - lastTime;
		lastTime = UnityEngine.Time.realtimeSinceStartup;

		//scrolling finger is released
		if (isScrolling == true && noTouch == true)
		{
			//減速的同時滑動
			scrollDelta  -= scrollDelta * scrollDecelCoef*(timeDelta/0.166f);
			// In loop mode there are no ends, so momentum simply decays.
			if ( mParentSelectList.mbLoopScroll == false ){
				//拉回到原来的位置
				if (scrollPos < 0.0f)
				{
					// Pulls the overshoot back. At 60 fps (timeDelta/0.166 ≈ 0.1), 10% of the
					// distance below 0 is removed each frame.
					scrollPos    -= scrollPos * reboundSpeed * (timeDelta / 0.166f);
					scrollDelta	 *= UnityEngine.Mathf.Clamp01(1.0f + scrollPos / scrollMax);
				}
				else if (scrollPos > 1.0f)
				{
					scrollPos    -= (scrollPos - 1.0f) * reboundSpeed * (timeDelta / 0.166f);
					// Example: scrollMax 0.25 and scrollPos 1.1 give a multiplier of 0.6, so
					// momentum fades quickly as the overshoot grows.
					scrollDelta	 *= UnityEngine.Mathf.Clamp01(1.0f - (scrollPos - 1.0f) / scrollMax);
				}
			}
			// Momentum below 0.0001 per frame is treated as stopped.
			if ( UnityEngine.Mathf.Abs(scrollDelta) < 0.0001f )
			{
				scrollDelta = 0.0f;
				if ( scrollPos > -0.0001f && scrollPos < 0.0001f ){

					// Clamp01 turns a tiny negative remainder into exactly 0.
					scrollPos = UnityEngine.Mathf.Clamp01(scrollPos);
				}
			}
			scrollPos += scrollDelta;

			// Scrolling ends only once momentum is zero and the position is back inside the range.
			// An overshoot keeps the rebound running until it is pulled in.
			if (scrollPos >= 0.0f && scrollPos <= 1.001f && scrollDelta == 0.0f)
			{
				isScrolling	= false;
			}
		}
    }

	public override void TouchStationary ( UnityEngine.Vector3 touchPos )
	{
		base.TouchStationary(touchPos);
		if (noTouch == true){ return; }
		scrollDelta = 0.0f;
	}

    public override void TouchBegan(UnityEngine.Vector3 touchPos)
	{
		base.TouchBegan(touchPos);
		//scrolling
    	isScrolling = true;
		noTouch		= false;
	}

	public override void TouchMoved ( UnityEngine.Vector3 touchPos )
	{
		base.TouchMoved(touchPos);
		if (noTouch == true) { return; }

		UnityEngine.Vector3 dragVector =  touchPos - mOldTouchPosition;
		base.TouchMoved(touchPos);

		float touchMoveX2		= dragVector.x;	
		float idealMoveDistance = 0.0f;	
		// Converts the drag into a fraction of the scrollable range. Example: content 3000, view
		// 1000 and a drag of -100 give +0.05.
		scrollDelta = -touchMoveX2 / (mParentSelectList.ContentExtents + idealMoveDistance - mParentSelectList.viewableArea.x);
		
		// Half the viewable width relative to the scrollable range. Content 3000 and view 1000
		// give 0.25.
		scrollMax = (mParentSelectList.viewableArea.x / (mParentSelectList.ContentExtents - mParentSelectList.viewableArea.x)) * 0.5f;

		if ( mParentSelectList.mbLoopScroll == false ){
			float nowScrollPos = scrollPos + scrollDelta;
			if (nowScrollPos > 1.0f)
			{
				// Rubber band while dragging. At 0.1 past the end with scrollMax 0.25, only 60% of
				// the step is applied.
				scrollDelta *= UnityEngine.Mathf.Clamp01(1.0f - (nowScrollPos - 1.0f) / scrollMax);
			}
			else if (nowScrollPos < 0.0f)
			{
				scrollDelta *= UnityEngine.Mathf.Clamp01(1.0f + nowScrollPos / scrollMax);
			}
		}
		scrollPos += scrollDelta;
		noTouch = false;
		// Keeps the scroll flagged so that momentum and rebound run in Update after release.
		isScrolling = true;
	}

	public override void TouchEnded ( UnityEngine.Vector3 touchPos )
	{
		// An end with no touch in progress is ignored.
		if (noTouch == true){ return; }
		base.TouchEnded(touchPos);
	}


	public override void TouchCanceled ( UnityEngine.Vector3 touchPos )
	{
		if (noTouch == true) { return; }

		base.TouchCanceled(touchPos);
	}
	
	protected override void setPosition(float value)
	{
		base.setPosition(value);
		// Clears momentum so a direct jump does not keep coasting.
		scrollDelta = 0.0f;
	}

	public override void PointerReleased()
	{
		base.PointerReleased();
	}
}

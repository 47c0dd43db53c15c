/* Flick Scroller是一種滑鼠（手指）一放就自動滑動一格(page)的捲動方式 */
public class FlickScroller : BaseScroller
{
	//牽涉到捲動的常數
	protected const float scrollDecelCoef = 0.4f;	//scroll位置減速時的係數
	/// <summary>
	/// Scales how strongly Update pulls an overshot scrollPos back toward the 0–1 range. At 60 fps,
	/// timeDelta/0.166 is about 0.1, so 10% of the overshoot is removed each frame.
	/// </summary>
	protected const float reboundSpeed = 1.0f;			//scroll位置拉回原始位置的速度
	protected const float lowPassKernelWidthInSeconds = 0.03f;	//由於滑鼠(手指)輸入的捲動會有高頻成分，經由低通濾波器將高頻成分消除的「低通濾波器」的內核的寬的時間
	protected const float scrollDeltaUpdateInterval = 0.0166f;	//每隔多少秒進行更新scroll的計算
	//算出低通濾波器作業時采用係數(0,1)的低通濾波因子。
	//需要低通濾波器的內核寬度，和計算時間。
	protected const float lowPassFilterFactor = scrollDeltaUpdateInterval / lowPassKernelWidthInSeconds;

	//scroll位置的增減分
	float scrollDelta;
	//目前翻到的頁索引
	private int scrollFlickPosIndex;

	//觸摸開始時的捲動比率
	private float TouchStartPos;

    /// <summary>
    /// Set by TouchBegan and the SmoothNextPage/SmoothPrevPage calls. Cleared only in Update, once
    /// the position has settled and been snapped to OriginPosition.
    /// </summary>
    protected bool isScrolling = false; //是否執行捲動

	/// <summary>
	/// Largest allowed overshoot past either end, as a fraction of the scroll range. It is
	/// recomputed every Update and TouchMoved, and works out to half the viewable width divided by
	/// scrollDistMax.
	/// </summary>
	float scrollMax;
	/// <summary>
	/// Uses realtimeSinceStartup, so the settle animation runs at the same speed whatever
	/// Time.timeScale is.
	/// </summary>
	float lastTime;
	float timeDelta;

	/// <summary>
	/// When false, TouchBegan and the Smooth page calls do nothing while a scroll is still
	/// settling.
	/// </summary>
	protected bool isTouchEnableWhenScrolling = true;
	public bool IsScrolling    { get { return isScrolling; } }
	public bool IsTouchEnableWhenScrolling {
		get { return isTouchEnableWhenScrolling; }
		set { isTouchEnableWhenScrolling = value; }
	}

	public OnScrollStartDelegate OnScrollStart { get; set; }
	public OnScrollEndDelegate   OnScrollEnd   { get; set; }

	//********************************************
	//					Method					//
	//********************************************
    protected override void Update()
    {
        base.Update();
		// Example: viewable width 1000 and scrollDistMax 2000 give scrollMax 0.25. The rubber band
		// then fades the step to zero once the position is 0.25 past an end.
		scrollMax = (mParentSelectList.viewableArea.x / (mParentSelectList.scrollDistMax + mParentSelectList.viewableArea.x - mParentSelectList.viewableArea.x)) * 0.5f;
		timeDelta = UnityEngine.Time.realtimeSinceStartup - lastTime;
		lastTime = UnityEngine.Time.realtimeSinceStartup;

		//scrolling finger is released
		if (isScrolling == true && noTouch == true)
		{
			//拉回到原来的位置
			if ( mParentSelectList.mbLoopScroll == false ){
				if (scrollPos < 0.0f)
				{
					// Damps the leftover step while outside the range. At timeDelta 0.0166 the
					// factor is 0.4 × 0.1, so the step loses 4% each frame.
					scrollDelta  -= scrollDelta * scrollDecelCoef * (timeDelta / 0.166f);
					scrollPos    -= scrollPos * reboundSpeed * (timeDelta / 0.166f);
					// Shrinks the step the further it is past the end. With scrollPos -0.1 and
					// scrollMax 0.25, the multiplier is 0.6; at -0.25 or beyond it is 0.
					scrollDelta	 *= UnityEngine.Mathf.Clamp01(1.0f + scrollPos / scrollMax);
				}
				else if (scrollPos > 1.0f)
				{
					scrollDelta  -= scrollDelta * scrollDecelCoef * (timeDelta / 0.166f);
					scrollPos    -= (scrollPos - 1.0f) * reboundSpeed * (timeDelta / 0.166f);
					scrollDelta	 *= UnityEngine.Mathf.Clamp01(1.0f - (scrollPos - 1.0f) / scrollMax);
				}
				else
				{
				    float originPosition = this.OriginPosition;
					// Spring toward the page target. With scrollPos 0.3, origin 0.5 and timeDelta
					// 0.0166, the step is +0.0216, and it shrinks each frame as the gap closes.
					scrollDelta = -(scrollPos - originPosition) * 6.5f * timeDelta;
				}
			}else{
				float originPosition = this.OriginPosition;
				scrollDelta = -(scrollPos - originPosition) * 6.5f * timeDelta;
			}
			// True means the scroll has arrived and should end this frame.
			bool doScroll = false;
			if(mParentSelectList.mbLoopScroll ){
				// In loop mode the range is not checked, so the scroll ends only when the spring
				// step becomes negligible.
				if ( UnityEngine.Mathf.Abs(scrollDelta) < 0.00003f )
				{
					doScroll = true;
					scrollDelta = 0.0f;
				}
			}else{
			    if (UnityEngine.Mathf.Abs(scrollDelta) < 0.00003f && scrollPos < 1.0001f && scrollPos >= -0.0001f) {
			        doScroll = true;
			        scrollDelta = 0.0f;
			    } else if (scrollDelta < 0.0f) {
			        // A step downward that would reach or pass the target ends the scroll at once,
			        // so it lands without bouncing back. A target of 0 is excluded and is left to
			        // the overshoot and spring handling.
			        if (this.OriginPosition != 0.0f && scrollPos + scrollDelta <= OriginPosition) {
			            doScroll = true;
			            scrollDelta = 0.0f;
			        }
			    } else if (scrollDelta > 0.0f) {
			        if (this.OriginPosition != 1.0f && scrollPos + scrollDelta >= OriginPosition) {
			            doScroll = true;
			            scrollDelta = 0.0f;
			        }
			    }
			}
			scrollPos += scrollDelta;

			//scroll終了
			if (doScroll){
			    // Snaps exactly onto the target to remove any remaining error, then reports the
			    // wrapped page index to the listener.
			    scrollPos = this.OriginPosition;
				isScrolling = false;

				if (OnScrollEnd != null) { OnScrollEnd.Invoke(getPage()); }
			} // end doscroll
		}
    }

	public override void TouchBegan(UnityEngine.Vector3 touchPos)
	{
		// Drops the touch completely, without calling the base class, so the running settle
		// animation is not disturbed.
		if (IsTouchEnableWhenScrolling == false && isScrolling == true) { return; }
		base.TouchBegan(touchPos);

		noTouch		= false;
		isScrolling = true;

		// The start point, as a scroll rate, is compared with the end point in
		// TouchEnded/TouchCanceled to decide whether the gesture was a flick.
		TouchStartPos = mParentSelectList.TouchToScrollRate(touchPos);

		if (OnScrollStart != null) { OnScrollStart.Invoke(getPage()); }
	}

	public override void TouchMoved(UnityEngine.Vector3 touchPos)
	{
		base.TouchMoved(touchPos);
		if (noTouch == true) { return; }

		// The drag since the previous event, taken from mOldTouchPosition before the second base
		// call below.
		UnityEngine.Vector3 dragVector =  touchPos - mOldTouchPosition;
		base.TouchMoved(touchPos);

		float touchMoveX2		= dragVector.x;	
		float idealMoveDistance = 0.0f;	
		// Turns a horizontal drag into a fraction of the scrollable range, which is content width
		// minus viewable width. Dragging left (negative x) increases scrollPos. Example: content
		// 3000, view 1000 and a drag of -100 give +0.05.
		scrollDelta = -touchMoveX2 / (mParentSelectList.ContentExtents + idealMoveDistance - mParentSelectList.viewableArea.x);
		
		scrollMax = (mParentSelectList.viewableArea.x / (mParentSelectList.scrollDistMax + mParentSelectList.viewableArea.x - mParentSelectList.viewableArea.x)) * 0.5f;

		if ( mParentSelectList.mbLoopScroll == false ){
			float nowScrollPos = scrollPos + scrollDelta;
			//range 1 - 0
			if (nowScrollPos > 1.0f)
			{
				// Rubber band while dragging: past 1, the step is scaled down by how far the drag
				// would go beyond 1 relative to scrollMax.
				scrollDelta *= UnityEngine.Mathf.Clamp01(1.0f - (nowScrollPos - 1.0f) / scrollMax);
			}
			else if (nowScrollPos < 0.0f)
			{
				scrollDelta *= UnityEngine.Mathf.Clamp01(1.0f + nowScrollPos / scrollMax);
			}
		}

		//Both sides Scroll
		if (mParentSelectList.mbBothEndScroll == false && mParentSelectList.mbLoopScroll == false )
		{
			// When both-end scrolling is off, a move that would pass an end while that end is the
			// current target is discarded entirely, so the content cannot be pulled past it.
			if ((scrollPos + scrollDelta < 0.0f && this.OriginPosition == 0.0f) || (scrollPos + scrollDelta > 1.0f && this.OriginPosition == 1.0f))
			{
				return;
			}
		}
		scrollPos += scrollDelta;
	}

	public override void TouchEnded(UnityEngine.Vector3 touchPos)
	{
		if (noTouch == true) { return; }

		base.TouchEnded(touchPos);

		float touchEndPos  = mParentSelectList.TouchToScrollRate(touchPos);
		// size is one page as a fraction of scrollDistMax. sizedivide is the page count,
		// truncated, so a partial last page is not counted.
		float size         = mParentSelectList.pageSize.x / mParentSelectList.scrollDistMax;
		int sizedivide     = (int)(mParentSelectList.ContentExtents / mParentSelectList.pageSize.x);

		// A flick is a change of more than 0.25 in scroll rate. Example: start 0.5 and end 0.8
		// give -0.3, which moves the index down by one. Anything within ±0.25 leaves
		// OriginPosition unchanged, so Update springs back to the current page.
		float flickValue = TouchStartPos - touchEndPos;
		if (flickValue < -0.25f) {
			scrollFlickPosIndex --;
			if ( mParentSelectList.mbLoopScroll == false && scrollFlickPosIndex < 0 ){
				scrollFlickPosIndex = 0;
			}
			// Example: pageSize 1000 and scrollDistMax 2000 give size 0.5, so index 2 targets 1.0.
			this.OriginPosition = scrollFlickPosIndex * size;
		} else if (flickValue > 0.25f) {
			scrollFlickPosIndex ++;
			// Without looping, the index is clamped to the last page. With looping it may grow
			// without bound, and getPage wraps it.
			if ( mParentSelectList.mbLoopScroll == false && scrollFlickPosIndex >= sizedivide ){
				scrollFlickPosIndex = sizedivide - 1;
			}
			this.OriginPosition = scrollFlickPosIndex * size;
		}
	}

	public override void TouchStationary(UnityEngine.Vector3 touchPos)
	{
		base.TouchStationary(touchPos);
		if (noTouch == true) { return; }
		scrollDelta = 0.0f;
	}

	public override void TouchCanceled(UnityEngine.Vector3 touchPos)
	{
		if (noTouch == true) { return; }

		base.TouchCanceled(touchPos);

		// Uses the same flick rule as TouchEnded, so a canceled touch can still turn the page.
		float touchEndPos  = mParentSelectList.TouchToScrollRate(touchPos);
		float size         = mParentSelectList.pageSize.x / mParentSelectList.scrollDistMax;
		int sizedivide     = (int)(mParentSelectList.ContentExtents / mParentSelectList.pageSize.x);

		float flickValue = TouchStartPos - touchEndPos;
		if (flickValue < -0.25f) {
			scrollFlickPosIndex --;
			if ( mParentSelectList.mbLoopScroll == false && scrollFlickPosIndex < 0 ){
				scrollFlickPosIndex = 0;
			}
			this.OriginPosition = scrollFlickPosIndex * size;
		} else if (flickValue > 0.25f) {
			scrollFlickPosIndex ++;
			if ( mParentSelectList.mbLoopScroll == false && scrollFlickPosIndex >= sizedivide ){
				scrollFlickPosIndex = sizedivide - 1;
			}
			this.OriginPosition = scrollFlickPosIndex * size;
		}
	}
	
	protected override void setPosition(float value)
	{
		base.setPosition(value);
		// Clears any pending step so that a jump is not followed by leftover motion.
		scrollDelta = 0.0f;
	}

	public override void PointerReleased()
	{
		base.PointerReleased();
	}

	public override void setPage(int _page){
		int sizedivide = (int)(mParentSelectList.ContentExtents / mParentSelectList.pageSize.x);
		float sideSize = mParentSelectList.pageSize.x / mParentSelectList.scrollDistMax;
		
		if ( _page >= sizedivide ){
			_page = sizedivide-1;
		}
		
		scrollPos = _page * sideSize;
		// The last page maps to exactly 1.0, because index × size may not land on the end. For
		// example, with size 0.4 page 2 would give 0.8.
		if ( _page == sizedivide - 1 ){
			scrollPos = 1.0f;
		}
		
		this.OriginPosition =  scrollPos;
		
		this.scrollFlickPosIndex = _page;
		// Sets position, target and index together, with no step left over, so the next Update has
		// nothing to animate.
		scrollDelta = 0.0f;
	}

	public void SmoothNextPage(){
		if (IsTouchEnableWhenScrolling == false && isScrolling == true) { return; }

		float size         = mParentSelectList.pageSize.x / mParentSelectList.scrollDistMax;
		int sizedivide     = (int)(mParentSelectList.ContentExtents / mParentSelectList.pageSize.x);
		scrollFlickPosIndex ++;
		if ( mParentSelectList.mbLoopScroll == false && scrollFlickPosIndex >= sizedivide ){
			scrollFlickPosIndex = sizedivide - 1;
		}
		
		float orgPos = scrollFlickPosIndex * size;
		// Same end mapping as setPage, so the last page lands on exactly 1.0 when not looping.
		if ( mParentSelectList.mbLoopScroll == false && scrollFlickPosIndex == sizedivide - 1 ){
			orgPos = 1.0f;
		}
		
		this.OriginPosition = orgPos;
		// Hands control to Update: once isScrolling is set, the settle branch runs toward the new
		// OriginPosition.
		PointerReleased();
		
		isScrolling = true;

		if (OnScrollStart != null) { OnScrollStart.Invoke(getPage()); }
		
	}
	public void SmoothPrevPage(){
		if (IsTouchEnableWhenScrolling == false && isScrolling == true) { return; }

		float size         = mParentSelectList.pageSize.x / mParentSelectList.scrollDistMax;
		scrollFlickPosIndex --;
		if ( mParentSelectList.mbLoopScroll == false && scrollFlickPosIndex < 0 ){
			scrollFlickPosIndex = 0;
		}
		
		// Unlike SmoothNextPage, the target is index × size with no special case for the last
		// page.
		this.OriginPosition = scrollFlickPosIndex * size;
		PointerReleased();
		
		isScrolling = true;

		if (OnScrollStart != null) { OnScrollStart.Invoke(getPage()); }
	}
	
	public override int getPage(){
		int sizedivide     = (int)(mParentSelectList.ContentExtents / mParentSelectList.pageSize.x);
		// Wraps the index into 0..sizedivide-1. With 4 pages, index -1 gives 3 and index 5 gives
		// 1.
		return (int)UnityEngine.Mathf.Repeat(scrollFlickPosIndex, sizedivide);
	}
}

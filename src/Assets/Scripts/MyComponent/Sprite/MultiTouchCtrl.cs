/*
 * Multi-finger touch sprite. Each phase call from the touch controller writes the finger id,
 * phase, first, current and previous positions into its EventMultiTouchCtrl event data and then
 * fires Action(this). Began always fires Action and calls the base. Moved, Stationary, Ended and
 * Canceled update and fire only when event data exists and the sprite is active. An inactive or
 * data-less Ended goes to the base handler instead. Canceled always calls the base afterwards.
 */
using UnityEngine;

public class MultiTouchCtrl : TouchSprite 
{
	private void Awake()
	{
		// Set in Awake so the flag is already in place before any touch is routed to this sprite.
		isMultiTouch	    = true;
	}

	public override void SelfUpdate(){
		base.SelfUpdate();
	}
	
	// これはTouchController側からコールされる
	public override void TouchBegan ( UnityEngine.Vector3 touchPos, int fingerId )
	{
		if (eventData != null) {
			// The cast throws if eventData is some other event type.
			EventMultiTouchCtrl eventMultiTouchCtrl = (EventMultiTouchCtrl)eventData;
			// All three positions start at the touch point, so the first event carries zero
			// movement.
			eventMultiTouchCtrl.FirstPosition = touchPos;
			eventMultiTouchCtrl.NowPosition = touchPos;
			eventMultiTouchCtrl.PrevPosition = touchPos;
			eventMultiTouchCtrl.FingerId = fingerId;
			eventMultiTouchCtrl.Phase = UnityEngine.TouchPhase.Began;
		}

		base.TouchBegan(touchPos, fingerId);
		Action(this);
	}

	// これはTouchController側からコールされる
	public override void TouchMoved ( UnityEngine.Vector3 touchPos, int fingerId )
	{
		if (eventData != null && mIsActive == true) {
			EventMultiTouchCtrl eventMultiTouchCtrl = (EventMultiTouchCtrl)eventData;
			// The old current position becomes the previous one before the new point is stored, so
			// handlers can work out the per-event movement.
			eventMultiTouchCtrl.PrevPosition = eventMultiTouchCtrl.NowPosition;
			eventMultiTouchCtrl.NowPosition = touchPos;
			eventMultiTouchCtrl.FingerId = fingerId;
			eventMultiTouchCtrl.Phase = UnityEngine.TouchPhase.Moved;
			Action(this);
		}
	}

	// これはTouchController側からコールされる
	public override void TouchStationary ( UnityEngine.Vector3 touchPos, int fingerId )
	{
		if (eventData != null && mIsActive == true) {
			EventMultiTouchCtrl eventMultiTouchCtrl = (EventMultiTouchCtrl)eventData;
			eventMultiTouchCtrl.PrevPosition = eventMultiTouchCtrl.NowPosition;
			eventMultiTouchCtrl.NowPosition = touchPos;
			eventMultiTouchCtrl.FingerId = fingerId;
			eventMultiTouchCtrl.Phase = UnityEngine.TouchPhase.Stationary;
			Action(this);
		}
	}

	// これはTouchController側からコールされる
	public override void TouchEnded ( UnityEngine.Vector3 touchPos, int fingerId, bool active)
	{
		if (eventData != null && mIsActive == true) {
			EventMultiTouchCtrl eventMultiTouchCtrl = (EventMultiTouchCtrl)eventData;
			eventMultiTouchCtrl.PrevPosition = eventMultiTouchCtrl.NowPosition;
			eventMultiTouchCtrl.NowPosition = touchPos;
			eventMultiTouchCtrl.FingerId = fingerId;
			eventMultiTouchCtrl.Phase = UnityEngine.TouchPhase.Ended;
			Action(this);
		} else {
			// The base end handling runs only here. In the active branch above, base.TouchEnded is
			// not called.
			base.TouchEnded (touchPos, fingerId, active);
		}
	}

	// これはTouchController側からコールされる
	public override void TouchCanceled ( UnityEngine.Vector3 touchPos, int fingerId )
	{
		if (eventData != null && mIsActive == true) {
			EventMultiTouchCtrl eventMultiTouchCtrl = (EventMultiTouchCtrl)eventData;
			eventMultiTouchCtrl.PrevPosition = eventMultiTouchCtrl.NowPosition;
			eventMultiTouchCtrl.NowPosition = touchPos;
			eventMultiTouchCtrl.FingerId = fingerId;
			// A cancel is reported with the Ended phase, so handlers see a single kind of finish.
			eventMultiTouchCtrl.Phase = UnityEngine.TouchPhase.Ended;
			Action(this);
		}
		// Runs whether or not the event was reported.
		base.TouchCanceled(touchPos, fingerId);

	}
}

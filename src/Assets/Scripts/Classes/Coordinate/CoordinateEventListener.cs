/*
 * Forwards button, fade-end and multi-touch events from the EventManager to the scene given by
 * SetScene, choosing the handler by comparing each event type's Ident.
 */
using UnityEngine;

// ボタン通知受信用のイベントリスナ
public class CoordinateEventListener : IEventListener
{
	private BaseScene mScene;

	public CoordinateEventListener()
	{
	}

	public void SetScene(BaseScene scene)
	{
		// Must be called before any event arrives, because a null mScene makes every handled event
		// throw.
		mScene = scene;
	}

	/// イベント受信用関数
	public override bool HandleEvent(BaseEventData _event)
	{
		if (_event.GetEventType().Ident == EventCommonButton.eventType.Ident) {
			EventCommonButton _input = (EventCommonButton)_event;
			return mScene.CallButton(_input.buttonName);
		} else if (_event.GetEventType().Ident == EventFadeOutEnd.eventType.Ident) {
			mScene.CallCompleteFadeOut();
			return true;
		} else if (_event.GetEventType().Ident == EventFadeInEnd.eventType.Ident) {
			mScene.CallCompleteFadeIn();
			return true;
		} else if (_event.GetEventType().Ident == EventMultiTouchCtrl.eventType.Ident) {
			EventMultiTouchCtrl _input = (EventMultiTouchCtrl)_event;
			// Touch events are passed on but still fall through to return false.
			mScene.TouchControl(_input);
		}
		return false;
	}

	public override string GetName()
	{
		return name;
	}
}

using UnityEngine;

// ボタン通知受信用のイベントリスナ
public class SceneEventListener : IEventListener
{
	private BaseScene m_Scene;

	public SceneEventListener()
	{
	}

	public void SetScene(BaseScene _scene)
	{
		// Must run before any event arrives, or handling an event dereferences a null scene.
		m_Scene = _scene;
	}

	/// イベント受信用関数
	public override bool HandleEvent(BaseEventData _event)
	{
		if (_event.GetEventType().Ident == EventCommonButton.eventType.Ident) {
			EventCommonButton _input = (EventCommonButton)_event;
			return m_Scene.CallButton(_input.buttonName);
		} else if (_event.GetEventType().Ident == EventFadeOutEnd.eventType.Ident) {
			m_Scene.CallCompleteFadeOut();
			return true;
		} else if (_event.GetEventType().Ident == EventFadeInEnd.eventType.Ident) {
			m_Scene.CallCompleteFadeIn();
			return true;
		} else if (_event.GetEventType().Ident == EventMultiTouchCtrl.eventType.Ident) {
			EventMultiTouchCtrl _input = (EventMultiTouchCtrl)_event;
			// Touch events are forwarded but the method still reports false.
			m_Scene.TouchControl(_input);
		}
		return false;
	}

	public override string GetName()
	{
		return name;
	}
}

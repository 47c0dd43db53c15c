/// <summary>
/// Routes events to the scene given by SetScene. Common-button events go to CallButton and return
/// its result. Fade-end events call the matching completion and return true. Multi-touch events go
/// to TouchControl but still return false, as every other event does.
/// </summary>
public class CharaSelectEventListener : IEventListener
{
	private BaseScene mScene;

	public override bool HandleEvent(BaseEventData _event)
	{
		if (_event.GetEventType().Ident == EventCommonButton.eventType.Ident)
		{
			EventCommonButton eventCommonButton = (EventCommonButton)_event;
			return this.mScene.CallButton(eventCommonButton.buttonName);
		}
		if (_event.GetEventType().Ident == EventFadeOutEnd.eventType.Ident)
		{
			this.mScene.CallCompleteFadeOut();
			return true;
		}
		if (_event.GetEventType().Ident == EventFadeInEnd.eventType.Ident)
		{
			this.mScene.CallCompleteFadeIn();
			return true;
		}
		if (_event.GetEventType().Ident == EventMultiTouchCtrl.eventType.Ident)
		{
			EventMultiTouchCtrl ctrl = (EventMultiTouchCtrl)_event;
			this.mScene.TouchControl(ctrl);
		}
		return false;
	}

	public override string GetName()
	{
		return base.name;
	}

	public void SetScene(BaseScene scene)
	{
		this.mScene = scene;
	}
}

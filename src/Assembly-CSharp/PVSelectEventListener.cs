/// <summary>
/// Routes events to the scene given through SetScene, which must be called before any event
/// arrives. Button events return the scene's CallButton result, and fade-out and fade-in
/// completions call the matching scene method and return true. Multi-touch events go to
/// TouchControl but return false, as does any other event.
/// </summary>
public class PVSelectEventListener : IEventListener
{
	private BaseScene mScene;

	public PVSelectEventListener()
	{
	}

	public void SetScene(BaseScene scene)
	{
		this.mScene = scene;
	}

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
			EventMultiTouchCtrl evt = (EventMultiTouchCtrl)_event;
			this.mScene.TouchControl(evt);
		}
		return false;
	}

	public override string GetName()
	{
		return base.name;
	}
}

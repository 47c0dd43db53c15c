/// <summary>
/// Passes fade-out-end and fade-in-end events to the scene given by SetScene and returns true for
/// those two, false for any other event; SetScene must run before the first event arrives.
/// </summary>
public class AndroidEventListener : IEventListener
{
	private BaseScene mScene;

	public override bool HandleEvent(BaseEventData _event)
	{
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

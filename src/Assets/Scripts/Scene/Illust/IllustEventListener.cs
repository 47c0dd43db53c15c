//==========================
// イベントリスナー
//==========================
public class IllustEventListener : IEventListener
{
	BaseScene	mScene;

	public void SetScene(BaseScene scene){
		mScene = scene;
	}

	/// <summary>
	/// Dispatches by comparing the event type's Ident with known types and forwards to the scene
	/// from SetScene, which must be set first. Button results come from the scene, fade ends return
	/// true, and touch and thumbnail events return false after they are handled.
	/// </summary>
	public override bool HandleEvent( BaseEventData _event ) {
		if( _event.GetEventType().Ident == EventCommonButton.eventType.Ident ){
			EventCommonButton buttonEvent = (EventCommonButton)_event;
			return mScene.CallButton(buttonEvent.buttonName);
		}
		else if (_event.GetEventType().Ident == EventFadeOutEnd.eventType.Ident) {
			mScene.CallCompleteFadeOut();
			return true;
		}
		else if (_event.GetEventType().Ident == EventFadeInEnd.eventType.Ident) {
			mScene.CallCompleteFadeIn();
			return true;
		}
		else if( _event.GetEventType().Ident == EventMultiTouchCtrl.eventType.Ident ){
			EventMultiTouchCtrl TouchEvent = (EventMultiTouchCtrl )_event;
			mScene.TouchControl(TouchEvent);
		}
        else if (_event.GetEventType().Ident == EventThumbnailButton.eventType.Ident)
        {
            // The cast requires the scene passed to SetScene to be an IllustScene.
            EventThumbnailButton TouchEvent = (EventThumbnailButton)_event;
            ((IllustScene)mScene).TouchThumbnailButton(TouchEvent.m_IllustNo);
        }
		return false;
	}
	
	public override string GetName() {
		return name;
	}
}

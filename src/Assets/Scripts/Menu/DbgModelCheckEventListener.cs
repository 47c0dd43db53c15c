/*
 * Forwards menu events to the scene set by SetScene, which must be set before any event arrives.
 * Button presses return the scene's CallButton result, and fade-out and fade-in completions call
 * the scene and report handled. Multi-touch is passed to TouchControl but still reported as
 * unhandled.
 */
using UnityEngine;

public class DbgModelCheckEventListener : IEventListener
{
    BaseScene mScene = null;

    public void SetScene( BaseScene scene ) { mScene = scene; }

	override public bool HandleEvent( BaseEventData _event ) {
        // メニューボタン
        if( _event.GetEventType().Ident == EventCommonButton.eventType.Ident ) {
            EventCommonButton ev = (EventCommonButton)_event;
            return mScene.CallButton( ev.buttonName );
        }
        // フェードアウト完了
        if( _event.GetEventType().Ident == EventFadeOutEnd.eventType.Ident ) {
            mScene.CallCompleteFadeOut();
            return true;
        }
        // フェードイン完了
        if (_event.GetEventType().Ident == EventFadeInEnd.eventType.Ident)
        {
            mScene.CallCompleteFadeIn();
            return true;
        }
        // マルチタッチ
        if (_event.GetEventType().Ident == EventMultiTouchCtrl.eventType.Ident){
            EventMultiTouchCtrl ev = (EventMultiTouchCtrl)_event;
            mScene.TouchControl(ev);
        }
		// Multi-touch events reach this line too, so they are not reported as handled.
		return false;
    }

	//-------------------------------------------------
	// Unity以外
	//-------------------------------------------------
	public override string GetName()
	    { return name; }
}

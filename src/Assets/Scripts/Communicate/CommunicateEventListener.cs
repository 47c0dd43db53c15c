/*
 * Forwards UI events to the scene given to SetScene, matching each event by its type's Ident.
 * Button presses return the scene's CallButton result, and fade-out and fade-in ends are reported
 * as handled. Multi-touch events go to TouchControl but still return false, like any unmatched
 * event. SetScene must be called before events arrive.
 */
using UnityEngine;

public class CommunicateEventListener : IEventListener
{
    private BaseScene mScene;

    public void SetScene(BaseScene scene)
    {
        mScene = scene;
    }

    public override bool HandleEvent(BaseEventData _event)
    {
        if (_event.GetEventType().Ident == EventCommonButton.eventType.Ident)
        {
            EventCommonButton _eventEC = (EventCommonButton)_event;
            return mScene.CallButton(_eventEC.buttonName);
        }
        if (_event.GetEventType().Ident == EventFadeOutEnd.eventType.Ident)
        {
            mScene.CallCompleteFadeOut();
            return true;
        }
        if (_event.GetEventType().Ident == EventFadeInEnd.eventType.Ident)
        {
            mScene.CallCompleteFadeIn();
            return true;
        }
        if (_event.GetEventType().Ident == EventMultiTouchCtrl.eventType.Ident)
        {
            EventMultiTouchCtrl _eventMT = (EventMultiTouchCtrl)_event;
            mScene.TouchControl(_eventMT);
        }
        return false;
    }

    public override string GetName()
    {
        return name;
    }
}

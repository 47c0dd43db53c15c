/*
 * Forwards events to the scene given to SetScene by comparing each event type's Ident. A common
 * button event passes its buttonName to CallButton and returns that result. Fade-out end, fade-in
 * end and multi-touch events call the matching scene method and return true. Any other event
 * returns false.
 */
using UnityEngine;

public class CommonEventListener : IEventListener
{
    private BaseScene m_Scene;
    /// <summary>
    /// Must be called before the first matching event arrives, because HandleEvent calls into
    /// m_Scene directly.
    /// </summary>
    public void SetScene(BaseScene _scene)
    {
        m_Scene = _scene;
    }

    public override bool HandleEvent(BaseEventData _event)
    {
        if(_event.GetEventType().Ident == EventCommonButton.eventType.Ident)
        {
            EventCommonButton evCMNBTN = (EventCommonButton)_event;
            return m_Scene.CallButton(evCMNBTN.buttonName);
        }
        else
        if(_event.GetEventType().Ident == EventFadeOutEnd.eventType.Ident)
        {
            m_Scene.CallCompleteFadeOut();
            return true;
        }
        else
        if(_event.GetEventType().Ident == EventFadeInEnd.eventType.Ident)
        {
            m_Scene.CallCompleteFadeIn();
            return true;
        }
        else
        if(_event.GetEventType().Ident == EventMultiTouchCtrl.eventType.Ident)
        {
            EventMultiTouchCtrl evTouch = (EventMultiTouchCtrl)_event;
            m_Scene.TouchControl(evTouch);
            return true;
        }
        return false;
    }

    public override string GetName()
    {
        return name;
    }
}

/*
 * Holds the shared event type that tags the fade-in-complete event.
 */
using UnityEngine;
public class EventFadeInEnd : BaseEventData {//フェードイン完了のイベント
    public static thisGame.EventType eventType = new thisGame.EventType("fade_in_end");
    public override thisGame.EventType GetEventType()
    {
        return (EventFadeInEnd.eventType);
    }
}

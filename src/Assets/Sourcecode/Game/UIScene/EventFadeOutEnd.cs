/*
 * Holds the shared event type that tags the fade-out-complete event.
 */
using UnityEngine;
public class EventFadeOutEnd : BaseEventData {//フェードアウト完了のイベント
    public static thisGame.EventType eventType = new thisGame.EventType("fade_out_end");
    public override thisGame.EventType GetEventType()
    {
        return (EventFadeOutEnd.eventType);
    }
}

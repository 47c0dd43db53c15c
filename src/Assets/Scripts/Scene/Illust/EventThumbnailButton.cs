/// <summary>
/// Event carrying an illustration number and show flag, identified by the shared "thumbnail_button"
/// type.
/// </summary>
public class EventThumbnailButton : BaseEventData
{
    public int m_IllustNo;
    public bool m_bShow;

    public static thisGame.EventType eventType = new thisGame.EventType("thumbnail_button");
    public override thisGame.EventType GetEventType()
    {
        return eventType;
    }
}

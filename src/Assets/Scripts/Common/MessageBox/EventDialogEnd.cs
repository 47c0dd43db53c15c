/*
 * Carries how a dialog ended. Every instance reports the one static "dialog_end" event type, and
 * listeners compare its Ident.
 */
using UnityEngine;

public class EventDialogEnd : BaseEventData {
    private DialogEndType m_endType = DialogEndType.NotEnd;
    static public thisGame.EventType eventType = new thisGame.EventType( "dialog_end" );
    // プロパティ
    public DialogEndType EndType {
        get{ return m_endType; }
        set{ m_endType = value; }
    }

    // オーバーライド
    override public thisGame.EventType GetEventType() { return eventType; }
}

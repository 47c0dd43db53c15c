/*
 * Passes common button events to the owning Dialog's CallButton and returns its result; every
 * other event returns false. Dialog.Initialize calls SetParent before it registers this listener.
 */
using UnityEngine;

public class DialogEventListener : IEventListener {

    Dialog m_Dialog = null;

    public void SetParent( Dialog _dialog ){ m_Dialog = _dialog; }

    override public bool HandleEvent( BaseEventData _event ) {
        // 共通ボタンイベント
        if( _event.GetEventType().Ident == EventCommonButton.eventType.Ident ) {
            EventCommonButton ev = (EventCommonButton)_event;
            return m_Dialog.CallButton( ev.buttonName );
        }
        return false;
    }
    override public string GetName(){ return "DialogEventListener"; }
}

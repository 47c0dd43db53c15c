/*
 * Forwards four event kinds to the scene given by SetScene: common button presses, fade-out end,
 * fade-in end and multi-touch control. Events are matched by comparing eventType.Ident. SetScene
 * must be called before any event arrives, otherwise mScene is null.
 */
using UnityEngine;

public class Training00EventListener : IEventListener
{
    // ================================================================
    // ============================================================
    // メンバ変数
    // ============================================================
    // ================================================================

    BaseScene mScene;

    // ================================================================
    // ============================================================
    // メソッド
    // ============================================================
    // ================================================================
    public void SetScene(BaseScene scene)
    {
        mScene = scene;
    }

    public override bool HandleEvent(BaseEventData _event)
    {
        if (_event.GetEventType().Ident == EventCommonButton.eventType.Ident) {
            var data = (EventCommonButton) _event;
            // The scene's CallButton result becomes the handled flag.
            return mScene.CallButton(data.buttonName);
        } else if (_event.GetEventType().Ident == EventFadeOutEnd.eventType.Ident) {
            mScene.CallCompleteFadeOut();
            return true;
        } else if (_event.GetEventType().Ident == EventFadeInEnd.eventType.Ident) {
            mScene.CallCompleteFadeIn();
            return true;
        } else if (_event.GetEventType().Ident == EventMultiTouchCtrl.eventType.Ident) {
            var data = (EventMultiTouchCtrl) _event;
            // Touch events reach the scene but fall through to return false, so they are reported
            // as unhandled.
            mScene.TouchControl(data);
        }

        return false;
    }

    public override string GetName()
    {
        // name is the Unity object name, because this listener is added as a component.
        return name;
    }
}

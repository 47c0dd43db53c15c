/*
 * Checks that queued events go only to listeners of their own type. A queued event is delivered
 * only after Tick, and queuing a type nobody listens for returns false. RecordingListener stores
 * each event it is handed and returns true for every one.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// 受け取ったイベントを記録するだけのリスナー（テスト用）
/// </summary>
public class RecordingListener : IEventListener
{
	public List<BaseEventData> m_Received = new List<BaseEventData>();

	public override bool HandleEvent(BaseEventData _event)
	{
		m_Received.Add(_event);
		return true;
	}

	public override string GetName()
	{
		return name;
	}
}

public class EventManagerTests
{
	public EventManagerTests()
	{
		// Both the host and the manager are cleared first, so listeners added by other tests
		// cannot receive these events.
		UnityHost.Reset();
		EventManager.Instance.Clear();
	}

	[Fact]
	public void QueuedEventsReachOnlyTheListenersOfTheirType()
	{
		RecordingListener button = new GameObject("button").AddComponent<RecordingListener>();
		RecordingListener fade = new GameObject("fade").AddComponent<RecordingListener>();
		EventManager.Instance.AddListener(button, EventCommonButton.eventType);
		EventManager.Instance.AddListener(fade, EventFadeOutEnd.eventType);

		EventCommonButton ev = new EventCommonButton();
		ev.buttonName = "Illust";
		Assert.True(EventManager.Instance.QueueEvent(ev));
		// Queuing alone delivers nothing; the listener sees the event only once Tick runs.
		Assert.Empty(button.m_Received);

		Assert.True(EventManager.Instance.Tick());
		Assert.Same(ev, Assert.Single(button.m_Received));
		// The fade listener is registered for a different type, so it stays empty.
		Assert.Empty(fade.m_Received);

		// 誰も聞いていない型はキューに入らない
		Assert.False(EventManager.Instance.QueueEvent(new EventFadeInEnd()));
	}
}

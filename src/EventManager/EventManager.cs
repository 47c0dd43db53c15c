/*
 * Routes events to IEventListener objects registered per event type Ident, either at once through
 * TriggerEvent or later through QueueEvent and Tick. Listeners registered under key 0 receive
 * every event before the type's own listeners. Two queues alternate: Tick switches the active
 * queue first, so events queued while it dispatches wait for the next Tick. Any events left when
 * time runs out move to the new active queue. The shared Instance is created on first access.
 */
using System.Collections.Generic;
using thisGame;
using UnityEngine;
using EventType = thisGame.EventType;

/// <summary>
/// メッセンジャー（イベント送受信）マネージャ
/// 
/// とりあえずシングルトンで
/// </summary>
public class EventManager
{
    // イベントのキューは優先度別に複数用意することを想定
    // いまは２つ（毎フレーム切り替える）
    private const int NumQueues = 2;

    /// <summary>
    /// Infinite is the largest uint, so the time limit of the parameterless Tick is effectively
    /// never reached.
    /// </summary>
    public enum Constants : uint
    {
        Infinite = 0xffffffff
    }

    // 型のリストは降ってくるイベントの型を監視したいときはここに登録しないといけない
    private List<EventType> mTypeList;// イベント型リスト

    // 返す時だけ使うダミーリストを用意しておく（お好み）
    private List<IEventListener> mDumy;

    // AddListnerで登録の判断をここで行っている
    // イベントの型で送られる先のリスナー（とその型のイベントがニュースで届いた時にもらえる先）を連想配列（辞書配列）で決めている
    private Dictionary<int, List<IEventListener>> mRegistry;

    // キューのアレイ
    private List<BaseEventData>[] mQueues;

    // ON かOFFか（０か１なので切り替えは％演算でできる）
    private int mActiveQueue;

    /// <summary>
    /// メッセンジャーのコンストラクタ
    /// </summary>
    public EventManager()
    {
        mTypeList = new List<EventType>();
        mRegistry = new Dictionary<int, List<IEventListener>>();
        mQueues = new List<BaseEventData>[NumQueues];
        for (int i = 0; i < NumQueues; i++)
        {
            mQueues[i] = new List<BaseEventData>();
        }
        mActiveQueue = 0;
    }
    private static EventManager instance = null;
    /// <summary>
    /// インスタンスを取得
    /// </summary>
    public static EventManager Instance
    {
        get{
            if(instance == null)
            {
                instance = new EventManager();
            }
            return instance;
        }
    }

    public	void	Clear()
    {
        // Unlike ClearAllEvent, this also drops all registered listeners and recorded types.
        mTypeList.Clear();
        mRegistry.Clear();
        foreach(var it in mQueues)
        {
            it.Clear();
        }
    }




    /// <summary>
    /// イベント登録機能
    /// </summary>
    /// <param name="inListener">送り先のこいつ（インスタンスへの参照が入った変数の参照）</param>
    /// <param name="inType">ここに送られてきたときに飛びつくイベントの型</param>
    /// <returns></returns>
    public bool AddListener(IEventListener inListener, EventType inType)
    {
        // そもそもまだ中身がないならバリデートでふさがないといけない
        if (!ValidateType(inType)) return false;

 
        // リストから今の型（辞書配列のKeyから今の型のインデックスをフルートするっぽい）
        if (!mRegistry.ContainsKey(inType.Ident))
        {
            mRegistry.Add(inType.Ident, new List<IEventListener>());
        }
        // 反復用の型と結びつく？
        List<IEventListener> listeners = mRegistry[inType.Ident];

        // 返してくる先が登録済みかどうかチェックする
        foreach (IEventListener it in listeners)
        {
            // Listeners are compared by reference, so registering the same listener twice for one
            // type returns false and adds nothing.
            if (it == inListener)
            {
            	// 未登録ならここには引っかからない
                return false;
            }
        }
		// 引っかからなかったので登録する
        listeners.Add(inListener);
        return true;
    }

    /// <summary>
    /// 送り先の登録を解除する
    /// </summary>
    /// <param name="inListener">送り先のこいつ（インスタンスへの参照が入った変数の参照）</param>
    /// <param name="inType">送ったイベントの型</param>
    /// <returns></returns>
    public bool DelListener(IEventListener inListener, EventType inType)
    {
        if (!ValidateType(inType))
            return false;

        // 知らないやつ
        if(!mRegistry.ContainsKey(inType.Ident) == true)
        {
        	// 知らなかったので処理を中断
			return false;
        }

        // リストを生成する
        bool listenerFound = false;
        List<IEventListener> l = mRegistry[inType.Ident];

        foreach (IEventListener listener in l)
        {
            if (listener == inListener)
            {
            	// 知っていたので消して、フラグを立てる
                l.Remove(listener);
                listenerFound = true;
                // Leaving the loop right after Remove keeps the foreach enumerator from advancing
                // over the changed list, which would throw.
                break;
            }
        }

        return listenerFound;
    }

    /// <summary>
    /// 即時、特定の発行相手にメッセンジャーを届かせる機能
    /// </summary>
    /// <param name="inEvent">発行相手に分かる様に派生クラスに型情報を埋め込んでおく必要がある</param>
    /// <returns></returns>
    public bool TriggerEvent(BaseEventData inEvent)
    {
        if (!ValidateType(inEvent.GetEventType()))
        {
            return false;
        }

        // 全体に送信するお知らせだと思えば良い
        if (mRegistry.ContainsKey(0))
        {
        	// 型枠が初期化されているとき
            List<IEventListener> allShoutEventListeners = mRegistry[0];
            // Wildcard listeners under key 0 see the event first, and their return values are
            // ignored.
            foreach (IEventListener l in allShoutEventListeners)
            {
            	// 問いかけ。
				// たとえスピーカーが当たり障りの無いことを返してきても全員に教えてくれるはずです
                l.HandleEvent(inEvent);
            }
        }

		// 狙ったイベント型のスレッドが立っているなら
        if (mRegistry.ContainsKey(inEvent.GetEventType().Ident))
        {
            List<IEventListener> listeners = mRegistry[inEvent.GetEventType().Ident];
            // Unlike Tick, this calls every typed listener even after one returns true; the result
            // is true if any of them returned true.
            bool eventHandled = false;
            // 狙ったイベント型の返信者一覧を渡しています
            foreach ( IEventListener listener in listeners)
            {
            	// 問いかけると、フィールドで交わった問いかけがこのオブジェクトの返信先（送信者のスピーカー部分なので言葉少なに帰ってくることが自然）に飛んでいます
                if (listener.HandleEvent(inEvent) == true)
                    eventHandled = true;
            }

            return eventHandled;
        }

        return false;
    }

    /// <summary>
    /// 同期型の送信機能です。送ってきた順番にイベントが実行されます
    /// </summary>
    /// <param name="inEvent">発行相手に分かる様に派生クラスに型情報を埋め込んでおく必要がある</param>
    /// <returns></returns>
    public bool QueueEvent(BaseEventData inEvent)
    {
        if (!ValidateType(inEvent.GetEventType()))
        {
            return false;
        }

        // An event is queued only when something could receive it: a listener for its type or a
        // wildcard listener under key 0.
        if (!mRegistry.ContainsKey(inEvent.GetEventType().Ident) && !mRegistry.ContainsKey(0))
        {
            return false;
        }

        // 全部で２種類あることを思い出す
        // 送られてきたイベントを分割された仕分け先の（どっかに）にキューを追加する
        mQueues[mActiveQueue].Add(inEvent);

        return true;
    }

    /// <summary>
    /// 格納しているバッファから削除要請のあったイベント型情報を削除します。
    /// </summary>
    /// <param name="inType"></param>
    /// <returns></returns>
    public bool AbortEvent( EventType inType)
    {
        return AbortEvent(inType, false);
    }

    /// <summary>
    /// 格納しているバッファから削除要請のあったイベント型情報を削除します。
    /// </summary>
    /// <param name="inType"></param>
    /// <param name="allOfType"></param>
    /// <returns></returns>
    public bool AbortEvent(EventType inType, bool allOfType)
    {
        if (!ValidateType(inType))
        {
            return false;
        }

        // 略すると本当に「知らないものを探せない」という処理をやめるポイントがここ
        if (!mRegistry.ContainsKey(inType.Ident))
        {
            // A type with no registry entry cannot be aborted, even if a wildcard listener let it
            // be queued.
            return false;
        }

        bool eventFound = false;
        // Only the active queue is searched, and it holds the events queued since the last Tick.
        List<BaseEventData> eventList = mQueues[mActiveQueue];
        for (int i = 0; i < eventList.Count; i++)
        {
            BaseEventData it = eventList[i];
            // EventType does not overload ==, so this is a reference match; it works because each
            // event class returns one shared static EventType.
            if (it.GetEventType() == inType)
            {
                eventList.RemoveAt(i);
                // Stepping i back after RemoveAt rechecks the element that shifted into the freed
                // slot.
                i--;
                eventFound = true;

                if (allOfType == false)
                    break;
            }
        }

        return eventFound;
    }

    /// <summary>
    /// だめみたいです
    /// </summary>
    public	void	ClearAllEvent()
    {
		foreach(var it in mQueues)
		{
			it.Clear();
    	}
    }

    /// <summary>
    /// 分割されたキューから非同期にイベントを送信する機能です
    /// </summary>
    /// <returns></returns>
    public bool	Tick()
    {
        return Tick((uint)Constants.Infinite);
    }

    public bool Tick(uint maxMillis)
    {
        int active = mActiveQueue;
        // Switching first means QueueEvent calls made by listeners during this Tick go into the
        // other queue, which is cleared here and processed on the next Tick.
        mActiveQueue = (mActiveQueue + 1) % NumQueues;
        mQueues[mActiveQueue].Clear();
        // Elapsed time is the TickCount difference cast to uint, which stays correct in the
        // default unchecked context when TickCount wraps. For example, with maxMillis 5, a start
        // of 1000 and a current count of 1006, 6 is not below 5 and the loop stops.
        int startMillis = System.Environment.TickCount;

		// 有効になっているバッファ（とりあえずは１つ！）を順々に処理します（maxMillis を過ぎたら残りは次へ）
        while (mQueues[active].Count > 0 && (uint)(System.Environment.TickCount - startMillis) < maxMillis)
        {
        	// キューの先頭からイベントをピン！と取りだして
            BaseEventData e = mQueues[active][0];
			// ピン！として空中に飛んでいるので掴んだ瞬間「見えて」くるんですね！
            mQueues[active].Remove(e);

            //  全体に流しておかないといけない
            // ここから下で個別に送り先を検索する前にここに登録されていないイベントを「見つける」作業を行っている
            if (mRegistry.ContainsKey(0))
            {
                List<IEventListener> allShoutEventListeners = mRegistry[0];
                foreach (IEventListener l in allShoutEventListeners)
                {
                    // Wildcard listeners get every dequeued event, even one whose type has no
                    // listeners of its own.
                    l.HandleEvent(e);
                }
            }

            if (!mRegistry.ContainsKey(e.GetEventType().Ident))
            {
                // this priority doesn't have any registered objects - no one cares about it!
                continue;
            }

            List<IEventListener> listeners = mRegistry[e.GetEventType().Ident];
            foreach ( IEventListener listener in listeners)
            {
                // The first typed listener that returns true consumes the event, and later
                // listeners for that type do not see it.
                if (listener.HandleEvent(e) == true)
                    break;
            }
        }
        // let's see if there's anything that was not processed
        bool queueFlushed = (mQueues[active].Count == 0);

        // 処理がなされなかったメッセージは複雑なルートをたどって帰ってきます
        // バッファはメッセージが詰まったならその返り道として利用されているわけです
        if (queueFlushed == false)
        {
            while (mQueues[active].Count > 0)
            {
                // Leftovers are taken from the end and appended after anything queued during this
                // Tick, so their relative order is reversed.
                BaseEventData eventData = mQueues[active][mQueues[active].Count - 1];
                mQueues[active].Remove(eventData);
                mQueues[mActiveQueue].Add(eventData);
            }
        }


		// おわりです
        return queueFlushed;
    }


    /// <summary>
    /// 妥当な（受入があるようなメッセンジャー）
    /// </summary>
    /// <param name="inType"></param>
    /// <returns></returns>
    public bool ValidateType(EventType inType)
    {
        // An empty name is invalid, and Ident 0, the wildcard key, is allowed only for the name
        // "*".
        if (0 >= inType.IdentStr.Length)
        {
            return false;
        }

        if (inType.Ident == 0 && inType.IdentStr != "*")
        {
            return false;
        }

        foreach (var it in mTypeList)
        {
            // Rejects a type whose Ident matches an entry in mTypeList under a different name,
            // which guards against two names sharing one Ident.
            if (inType.Ident == it.Ident && inType.IdentStr != it.IdentStr)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// リスナーのリストを取得します
    /// </summary>
    /// <param name="inType"></param>
    /// <returns></returns>
    public List<IEventListener> GetListenerList(EventType inType)
    {
        if (!ValidateType(inType))
        {
            return null;
        }

        // リスナーが登録済みの型の時
        if(!mRegistry.ContainsKey(inType.Ident))
        {
            return null;
        }

        List<IEventListener> l = mRegistry[inType.Ident];
        if (0 >= l.Count)
        {
            return null;
        }

        // Returns a copy that callers can change without touching the registry; null stands for an
        // invalid type, no entry or an empty list.
        List<IEventListener> copyL = new List<IEventListener>(l.Count);
        foreach (IEventListener it in l)
        {
            copyL.Add(it);
        }

        return copyL;
    }

    /// <summary>
    /// タイプリストを取得する
    /// </summary>
    /// <returns></returns>
    public List<EventType> GetTypeList()
    {
        // Returns null instead of an empty list when no types are recorded.
        if (0 >= mTypeList.Count)
        {
            return null;
        }

        List<EventType> copyL = new List<EventType>(mTypeList.Count);
        foreach (EventType it in mTypeList)
        {
            copyL.Add(it);
        }

        return copyL;
    }
}

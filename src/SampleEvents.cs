/*
 * Defines event payload classes for EventManager. Each class keeps one static EventType and
 * returns it from GetEventType, so every instance of a class reports the same object. This lets
 * listeners match on Ident and lets AbortEvent match by reference.
 */
using thisGame;
using UnityEngine;
using EventType = thisGame.EventType;

/// <summary>
/// Buttonの発生源側の処理を書いていいるクラス
/// 
/// 送信機側
/// </summary>
public class EventCommonButton : BaseEventData
{
	/// <summary>
	/// このイベントのタイプ
	/// </summary>
	public static EventType eventType = new EventType("common_button");

	/// <summary>
	/// CommonEventListener passes this value to the scene's CallButton.
	/// </summary>
	public string buttonName;

    public override EventType GetEventType()
    {
        return eventType;
    }
}

/// <summary>
/// 共通メッセージのイベント
/// </summary>
public class EventCommonMessage : BaseEventData
{
    static public EventType eventType = new EventType("common_message");

    // private
    private int			mData;
    private int			mMessage;
    private EventCommonMessageType	mType;

    public	int	Data
    {
    	set{ mData = value; }
    	get{ return mData; }
	}

    public	int	Message
    {
    	set{ mMessage = value; }
    	get{ return mMessage; }
	}

    public	EventCommonMessageType	Type
    {
    	set{ mType = value; }
    	get{ return mType; }
	}

	/// <summary>
	/// Sets only the message and type; Data keeps its previous value.
	/// </summary>
	public	void	Set( EventCommonMessageType type, int message )
	{
		mMessage	= message;
		mType		= type;
	}
	
    public override EventType GetEventType()
    {
        return eventType;
    }
}

/// <summary>
/// つつく処理を作ってみる
/// </summary>
public class EventMultiTouchCtrl : BaseEventData
{
	/// <summary>
	/// このイベントのタイプ
	/// </summary>
	public static EventType eventType = new EventType("multi_touch_controller");

	public string controllerName;

	/// <summary>
	/// The sender fills in this touch state through the properties below, and CommonEventListener
	/// passes the whole event to the scene's TouchControl.
	/// </summary>
	Vector3		mFirstTouchPosition;
	Vector3		mNowTouchPosition;
	Vector3		mPrevTouchPosition;
	TouchPhase	mPhase;
	int			mFingerId;

	public Vector3	FirstPosition{ get{ return mFirstTouchPosition;} set{ mFirstTouchPosition = value; } }
	public Vector3	NowPosition{ get{ return mNowTouchPosition;} set{ mNowTouchPosition = value; } }
	public Vector3	PrevPosition{ get{ return mPrevTouchPosition;} set{ mPrevTouchPosition = value; } }
	public TouchPhase	Phase{ get{ return mPhase;} set{ mPhase = value; } }
	public int			FingerId{ get{ return mFingerId;} set{ mFingerId = value; } }

    public override EventType GetEventType()
    {
        return eventType;
    }
}

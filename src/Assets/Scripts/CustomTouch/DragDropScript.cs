/*
 * Lets a sprite be dragged. On press it becomes half transparent, doubles in size and follows the
 * touch in world space. On release or cancel it snaps back to mBasePos at full opacity and scale
 * 1. The shared eventData is reused as an EventCommonMessage and sent through EventManager, with
 * m_id as Data, for the press, for the first crossing of a fixed vertical line, and for the
 * release. While dragging, the parent scene's IsTouchAddSprite is off; rereased turns it back on.
 */
using UnityEngine;

public class DragDropScript : TouchSprite {

	/// <summary>
	/// 縦ラインポジション
	/// </summary>
	private const float fVerticalLine = -600.0f; 

	/// <summary>
	/// ドラッグ完了フラグ
	/// </summary>
	private bool mVerticalTRG = false;

	/// <summary>
	/// 元の位置
	/// </summary>
	private Vector3 mBasePos = Vector3.zero;

	/// <summary>
	/// 任意のID
	/// </summary>
	private int m_id = 0;

	public int ID{
		get{
			return m_id;
		}
		set{
			m_id = value;
		}
	}

	void Awake()
	{
		// The start position is captured once here. Every release returns to it, and BasePosition
		// can replace it.
		mBasePos = transform.position;

		//イベントメッセージ
		EventCommonMessage commonMessage = (EventCommonMessage)eventData;
		// Every message this sprite sends carries the Button type set here.
		commonMessage.Type =EventCommonMessageType.Button;

		//エリア外判定無効
		IsFocusColliderCheck = false;
	}
	
	private void rereased()
	{
		// The guard makes the restore run once per drag even if both end and cancel arrive.
		if (mIsActive == false)
		{
			return;
		}
		
		mIsActive = false;
		
		SetAlpha(1.0f);
		transform.position = mBasePos;
		transform.localScale = new Vector3(1.0f,1.0f,1.0f);
        TransformSprite();
		
		if (parentScene != null)
		{
			parentScene.IsTouchAddSprite = true;
		}

	}
	public override void TouchBegan(Vector3 touchPos)
	{

		base.TouchBegan(touchPos);
		//ドラッグの親シーンをタッチディスエーブル
		if (parentScene != null)
		{
			parentScene.IsTouchAddSprite = false;
		}
		
		// The world point keeps mBasePos.z, so dragging never changes the sprite's depth.
		Camera camera = ParentSprite.parentScene.targetCamera;
		Vector3 pos = camera.ScreenToWorldPoint(touchPos);

		// Cleared on each press so the line-crossing event can fire once per drag.
		mVerticalTRG = false;
		mIsActive = true;
		
		SetAlpha(0.5f);
		
		pos.z = mBasePos.z;
		
		transform.position = pos;
		
		transform.localScale = new Vector3(2.0f,2.0f,1.0f);
        TransformSprite();

		if (eventData != null)
		{
			//EventCommonMessageの内容
			// SpriteName が発信スプライト名
			// Message はMSG種別 1=TouchBegan,2=TouchEnded,3=PassLine
			// Data = 指定したID
			// transform.position = 場所
			EventCommonMessage commonMessage = (EventCommonMessage)eventData;
			commonMessage.Message = (int)DragDropSpriteEventType.Press;
			commonMessage.Data = m_id;
			// The position sent is the raw screen touch, not the world position the sprite moved
			// to.
			commonMessage.transform.position = touchPos;

			//イベント通知
			EventManager.Instance.TriggerEvent(eventData);
		}

        
	}
	
	public override void TouchMoved(Vector3 touchPos)
	{
		if (mIsActive == false)
		{
			return;
		}
		Camera camera = ParentSprite.parentScene.targetCamera;
		Vector3 pos = camera.ScreenToWorldPoint( touchPos );
			
		pos.z = mBasePos.z;
		transform.position = pos;
        TransformSprite();
		
		// 規定以上行ったら通知 | 一度だけ通知する
		if (mVerticalTRG == false && pos.y >= fVerticalLine)
		{
			//EventCommonMessageの内容
			// SpriteName が発信スプライト名
			// Message はMSG種別 1=TouchBegan,2=TouchEnded,3=PassLine
			// Data = 指定したID
			// transform.position = 場所
			if (eventData != null)
			{
				EventCommonMessage commonMessage = (EventCommonMessage)eventData;
				commonMessage.Message = (int)DragDropSpriteEventType.Action;
				commonMessage.Data = m_id;
				commonMessage.transform.position = touchPos;

					//イベント通知
				EventManager.Instance.TriggerEvent(eventData);
			}
			mVerticalTRG = true;
		}
	}
	
	public override void TouchEnded(Vector3 touchPos)
	{
		//EventCommonMessageの内容
		// SpriteName が発信スプライト名
		// Message はMSG種別 1=TouchBegan,2=TouchEnded,3=PassLine
		// Data = 指定したID
		// transform.position = 場所
		if (eventData != null)
		{
			EventCommonMessage commonMessage = (EventCommonMessage)eventData;
			// Release is sent before rereased restores position, scale and alpha.
			commonMessage.Message = (int)DragDropSpriteEventType.Release;
			commonMessage.Data = m_id;
			commonMessage.transform.position = touchPos;
			
			//イベント通知
			EventManager.Instance.TriggerEvent(eventData);
		}
		rereased();
	}

	public override void TouchCanceled(Vector3 touchPos)
	{
		// Cancel restores the sprite without sending any event.
		rereased();
	}

	public Vector3 BasePosition
	{
		get
		{
			return mBasePos;
		}
		set
		{
			mBasePos = value;
		}
	}
}

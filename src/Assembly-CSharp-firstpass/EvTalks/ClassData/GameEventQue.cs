/*
 * Holds one game event as a timestamp, an event type, an optional value and a debug index, all
 * fixed at construction and exposed read-only. Instances compare by event type alone. Sorting a
 * list of them therefore orders events by the integer value of their type and ignores the time.
 */
using System;
using UnityEngine;
public class GameEventQue : System.IComparable
{
		private long evDateTime;
		private CommunicateScene.GameEventType evType;
		private object evValue;
		private int dbgIndex;

		// コンストラクタ
		public GameEventQue( long _dateTime,CommunicateScene.GameEventType _type)
		{
			evDateTime = _dateTime;
			evType = _type;
			evValue = null;
			// Without a debug index, the field is set to -1.
			dbgIndex =  -1;
		}
		


		// コンストラクタ
		public GameEventQue( long _dateTime,CommunicateScene.GameEventType _type,object _value)
		{
			evDateTime = _dateTime;
			evType = _type;
			evValue = _value;
			dbgIndex =  -1;;
		}
		
		// コンストラクタ
		public GameEventQue( long _dateTime, CommunicateScene.GameEventType _type, object _value, int _dbgIndex)
		{
			evDateTime = _dateTime;
			evType = _type;
			evValue = _value;
			dbgIndex = _dbgIndex;
		}
		
		
		// コピーコンストラクタ
		public GameEventQue( GameEventQue obj)
		{
			evDateTime = obj.EvDateTime;
			evType = obj.evType;
			// The value is shared by reference with the source event, not cloned.
			evValue = obj.evValue;
			dbgIndex = obj.dbgIndex;
		}
		
		// イベント時刻
		public long EvDateTime
		{
			get{ return evDateTime;}


		}
		// イベント値
		public object EvValue
		{
			get{ return evValue;}
		}
		
		public CommunicateScene.GameEventType EvType
		{
			get{ return evType;}
		}
		
		public int DbgIndex
		{
			get{ return dbgIndex;}
		}
		
		// IComparable実装
		public int CompareTo( object obj )
		{
			int src, target;
			src = (int)this.EvType;
			// The argument is cast to GameEventQue; two events of equal type compare as 0 whatever
			// their times.
			target = (int)((GameEventQue)obj).EvType;
			return src.CompareTo(target);
		}
}

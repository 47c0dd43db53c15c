/*
 * Holds one queued dialog request: a time sort key, the dialog type, the queue state, the message
 * and an optional completion delegate. CompareTo orders entries by time, so ArrayList.Sort puts
 * the earliest first.
 */
using System;

public class DialogQue : IComparable {
    private long  evDateTime;
    private DialogType    evType = 0;
    private Type  queType = Type.OpenWait;
    public enum Type {
        OpenWait,
        CommandWait,
        CloseWait,
    };
    private OnComoleteDelegate  baseOnComoleteDelegate = null;
    private object  evValue;

    public DialogQue(  long _dateTime, DialogType _type, Type _queType, object _value, OnComoleteDelegate _baseOnComoleteDelegate ) {
        evDateTime  = _dateTime;
        evType      = _type;
        evValue     = _value;
        queType     = _queType;
        baseOnComoleteDelegate = _baseOnComoleteDelegate;
    }
    public DialogQue( DialogQue obj ) {
        evDateTime  = obj.EvDateTime;
        evType      = obj.evType;
        evValue     = obj.evValue;
        queType     = obj.queType;
        baseOnComoleteDelegate = obj.baseOnComoleteDelegate;
    }

    public long EvDateTime {
        get { return evDateTime; }
    }
    public DialogType EvType {
        get { return evType; }
    }
    public Type QueType {
        get { return queType; }
        set { queType = value; }
    }
    public OnComoleteDelegate ComoleteDelegate {
        get { return baseOnComoleteDelegate; }
        set { baseOnComoleteDelegate = value; }
    }
    public string MessageText {
        // evValue must hold a string or null; any other type throws InvalidCastException.
        get { return (string)evValue; }
    }

    public int CompareTo( object obj ) {
        // The argument is cast to DialogQue, so comparing with any other type throws.
        return EvDateTime.CompareTo( ((DialogQue)obj).EvDateTime );
    }
}

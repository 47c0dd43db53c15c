using System.IO;
using UnityEngine;

/// <summary>
/// イベントを発行するときは必ず継承してください
/// </summary>
public abstract class BaseEventData : MonoBehaviour
{
    // このイベントにかかわったのと同じ時間を取得することができます
    protected readonly float mTimeStamp;

    // 識別子を取得する方法は必要です
    public abstract thisGame.EventType GetEventType();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BaseEventData() : this(0f){}

    /// <summary>
    /// コンストラクタ(
    /// </summary>
    /// <param name="timeStamp">イベント処理を行ったときの時間</param>
    public BaseEventData(float timeStamp)
    {
        // mTimeStamp can only be set here. Components created by AddComponent use the
        // parameterless constructor and so get 0.
        mTimeStamp = timeStamp;
    }

    /// <summary>
    /// タイムスタンプを取得
    /// </summary>
    /// <returns></returns>
    public virtual float GetTimeStamp()
    {
        return mTimeStamp;
    }

    /// <summary>
    /// よくわからんやつ
    /// </summary>
    /// <param name="w"></param>
    public virtual void Serialize(BinaryWriter w){}
}

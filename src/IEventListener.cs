using UnityEngine;


/// <summary>
/// こいつを MonoBehaviourクラスに継承させたクラスのインスタンスは
/// ”預言者”を聞くことができるようになる。もしイベント（＝預言）がくればメソッドを実行することができる。
/// イベントの中身（さばくスクリプト）は自分で決めます。（サブクラス）
/// 
/// </summary>
public abstract class IEventListener : MonoBehaviour
{
    /// <summary>
	/// イベントリスナーの関数をオーバーロードしてメソッドを記述しないといけない。
	/// MonoBehaviourを継承しているだけでは、イベント（らしきもの）を発生させることはできないので、預言書にレスポンスを行う力があるかどうか設計の際に確認を行う。
	/// 
	/// このクラスは発生源から発生したイベントを受け取らないと動き出さないので、相互参照を行いイベントは構築しないことをおすすめします。
    /// </summary>
	/// <param name="_event">BaseEventData型の参照がパスされてくるので、参照先（インスタンス）が持つタイプを識別して、解析してスタックさせてあげましょう</param>
	/// <returns>返り値bool型は特に意味を持ちませんが、忘れないように！</returns>
    public abstract bool HandleEvent(BaseEventData _event);
    
    /// <summary>
    /// リスナーの名前を取得する関数
    /// </summary>
    /// <returns></returns>
    public abstract string GetName();

}

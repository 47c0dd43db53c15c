/*
 * Queues dialog requests for a single shared Dialog loaded from "Dialog/Dialog00". Open adds a
 * DialogQue keyed by the current time and returns that entry's hash code as its handle. Each
 * Update, ExecQue acts only on the head entry: an OpenWait entry opens once the dialog is Closed
 * and becomes CommandWait, and a CloseWait entry closes once the dialog is Opened and is then
 * removed. Close and CloseFource mark entries by handle. Initalize must run before Update, because
 * ExecQue uses m_Dialog.
 */
using UnityEngine;
using System;
using System.Collections;

public class DialogMan : MonoBehaviour {
    /*====================================*/
    /*== 守備系 ==========================*/
    /*====================================*/
    private GameObject          m_DialogGameObj;
    private Dialog              m_Dialog;
    private OnComoleteDelegate  m_BaseOnComoleteDelegate;
    private ArrayList           m_Que = new ArrayList();

    /// <summary>
    /// Any entries already queued are dropped.
    /// </summary>
    public void Initalize( OnComoleteDelegate _CallCompleteDialog, Transform _Parent, ref Vector3 _Pos )
    {
        // 待機キューリストを初期化
        m_Que.Clear();
        // 完了通知デリゲート更新
        m_BaseOnComoleteDelegate = _CallCompleteDialog;
        // ダイアログ・オブジェクト作成
        m_DialogGameObj = GameObject.Instantiate( Resources.Load("Dialog/Dialog00") ) as GameObject;
        if( m_DialogGameObj != null )
        {
            m_DialogGameObj.transform.parent = _Parent;
            m_Dialog = m_DialogGameObj.GetComponent<Dialog>();
            m_Dialog.Position = _Pos;
            // Default completion delegate, used when a queued request supplies none.
            m_Dialog.OnComplete = m_BaseOnComoleteDelegate;
        }
    }

    void OnDestroy()
    {
        m_Que.Clear();
        m_Que       = null;
        m_Dialog    = null;
        GameObject obj = m_DialogGameObj;
        m_DialogGameObj = null;
        // Destroying the dialog object also removes the Dialog component, and ExecQue stops once
        // m_Que is null.
        GameObject.Destroy( obj );
        obj         = null;
        m_BaseOnComoleteDelegate = null;
    }

    /*====================================*/
    /*== ここから、外部よりアクセス系====*/
    /*====================================*/
    // 表示
    public int Open( DialogType _type, string _message ) {
        // The time value orders the queue; ArrayList.Sort is not stable, so entries with equal
        // keys have no guaranteed order.
        return QueAdd( DateTime.Now.ToBinary(), _type, _message, null );
    }
    public int Open( DialogType _type, string _message, OnComoleteDelegate _CompDel ) {
        return QueAdd( DateTime.Now.ToBinary(), _type, _message, _CompDel );
    }

    // 閉じる
    public bool Close( int _hdl ){ return _Close( _hdl, false ); }
    public void CloseFource( int _hdl ) { _Close( _hdl, true ); }

    // ダイアログオブジェクトを取得
    public GameObject  GetDialogObject() {
        return m_DialogGameObj;
    }
    // ダイアログオブジェクトを取得
    public GameObject  GetDialogObject( int _hdl ) {
        int index=0;
        if( Scan( _hdl, out index ) ) {
            DialogQue que = m_Que[ index ] as DialogQue;
            // The shared dialog object is returned only while this handle's entry is the one on
            // screen.
            if( que.QueType == DialogQue.Type.CommandWait ) {
                return GetDialogObject();
            }
        }
        return null;
    }

    // ドロップ・キャンセル実装
    private bool _Close( int _hdl, bool _fource ) {
        int index=0;
        if( Scan( _hdl, out index ) ) {
            DialogQue que = m_Que[ index ] as DialogQue;
            if( _fource ) {
                // A forced close removes a request that has not been shown yet; any other state is
                // marked CloseWait, so ExecQue closes it when the entry reaches the head.
                if( que.QueType == DialogQue.Type.OpenWait ) {
                    m_Que.RemoveAt( index );
                }
                else{
                    que.QueType = DialogQue.Type.CloseWait;
                }
                return true;
            }
            else{
                // A normal close only affects the entry currently on screen.
                if( que.QueType == DialogQue.Type.CommandWait
                    ) {
                    que.QueType = DialogQue.Type.CloseWait;
                    return true;
                 }
            }
        }
        return false;
    }
    
    // キューの中はソートしておく

    /*
     * キューの中に登録する。閉じるのはCloseで
     * _date_time   :   登録日時、キューの並び代わりをしないように判定する時に使う
     * _type        :   ダイアログのタイプ
     * _data        :   入れ物
     */
    protected int QueAdd( long _date_time, DialogType _type, object _data, OnComoleteDelegate _ocd ) {
        int index = m_Que.Add( new DialogQue( _date_time, _type, DialogQue.Type.OpenWait, _data, _ocd ) );
        // DialogQue does not override GetHashCode, so the handle is the entry object's default
        // hash and is not guaranteed to be unique.
        int hdl = m_Que[index].GetHashCode();
        // Keeps the earliest request first, because ExecQue reads only index 0.
        m_Que.Sort();
        return hdl;
    }

    /*
     * キューの中から、次にオープンするべきものを参照
     */
    protected DialogQue QueGet() {
        if( m_Que.Count > 0 ) {
            return (DialogQue)m_Que[0];
        }
        return null;
    }

    /*
     * キューの中から、次にオープンするべきものを取得
     */
    protected DialogQue QuePick() {
        if( m_Que.Count > 0 ) {
            // Returns a copy, which has its own hash code and so no longer matches the original
            // handle.
            DialogQue que = new DialogQue( (DialogQue)m_Que[0] );
            m_Que.RemoveAt( 0 );
            return que;
        }
        return null;
    }

    /*
     *  直接取り出す場合
     */
    protected void QueRemove( int _hdl ) {
        int index = 0;
        if( Scan( _hdl, out index ) ) {
            m_Que.RemoveAt( index );
        }
    }

    /*
     *  キューから該当するハンドルをスキャン
     */
    protected bool Scan( int _hdl, out int _index ) {
        for( int i=0 ; i<m_Que.Count ; i++ )
        {
            // Linear search; _index is -1 when the handle is not found.
            if( m_Que[i].GetHashCode() == _hdl ) {
                _index = i;
                return true;
            }
        }
        _index = -1;
        return false;
    }

    /*
     * キュー毎の処理実行
     */
    void Update(){ ExecQue();}
    protected bool ExecQue() {
        // オブジェクトは破棄しているかも
        if( m_Que == null ) { return false; }
        
        // キューの先頭アイテムを実行
        DialogQue que = QueGet();
        if( que != null ) {
            switch( que.QueType ) {
            case DialogQue.Type.OpenWait:   // キュー待ち
                // While the dialog is busy, the entry stays at the head and is retried next frame.
                if( m_Dialog.IsReady() ) {
                    // 定義
                    m_Dialog.Type = que.EvType;
                    // メッセージを入れて（行数で文字の位置が決まる）
                    m_Dialog.Text = que.MessageText;
                    // 実行できたら
                    if( m_Dialog.Open() ) {
                        // ハンドル
                        m_Dialog.HandleValue = que.GetHashCode();
                        // 完了通知
                        if( que.ComoleteDelegate == null ) {
                            m_Dialog.OnComplete = m_BaseOnComoleteDelegate;
                        }
                        else{
                            m_Dialog.OnComplete = que.ComoleteDelegate;
                        }
                        // The entry stays at the head until a close marks it CloseWait.
                        que.QueType = DialogQue.Type.CommandWait;
                        return true;
                    }
                }
                break;
            case DialogQue.Type.CloseWait:  // クローズ待ち、最前面以外を閉じる事もできる
                // クローズ待ち出来たか？
                if( m_Dialog.Status == DialogState.Opened ) {
                    if( m_Dialog.Close() ) {
                        // Only the head is processed, so index 0 is the entry that was just
                        // closed.
                        m_Que.RemoveAt( 0 );
                        return true;
                    }
                }
                break;
            }
        }
        return false;   // この時点でnullだったら動いてない
    }

}

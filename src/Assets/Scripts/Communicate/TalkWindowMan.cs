/*
 * Opens and closes a talk window through a request flag and a four-state machine that Update
 * advances. Setting WindowOpen only records a request. Update acts on it from the settled Close or
 * Open state by playing the TalkWindowOpen or TalkWindowClose animation. It then waits in OpenWait
 * or CloseWait until the animation stops, applying m_WindowAlpha to the window sprite on each of
 * those frames. The name sprite is shown only after opening finishes and hidden before closing
 * starts.
 */
using UnityEngine;

public class TalkWindowMan : MonoBehaviour {

    private TouchSprite m_WindowSprite;     //ウィンドウスプライト
    private TouchSprite m_NameSprite;       //名前表示スプライト

    private bool m_Req = false;
    private bool m_ReqOpen;

    private enum WindowState
    {
        Close, CloseWait,
        Open, OpenWait,
    }
    private WindowState m_WindowState = WindowState.Close;

    /// <summary>
    /// The getter returns the last requested value, not the current state; IsWindowOpen reports
    /// whether opening has finished.
    /// </summary>
    public bool WindowOpen
    {
        get
        {
            return m_ReqOpen;
        }
        set
        {
            m_ReqOpen = value;
            m_Req = true;
        }
    }
    public TouchSprite WindowSprite
    {
        get
        {
            return m_WindowSprite;
        }
        set
        {
            m_WindowSprite = value;
        }
    }
    public TouchSprite NameSprite
    {
        get
        {
            return m_NameSprite;
        }
        set
        {
            m_NameSprite = value;
        }
    }
    public bool IsWindowOpen
    {
        get
        {
            if( m_WindowState == WindowState.Open )
            {
                return true;
            }
            return false;
        }
    }
    public float m_WindowAlpha = 0;

	// Use this for initialization
    void Start()
    {
    }
    void OnDestroy()
    {
        m_WindowSprite = null;
    }

	/// <summary>
	/// Update this instance.
	/// </summary>
    void Update()
    {
        // Nothing runs until WindowSprite is assigned; requests set before then stay pending.
        if (m_WindowSprite == null)
        {
            return;
        }

        switch(m_WindowState)
        {
            case WindowState.Close :
                if( m_Req )                 //リクエストに対応する処理
                {
                    if( m_ReqOpen )         //開く
                    {
                        OpenWindow();
                        m_WindowSprite.SetAlpha(0);
                        m_WindowState = WindowState.OpenWait;
                    }
                    // A close request while already closed is cleared with no effect. Requests
                    // made during OpenWait or CloseWait stay pending until the state settles.
                    m_Req = false;
                }
                break;
            case WindowState.Open :
                if( m_Req )
                {
                    if( !m_ReqOpen )
                    {
                        // NameSprite must also be assigned, because both transitions dereference
                        // it.
                        if (m_NameSprite.IsDraw)
                        {
                            m_NameSprite.DrawCtrl(false);
                        }
                        CloseWindow();
                        m_WindowState = WindowState.CloseWait;
                    }
                    m_Req = false;
                }
                break;
            case WindowState.OpenWait :
                if( !this.GetComponent<Animation>().isPlaying )
                {
                    if (!m_NameSprite.IsDraw)
                    {
                        m_NameSprite.DrawCtrl(true);
                    }
                    
                    m_WindowState = WindowState.Open;
                }
                // m_WindowAlpha is copied to the sprite on every waiting frame, including the
                // frame on which the state settles.
                m_WindowSprite.SetAlpha( m_WindowAlpha );
                m_WindowSprite.TransformSprite();
                break;
            case WindowState.CloseWait :
                if( !this.GetComponent<Animation>().isPlaying )
                {
                    m_WindowState = WindowState.Close;
                }
                m_WindowSprite.SetAlpha( m_WindowAlpha );
                m_WindowSprite.TransformSprite();
                break;
        }
    }

	/// <summary>
	/// Opens the window.
	/// </summary>
    void OpenWindow()
    {
        this.GetComponent<Animation>().Play("TalkWindowOpen");
        DrawCtrl(true);
    }

    void CloseWindow()
    {
        this.GetComponent<Animation>().Play("TalkWindowClose");
    }
    void DrawCtrl( bool _enable )
    {
        // Calls into the sprite only when its draw state actually changes.
        if( m_WindowSprite.IsDraw != _enable )
        {
            m_WindowSprite.DrawCtrl( _enable );
        }
    }
}

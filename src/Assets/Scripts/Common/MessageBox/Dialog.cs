/*
 * Drives one popup through a state machine. Open plays the "open" animation in state Open; when
 * the animation ends, the text and buttons are shown and the state becomes Opened. Close plays
 * "close" in state Close; when that ends, it fires EventDialogEnd and the completion delegate,
 * then settles in Closed. Button presses reach CallButton through DialogEventListener, which
 * records the end type and asks DialogMan to close this dialog's handle; DialogMan then calls
 * Close. A dialog of type None closes itself after m_TypeNoneDispTime, and Wait animates trailing
 * dots.
 */
using UnityEngine;
using System.Collections;

public class Dialog : MonoBehaviour {
    public DialogEventListener  m_eventListener = null;
    public SpriteText   m_textSprite = null;
    public TouchSprite  m_rootSprite = null, m_plateSprite = null;
    public TouchSprite  m_yesButtonLeft = null, m_yesButtonCenter = null, m_noButton = null;
    public UVAnimSprite m_accessSprite = null;
    public GameObject   m_choiceTemplate = null;
    public float        m_TypeNoneDispTime = 2.0f;

    /// <summary>
    /// The dot count cycles 0, 1, 2, 3 and then back to 0.
    /// </summary>
    private const int   WaitAnimeIndexMax = 3;

    protected  DialogType   m_type = DialogType.None;
    protected  DialogState  m_state = DialogState.Closed;
    private    float        m_timer = 0;
    private    EventDialogEnd   m_eventData = null;
    private    OnComoleteDelegate   m_onCompleteDelegate = null;
    private    ArrayList    m_choices = new ArrayList();
    private    int          m_choiceIndex = 0;
    /// <summary>
    /// Counts down 2, 1, 0, -1 over the first frames and then stops, so the hide step below runs
    /// exactly once, on the second SelfUpdate.
    /// </summary>
    private    int          m_startCounter = 2;
    protected  int          m_Handle = 0;
    /// <summary>
    /// Set by CloseRequest to block further button presses until the next Open clears it.
    /// </summary>
    private    bool         m_CloseWait = false;
    private    int          m_WaitAnimeIndex = 0;
    /// <summary>
    /// Seconds between dot steps in a Wait dialog.
    /// </summary>
    private    float        WaitAnimeTime = 0.3f;
    private    float        m_WaitAnimeTimer = 0f;
    private    string       m_WaitOriginalString = null;

    public int HandleValue{
        get { return m_Handle; }
        set { m_Handle = value; }
    }

    public DialogState Status {
        get { return m_state; }
    }

    public DialogType Type {
        get { return m_type; }
        set { m_type = value; }
    }

    public string Text {
        get { return m_textSprite.Text; }
        set { m_textSprite.Text = value; }
    }

    public Vector3 Position {
        get { return m_rootSprite.transform.position; }
        set { m_rootSprite.transform.position = value; m_rootSprite.TransformSprite(); }
    }

    public OnComoleteDelegate OnComplete {
        set { m_onCompleteDelegate = value; }
    }

    public int ChoiceIndex {
        get { return m_choiceIndex; }
    }
    
    public void AddChoice( string _choice ) {
        GameObject choice    = (GameObject)Instantiate( m_choiceTemplate );
        TouchSprite touch    = choice.GetComponent<TouchSprite>();
        SpriteText  text     = choice.GetComponentInChildren<SpriteText>();
        EventCommonButton bt = choice.GetComponentInChildren<EventCommonButton>();
        touch.Initialize();
        touch.DrawCtrl( false );
        choice.transform.parent = m_rootSprite.transform;
        text.Text = _choice;
        // Appends this choice's index to the clone's button name; CallButton strips "choice" and
        // parses the digits that remain. The template itself is not changed.
        bt.buttonName += m_choices.Count.ToString();
        m_choices.Add( choice );

        // ボタン位置再調整
        SetupChoicePosition( m_choiceTemplate.transform.localPosition.z );
        // Any text set before AddChoice is cleared here.
        m_textSprite.Text = string.Empty;
    }

    public UVAnimSprite AccessSprite {
        get { return m_accessSprite; }
    }

//////////////////////////////////////////////////////////////////////////
// 派生メソッド

    void Start(){
        Initialize();
    }

    protected void Initialize() {
        m_eventListener.SetParent( this );
        // イベントリスナー作成＆登録
        EventManager em = EventManager.Instance;
        // Common button events now reach this dialog through m_eventListener, which was bound just
        // above.
        em.AddListener( m_eventListener, EventCommonButton.eventType );
        // イベントデータ作成
        m_eventData = gameObject.AddComponent<EventDialogEnd>();
        // Prevents a stale result from being reported before the first Open.
        m_eventData.EndType = DialogEndType.NotEnd;    // ここ大事
        m_timer = 0f;
        m_state = DialogState.Closed;
        m_rootSprite.parentScene = BaseScene.SceneObject;
    }

    void Update(){
        SelfUpdate();
    }

    protected void SelfUpdate() {
        if( 0 <= m_startCounter ) {
            m_startCounter--;
        }
        if( m_startCounter == 0 ) {
            // はじめの1Fは両方見えた状態なので平気
            DrawCtrl( false );
            m_plateSprite.DrawCtrl( false );
        }
        switch( m_state ) {
        case DialogState.Close: // アニメーション終了待ち
            // Waits for the close animation to end; the event and delegate then report
            // m_eventData.EndType.
            if( ! GetComponent<Animation>().isPlaying ) {
                m_state = DialogState.Closed;
                // 板だけは消えちゃうので、ここで消す
                m_plateSprite.DrawCtrl( false );
                // 通知
                EventManager.Instance.TriggerEvent( m_eventData );
                m_onCompleteDelegate( m_eventData.EndType );
            }
            m_plateSprite.TransformSprite();
            break;
        case DialogState.Closed:
            break;
        case DialogState.Open:  // アニメーション終了待ち
            if( ! GetComponent<Animation>().isPlaying ) {
                // For Wait, the text is saved, the timer is primed and the index is set to its
                // maximum. The first Opened frame therefore wraps to zero dots at once; each 0.3 s
                // after that adds one dot.
                if( m_type == DialogType.Wait ) {
                    m_WaitOriginalString = m_textSprite.Text;
                    m_WaitAnimeTimer = WaitAnimeTime;
                    m_WaitAnimeIndex = WaitAnimeIndexMax;
                }
                DrawCtrl( true );
                m_state = DialogState.Opened;
            }
            m_plateSprite.TransformSprite();
            break;
        case DialogState.Opened:
            // 非選択式のタイマー
            if( m_type == DialogType.None ) {
                // Example: with the default 2.0 s, the dialog records the end type None and
                // requests a close about two seconds after it opened.
                m_timer += Time.deltaTime;
                if( m_timer >= m_TypeNoneDispTime ) {
                    m_eventData.EndType = DialogEndType.None;
                    CloseRequest();
                }
            }
            // 待ち式のアニメ
            else if( m_type == DialogType.Wait
                && !m_textSprite.IsHidden( ) ) {
                m_WaitAnimeTimer += Time.deltaTime;
                if( m_WaitAnimeTimer >= WaitAnimeTime ) {
                    m_WaitAnimeTimer = 0;
                    if( ++m_WaitAnimeIndex > WaitAnimeIndexMax ) {
                        m_WaitAnimeIndex = 0;
                    }
                
                    // The text becomes the saved message plus a newline and the current number of
                    // dots, for example "Loading\n..".
                    string CutString = m_WaitOriginalString + "\n";
                    for( int count = 0 ; count < m_WaitAnimeIndex ; count++ ) {
                        CutString += ".";
                    }
                    m_textSprite.Text = CutString;
                }
            }
            break;
        }
    }

    protected virtual void OpenNotification() {}
    protected virtual void CloseNotification() {}

    // 準備OKか？
    public bool IsReady() {
        // Only a fully closed dialog can accept a new Open.
        if( m_state != DialogState.Closed ) {
            return false;
        }
        return true;
    }

    /*
     *  ポップアップをオープンする
     *  return :
     *      TRUE   ... Succsess
     *      FALSE  ... Don't Que
     */
    public bool Open() {
        if( m_state != DialogState.Closed ) {
            return false;
        }
        // Marks that a dialog owns touch input; Close clears the flag.
        BaseScene.SceneObject.IsActiveTouchDialog = true;
        m_CloseWait = false;

        float baseY = 26.0f;
        if( m_type == DialogType.None || m_type == DialogType.YesNo ) {
            baseY = 50.0f;
        }
        Vector3 pos = m_textSprite.transform.localPosition;
        // Example: a three-line YesNo message gives 50 + 1.5 * 26 = 89.
        pos.y = baseY + ( (m_textSprite.Text.Split( '\n' ).Length/2.0f) * 26.0f );
        m_textSprite.transform.localPosition = pos;

        m_timer = 0f;
        // Reset on every open so that an earlier Yes or Choice result is not carried over.
        m_eventData.EndType = DialogEndType.NotEnd; // ここ大事
        m_state = DialogState.Open;
        // オープンアニメーション開始
        GetComponent<Animation>().Play( "open" );
        // 板だけこの時点で表示する
        m_plateSprite.DrawCtrl( true );
        // 通知
        OpenNotification( );
        return true;
    }

    /*
     *  ポップアップをクローズする
     *  return :
     *      TRUE   ... Succsess
     *      FALSE  ... Don't Que
     */
    public bool Close() {
        // Calls made during the open animation fail; DialogMan retries on later frames until the
        // state is Opened.
        if( m_state != DialogState.Opened ) {
            return false;
        }
        BaseScene.SceneObject.IsActiveTouchDialog = false;
        m_state = DialogState.Close;    // アニメーション終了待ちへ
        // クローズアニメーション開始
        GetComponent<Animation>().Play( "close" );
        DrawCtrl( false );
        // ボタンを破棄
        for( int i=0 ; i<m_choices.Count ; i++ ) {
            GameObject choice = (GameObject)m_choices[i];
            TouchSprite touch = choice.GetComponent<TouchSprite>();
            touch.RemoveSprite( touch );
            Destroy( choice );
            m_choices[i] = null;
        }
        m_choices.Clear();
        // 通知
        CloseNotification( );
        return true;
    }

    /// <summary>
    /// The actual Close happens later, in DialogMan's ExecQue; m_Handle is the queue handle
    /// DialogMan assigned when it opened this dialog.
    /// </summary>
    protected void CloseRequest(){
        m_CloseWait = true;
        BaseScene.SceneObject.DlgMan.Close( m_Handle );
    }

    public bool CallButton( string _buttonName ) {
        // Ignores presses after a close has already been requested.
        if( m_CloseWait ) {
            return false;
        }
        // "yes" and "no" must match exactly and are checked before the "choice" prefix.
        if( _buttonName == "yes" ) {
            m_eventData.EndType = DialogEndType.Yes;
            CloseRequest();
            return true;
        }
        if( _buttonName == "no" ) {
            m_eventData.EndType = DialogEndType.No;
            CloseRequest();
            return true;
        }
        if( _buttonName.Contains( "choice" ) ) {
            _buttonName = _buttonName.Replace( "choice", string.Empty );
            // Example: "choice2" becomes "2" and then index 2; if the remainder is not an integer,
            // Convert.ToInt32 throws.
            m_choiceIndex = System.Convert.ToInt32( _buttonName );
            m_eventData.EndType = DialogEndType.Choice;
            CloseRequest();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The text always follows the flag. A Wait dialog matches no case, so only its text is
    /// toggled.
    /// </summary>
    private void DrawCtrl( bool _flag ){
        // テキストの表示・非表示
        m_textSprite.Hide( !_flag );
        // ボタンの表示・当たりを表示のタイプ別
        switch( m_type ) {
        case DialogType.None:
            m_yesButtonLeft.DrawCtrl( false );
            m_yesButtonLeft.IsTouch= false;
            m_yesButtonCenter.DrawCtrl( false );
            m_yesButtonCenter.IsTouch= false;
            m_noButton.DrawCtrl( false );
            m_noButton.IsTouch= false;
            break;
        case DialogType.Yes:
            m_yesButtonLeft.DrawCtrl( false );
            m_yesButtonLeft.IsTouch= false;
            m_yesButtonCenter.DrawCtrl( _flag );
            m_yesButtonCenter.IsTouch= _flag;
            m_noButton.DrawCtrl( false );
            m_noButton.IsTouch= false;
            break;
        case DialogType.YesNo:
            m_yesButtonLeft.DrawCtrl( _flag );
            m_yesButtonLeft.IsTouch= _flag;
            m_yesButtonCenter.DrawCtrl( false );
            m_yesButtonCenter.IsTouch= false;
            m_noButton.DrawCtrl( _flag );
            m_noButton.IsTouch= _flag;
            break;
        case DialogType.Choice:
            for( int i=0 ; i<m_choices.Count ; i++ ) {
                TouchSprite  touch = ((GameObject)m_choices[i]).GetComponent<TouchSprite>();
                SpriteText   text  = ((GameObject)m_choices[i]).GetComponentInChildren<SpriteText>();
                touch.DrawCtrl( _flag );
                touch.IsTouch = _flag;
                text.Hide( !_flag );
            }
            break;
        }
    }

    // 自分で調整してこっち
    private void SetupChoicePosition( float _z ){
        // Vertical offsets: one choice at 0; two at +50 and -50; three at +80, 0 and -80. Z comes
        // from the template.
        switch( m_choices.Count ) {
        case 1: _SetupChoicePosition( 0, 0f, _z ); break;
        case 2: _SetupChoicePosition( 0, +50, _z );
                _SetupChoicePosition( 1, -50, _z ); break;
        case 3: _SetupChoicePosition( 0, +80, _z );
                _SetupChoicePosition( 1, 0,   _z );
                _SetupChoicePosition( 2, -80, _z ); break;
        }
    }
    private void _SetupChoicePosition( int _index, float _y, float _z ){
        GameObject choice = (GameObject)m_choices[_index];
        choice.transform.localPosition = new Vector3( 0, _y, _z );
        TouchSprite touch = choice.GetComponent<TouchSprite>();
        touch.TransformSprite();
    }
}

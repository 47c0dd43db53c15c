/*
 * Runs the communication screen's cockpit UI: background and menu sprites, clock and date texts, a
 * talk window that types text out with delayed voice playback, and particle effects. Initialize
 * must run first; it sets textures, maps SpriteText children to slots by name and loads effect
 * prefabs. Setters such as MainMenuEnable and TalkWindowEnable only queue requests, and
 * SetTalkText resets typing state. Update applies all of this on later frames, but only while the
 * three root sprites report initialized and ResourceFree has not been called. TalkTerm reports
 * when a line, including its voice, has finished.
 */
using UnityEngine;
using System;

public class CommunicateCockpit : MonoBehaviour {

    public enum EffectType
    {
        EfeFavoUp = 0,

        EfeFavoDown,

        EfeTouchEvent,
    }

	protected enum SpriteTextType{
		Date,
		Time,
		Text,
		Max,
	}
	private enum GrayScaleButtonType
	{
		b_win,
		b_clothes,
		b_return,
	}

    public enum EfeTouchEventType
    {
        EfeTouchEventTap = 0,
        EfeTouchEventFlick,
        EfeTouchEventDrag,
    };
	private enum TalkWindowStatus{
		Close,
		Open,
		OpenNotDisplay,
	}
	protected enum SpriteTalkType{
        Name,
		TalkWindow,
	}

	private const string TalkTermSpriteName = "TalkTerm";

    // メニュー
    public TouchSprite m_MenuRootSprite;

    // ボイス
    public TouchSprite m_TalkRootSprite;

    //　コックピットボタン(メニュー非表示) ///////////
    public TouchSprite m_MenuHideRootSprite;

    // バック
    public TouchSprite m_BGRootSprite;

    //　コックピット文字表示コントローラ
	public  SpriteText[] m_DispCTRLTexts;
    /// <summary>
    /// Maps each SpriteTextType to the index of the m_DispCTRLTexts entry whose object name equals
    /// the enum name. Max only sizes the array to three slots, and a name with no match leaves its
    /// slot at 0.
    /// </summary>
    private int[] m_DispCTRLTextsIndex = new int[(int)SpriteTextType.Max];

	public TalkWindowMan m_TalkWindowMan;
	/// <summary>
	/// Close, Open (window shown) or OpenNotDisplay (logically open but kept hidden because the
	/// main menu is hidden).
	/// </summary>
	private TalkWindowStatus      m_TalkWindowStatus;
	/// <summary>
	/// Pending open/close request set by TalkWindowEnable and consumed by UpdateTalkWindow.
	/// </summary>
	private bool             m_ReqCtrlTalkWindow;
	private bool             m_ReqTalkWindowEnable;

    public Transform m_EffectParent;    // エフェクト表示の親オブジェクト

    private bool m_ResourceFreeMark = false;

    // テキスト
    private string       m_DisplayText;
    /// <summary>
    /// Full text of the current line. m_IdxBuffText is the next character to emit, and
    /// m_TermBuffText turns true once the index has passed the end.
    /// </summary>
    private string       m_BuffText;
    private int          m_IdxBuffText;
    private bool         m_TermBuffText;
	private float m_TextPutWait;
	/// <summary>
	/// True when no line is in progress or the current line has finished its hold after typing;
	/// m_TermOutputText only marks that all characters are shown.
	/// </summary>
	private bool         m_TermDisplayText;
	private bool         m_TermOutputText;
	private float        m_TermDisplayWaitTime;
    private float m_TalkSEOnWait;
    private bool        m_TalkSkip;
    private float       m_TalkVoiceOnWait;
    /// <summary>
    /// Voice number currently playing, 0 for none; m_TalkVoiceNumRequest holds a voice still
    /// waiting for m_TalkVoiceOnWait to run out.
    /// </summary>
    private int         m_TalkVoiceNum;
    private bool        m_TalkVoiceStopReq;
    private int         m_TalkVoiceNumRequest;
    private uint        m_TalkVoiceID;

    /// <summary>
    /// Seconds between two emitted words of talk text.
    /// </summary>
    private const float fTextPutWait = 0.06f;

    private bool m_GUIEnable;
    private bool m_MainMenuEnable;
    private bool m_MainMenuEnableRequest;

    /// <summary>
    /// Hash codes of the last written date and time strings, used to rewrite the texts only when
    /// they change.
    /// </summary>
    private int m_DayLatch;
    private int m_TimeLatch;

	private WA2Data.CharacterType m_NamePlateType;

    public Color[] m_EfeTouchEventColor;
    /// <summary>
    /// Indexed by WA2Data.CharacterType in CreateSceneEffect, so the default two entries cover
    /// types 0 and 1.
    /// </summary>
    public Vector3[] m_EffectStartPosOfs = new Vector3[2];
    /// <summary>
    /// One prefab slot per EffectType, filled by Initialize and cleared by ResourceFree.
    /// </summary>
    private GameObject[] m_EffectObjects = new GameObject[Enum.GetValues(typeof(EffectType)).Length];
    
    //events//
    public bool MainMenuEnable
    {
        get { return m_MainMenuEnable; }
        // Ignored while the talk window is open in either form. Otherwise the request is queued,
        // and scene touch stays off until Update applies it.
        set
        {
            if (TalkWindowEnable == false)
            {
                m_MainMenuEnable = value;
                m_MainMenuEnableRequest = true;
                BaseScene.SceneObject.IsActiveTouch = false;
            }
        }
    }

	public bool TalkWindowEnable
	{
		// OpenNotDisplay counts as enabled, so a window hidden behind the hidden menu still blocks
		// the MainMenuEnable setter.
		get { return (m_TalkWindowStatus == TalkWindowStatus.Close) ? false : true; }
		set
		{
			// Only queued here; UpdateTalkWindow opens or closes the window during the next
			// Update.
			m_ReqTalkWindowEnable = value;
			m_ReqCtrlTalkWindow = true;
		}
	}

    public bool GUIEnable
    {
        get
        {
            return m_GUIEnable;
        }
        set
        {
            m_GUIEnable = value;
        }
    }

    public int TalkVoiceNum
    {
        get { return m_TalkVoiceNum; }
    }
    ////////////

	private CommunicateScene ParentScene {
		get{
			// Looked up on every access, so the cockpit must stay a child of the CommunicateScene
			// object.
			GameObject parent = transform.parent.gameObject;
			CommunicateScene scene = parent.GetComponent<CommunicateScene>();
			return scene;
		}
	}

	// utility//
	public bool Initialize()
    {
        ResourceObj t_reso = ParentScene.MenuResource( CommunicateScene.ResourceType.COMBG );
        // Builds the texture name from the version prefix and the saved background number padded
        // to two digits; for example, picture 3 gives a name ending in communication_bg_03.
        string t_name = string.Format("2D{0}communication_bg_{1:D2}", ResourceMan.VersionNameUB(), CoreData.Instance.GetSaveData.GetPayload.GetPlayData().BGPicture );
        m_BGRootSprite.parentManager.material.SetTexture("_MainTex", t_reso.GetTexture(ref t_name));
        m_BGRootSprite.SetStart();

        t_reso = ParentScene.MenuResource(CommunicateScene.ResourceType.COMMN);
        t_name = string.Format("2D{0}communication_menu", ResourceMan.VersionNameUB());
        m_MenuRootSprite.parentManager.material.SetTexture("_MainTex", t_reso.GetTexture(ref t_name));
        m_MenuRootSprite.SetStart();
        m_MainMenuEnable = true;

        m_TalkRootSprite.SetStart();
        
        m_MenuHideRootSprite.SetStart();

		// Matches each text object's name against the SpriteTextType names to fill
		// m_DispCTRLTextsIndex.
		for (int i = 0; i < m_DispCTRLTexts.Length; ++i) {
			for(SpriteTextType j = 0; j < SpriteTextType.Max; j++){
				if(m_DispCTRLTexts[i].name == j.ToString()){
					m_DispCTRLTextsIndex[(int)j] = i;
					break;
				}
			}
		}

		m_TalkWindowMan.WindowSprite = TalkWindowObject();
		m_TalkWindowMan.NameSprite = NameObject();


        foreach (EffectType efect in Enum.GetValues(typeof(EffectType)))
        {

            // Each effect lives in a folder and prefab of the same name, e.g.
            // Effect/EfeFavoUp/EfeFavoUp.
            string path = "Effect/" + efect.ToString() + "/" + efect.ToString();
            m_EffectObjects[(int)efect] = (GameObject)Resources.Load(path);
        }
        return true;
	}

    /// <summary>
    /// Sets a flag that nothing here clears, so every later Update skips all cockpit work. Effect
    /// prefabs are dropped, and the effect creators depend on them being loaded.
    /// </summary>
    public void ResourceFree()
    {
        m_ResourceFreeMark = true;
        foreach (EffectType efect in Enum.GetValues(typeof(EffectType)))
        {
            m_EffectObjects[(int)efect] = null;
        }
    }
    /// <summary>
    /// Update does nothing until the menu, hidden-menu and background roots are initialized, and
    /// nothing again after ResourceFree.
    /// </summary>
    private bool ResourceCheck()
    {
        if (m_ResourceFreeMark == true)
        {
            return false;
        }
        if (m_MenuRootSprite.IsInitialized == true &&
            m_MenuHideRootSprite.IsInitialized == true &&
            m_BGRootSprite.IsInitialized == true)
        {
            return true;
        }
        return false;
    }

	//updates//
	void Awake()
	{
		// Marks no line as in progress, so UpdateTextPut does not type before SetTalkText.
		m_TermDisplayText = true;
		m_NamePlateType = WA2Data.CharacterType.None;
	}

	void Update()
	{
        if (ResourceCheck() == true)
        {
            // Menu buttons are touchable only when the GUI is enabled and the talk window is
            // closed.
            bool enable = GUIEnable;
            if (enable)
            {
                enable = !TalkWindowEnable;
            }
            MainMenuEnableButtonCTRL(enable);
            // Applies a MainMenuEnable change. It shows or hides the menu root, sets the
            // hidden-menu root to the opposite, and turns scene touch back on.
            if (m_MainMenuEnableRequest)
            {
                m_MenuRootSprite.SetIsDrawSprite(m_MainMenuEnable);
                // An open window follows the menu: hiding the menu hides the window as
                // OpenNotDisplay, and showing the menu again returns it to Open.
                switch(m_TalkWindowStatus)
                {
                    case TalkWindowStatus.Open:
                        DispCtrlTalkWindow(m_MainMenuEnable);
                        if (false == m_MainMenuEnable)
                        {
                            m_TalkWindowStatus = TalkWindowStatus.OpenNotDisplay;
                        }
                        break;
                    case TalkWindowStatus.OpenNotDisplay:
                        DispCtrlTalkWindow(m_MainMenuEnable);
                        m_TalkWindowStatus = TalkWindowStatus.Open;
                        break;

                }
                m_MenuHideRootSprite.SetIsDrawSprite(!m_MainMenuEnable);
                m_MainMenuEnableRequest = false;
                BaseScene.SceneObject.IsActiveTouch = true;
            }
			// The window request is applied after the menu request, so a menu change queued in the
			// same frame sees the old window status.
			UpdateTalkWindow();
            UpdateDateTimeText();
            UpdateTextPut();
        }
	}

    // 日付文字列上書き /////////////////////////////////////
    private void UpdateDateTimeText(){

		DateTime dtNow = GameData.DateTimeNow;

		// Compares string hashes, and checks the date only when the minute changes. For example,
		// going from 23:59 to 00:00 rewrites the time, then the new date and both weekday sprites.
		string date = dtNow.ToString( "HH:mm" );
		int time = date.GetHashCode();
		if(m_TimeLatch != time){
			m_TimeLatch = time;
			SetString2Text(ref date,SpriteTextType.Time);

			date = dtNow.ToString( "yyyy/MM/dd" );
			int day = date.GetHashCode();
			if(m_DayLatch != day){
				m_DayLatch = day;
				SetString2Text(ref date,SpriteTextType.Date);

				// CockPit
				WeekSet(m_MenuRootSprite, ref dtNow);

                // MenuHide
                WeekSet(m_MenuHideRootSprite, ref dtNow);
			}
		}
	}
    /// <summary>
    /// Picks the weekday's UV offset in the week sprite's texture by DayOfWeek index, Sunday 0 to
    /// Saturday 6, and keeps the sprite's pixel size. For example, Wednesday uses (712, 0).
    /// </summary>
    private void WeekSet(TouchSprite _RootSprite, ref DateTime _dtNow)
    {
        TouchSprite t_touchSprite = _RootSprite.GetSprite("week");
        DayOfWeek t_dayOfWeek = _dtNow.DayOfWeek;
        int[] ofsx = new int[]
		{616,	// 日曜
		 520,	// 月曜
		 616,	// 火曜
		 712,	// 水曜
		 808,	// 木曜
		 904,	// 金曜
		 520};	// 土曜
        int[] ofsy = new int[]
		{32,	// 日曜
		 0,	// 月曜
		 0,	// 火曜
		 0,	// 水曜
		 0,	// 木曜
		 0,	// 金曜
		 32};	// 土曜
        int t_ofsx = ofsx[(int)t_dayOfWeek];
        int t_ofsy = ofsy[(int)t_dayOfWeek];
        t_touchSprite.ChangeUV(t_ofsx, t_ofsy, t_touchSprite.pixelWidth, t_touchSprite.pixelHeight);
    }

    /// <summary>
    /// Writes through the name-based slot map, so the target text must have been found in
    /// Initialize.
    /// </summary>
    protected void SetString2Text(ref string _string,SpriteTextType _type)
	{
				m_DispCTRLTexts[m_DispCTRLTextsIndex[(int)_type]].Text = _string;
	}

    /// <summary>
    /// Each GrayScaleButtonType name must be a child sprite of both the menu root and the
    /// hidden-menu root.
    /// </summary>
    private void MainMenuEnableButtonCTRL(bool _enable)
    {
        foreach (string t_buttonName in Enum.GetNames(typeof(GrayScaleButtonType)))
        {
            _MainMenuEnableButtonCTRL(m_MenuRootSprite.GetSprite(t_buttonName), _enable);
            _MainMenuEnableButtonCTRL(m_MenuHideRootSprite.GetSprite(t_buttonName), _enable);
        }
    }
    private void _MainMenuEnableButtonCTRL(TouchSprite _touch_sprite,bool _enable)
    {
        // Only switches buttons whose touch state differs from the wanted one. A ButtonPairSprite
        // is handled before a ButtonSprite, and other sprite types are left alone.
        if(_touch_sprite.IsTouch != _enable)
        {
            if(_touch_sprite is ButtonPairSprite)
            {
                _touch_sprite.GetComponent<ButtonPairSprite>().ButtonCTRL(_enable);
                return;
            }
            if(_touch_sprite is ButtonSprite)
            {
                _touch_sprite.GetComponent<ButtonSprite>().ButtonCTRL(_enable);
                return;
            }

        }
    }

	/// <summary>
	/// False while text is still typing or in its hold. After that it is true on a pending
	/// skip-stop or when no voice is playing. Otherwise it asks GameData whether the voice has
	/// stopped and, if so, also clears the actor's Talk flag.
	/// </summary>
	public bool TalkTerm {
		get{
			if(!m_TermDisplayText)
			{
				return false;
			}
			if(m_TalkVoiceStopReq)
			{
				return true;
			}
			if(m_TalkVoiceNum != 0)
			{
				bool ret = GameData.Instance.IsVoiceStop(m_TalkVoiceNum, m_TalkVoiceID);
				if(ret){
					ActorTalk(false);
				}
				return ret;
			}
			return true;
		}
    }

	/// <summary>
	/// Opening while the main menu is hidden records OpenNotDisplay and keeps the window hidden, so
	/// that showing the menu later displays it.
	/// </summary>
	private void OpenCtrlTalkWindow(bool _isOpen)
	{
		if(!_isOpen){
			DispCtrlTalkWindow(false);
			m_TalkWindowStatus = TalkWindowStatus.Close;
		}else if(m_MainMenuEnable){
			DispCtrlTalkWindow(true);
			m_TalkWindowStatus = TalkWindowStatus.Open;
		}else{
			DispCtrlTalkWindow(false);
			m_TalkWindowStatus = TalkWindowStatus.OpenNotDisplay;
		}
	}
	/// <summary>
	/// Hides or shows the talk text together with the window sprite.
	/// </summary>
	private void DispCtrlTalkWindow(bool _enable)
	{
		m_DispCTRLTexts[m_DispCTRLTextsIndex[(int)SpriteTextType.Text]].Hide(!_enable);
		m_TalkWindowMan.WindowOpen = _enable;
	}

    public TouchSprite TalkWindowObject()
    {
        return m_TalkRootSprite.GetSprite(SpriteTalkType.TalkWindow.ToString());
    }
    public TouchSprite NameObject()
    {
        return m_TalkRootSprite.GetSprite(SpriteTalkType.Name.ToString());
    }
    private void UpdateTalkWindow()
    {
        // The name plate's UV comes from the speaking character. With no speaker it uses (380,
        // 152); otherwise character type 0 uses x 0 and type 1 uses x 224, both at y 152.
        TouchSprite t_touchSprite = m_TalkRootSprite.GetSprite(SpriteTalkType.Name.ToString());

        int px = 380;
        int py = 152;
		if(m_NamePlateType != WA2Data.CharacterType.None){
			int[] ofsx = new int[]{0,
							 224};
			int[] ofsy = new int[]{152,
							 152};
			px = ofsx[(int)m_NamePlateType];
			py = ofsy[(int)m_NamePlateType];
		}
        t_touchSprite.ChangeUV(px, py, t_touchSprite.pixelWidth, t_touchSprite.pixelHeight);

		// Applies the queued window request once, so repeated TalkWindowEnable sets within one
		// frame keep only the last value.
		if(m_ReqCtrlTalkWindow){
			m_ReqCtrlTalkWindow = false;
			OpenCtrlTalkWindow(m_ReqTalkWindowEnable);
		}
	}

    /// <summary>
    /// 会話テキスト出力
    /// </summary>
    /// <param name="_talk_text">会話テキスト</param>
    public void SetTalkText(string _talk_text) {
		// Resets all typing state for a new line, clears the shown text, queues the window to open
		// and drops any voice. By default the line is held 1 second after its last character
		// before TalkTerm can turn true.
		m_NamePlateType = WA2Data.CharacterType.None;
		m_TalkVoiceStopReq = false;
		m_TermDisplayWaitTime = 1f;
        m_TermDisplayText = false;
        m_TermOutputText = false;
        m_TermBuffText = false;
        m_TalkSkip = false;
		m_TextPutWait = 0f;
        m_BuffText = _talk_text;
        m_IdxBuffText = 0;
        m_DisplayText = string.Empty;
        m_DispCTRLTexts[m_DispCTRLTextsIndex[(int)SpriteTextType.Text]].Text = m_DisplayText;

		TalkWindowEnable = true;

        m_TalkVoiceNum = 0;
        m_TalkVoiceNumRequest = 0;
    }
    /// <summary>
    /// Same as the one-argument form, with a custom hold time after typing.
    /// </summary>
    public void SetTalkText(string _talk_text, float _wait)
    {
        SetTalkText(_talk_text);
        m_TermDisplayWaitTime = _wait;
    }
    public void SetTalkVoiceText(string _talk_text, int _num, uint _talkVoiceID, float _waitTime)
    {
        // Must come first because SetTalkText clears the voice fields set below. The voice then
        // starts after _waitTime seconds, counted down by VoicePlayWait.
        SetTalkText(_talk_text);
        // Shows the current play character's name plate instead of none.
        m_NamePlateType = GameData.Instance.PlayCharacter;
        m_TalkVoiceNumRequest = _num;
        m_TalkVoiceOnWait = _waitTime;
        m_TalkVoiceID = _talkVoiceID;
    }

    /// <summary>
    /// While text is typing, the next Update shows the whole line at once and requests a voice
    /// stop; after typing it only requests the voice stop.
    /// </summary>
    public void TalkSkip()
    {
        m_TalkSkip = true;
    }

    /// <summary>
    /// Stops only a voice that has started, so a voice still waiting in m_TalkVoiceNumRequest keeps
    /// its timer. It also clears a pending skip-stop request.
    /// </summary>
    public void VoiceStop()
    {
        if (m_TalkVoiceNum != 0)
        {
            GameData.Instance.VoiceStop(m_TalkVoiceID);
            m_TalkVoiceNum = 0;
            ActorTalk(false);
        }
        m_TalkVoiceStopReq = false;
    }

	/// <summary>
	/// Returns the next character, or null once the buffer is used up. A tag starting with [# is
	/// returned whole together with what follows it, so a tag never appears half typed. For
	/// example, for [#a]b the first call returns [#a]b and marks the end.
	/// </summary>
	private string GetNewWord() {
		if(m_TermBuffText) return null;

		string getString = m_BuffText.Substring(m_IdxBuffText, 1);

		if( getString == "[" ) {
			string check = m_BuffText.Substring( m_IdxBuffText + 1, 1	 );
			if( check == "#" ) {
				char[] FindChara = new char[] { ']' };
				int EndIndex = m_BuffText.IndexOfAny( FindChara, m_IdxBuffText + 2 );

				string getString2 = m_BuffText.Substring( m_IdxBuffText, EndIndex - m_IdxBuffText + 1 );
				m_IdxBuffText += EndIndex - m_IdxBuffText + 1;
				if( m_BuffText.Length <= m_IdxBuffText )
				{
					m_TermBuffText = true;
					return getString2;
				}
				// Recurses so that back-to-back tags and the character after them come out in the
				// same step.
				getString2 += GetNewWord();
				return getString2;
          }
        }

		m_IdxBuffText++;
		if(m_BuffText.Length <= m_IdxBuffText) {
			m_TermBuffText = true;
		}
		return getString;
    }
	/// <summary>
	/// Each line passes through typing, holding for m_TermDisplayWaitTime, and finished; the voice
	/// timer and skip are also handled here.
	/// </summary>
	private void UpdateTextPut()
	{
        // テキストの出力待ち
        if (!m_TermDisplayText)
        {
            // テキスト出力中
            if (!m_TermOutputText)
            {
                if (m_TalkSkip)
                {
                    // 会話スキップ
                    m_TalkSkip = false;
                    m_TermOutputText = true;
                    m_DisplayText = m_BuffText;
                    m_DispCTRLTexts[m_DispCTRLTextsIndex[(int)SpriteTextType.Text]].Text = m_DisplayText;
                    VoiceSkip();
                    return;
                }
                // While the menu is shown, typing waits until the window manager reports the
                // window open, and the voice timer waits with it.
                if(MainMenuEnable && m_TalkWindowMan.IsWindowOpen == false)
                {
                    return;
                }
                if(MainMenuEnable)
                {
                    m_DispCTRLTexts[m_DispCTRLTextsIndex[(int)SpriteTextType.Text]].Hide(false);
                }
                VoicePlayWait();
				// Emits at most one word per frame and keeps the remainder. With 0.1-second frames
				// the timer reaches 0.1 and emits leaving 0.04, then reaches 0.14 and emits
				// leaving 0.08.
				m_TextPutWait += GameData.deltaTime;
				if( m_TextPutWait >= fTextPutWait )
				{
					m_TextPutWait -= fTextPutWait;
					string strWord = GetNewWord();
					// The last character sets the end flag, so the null that ends typing comes one
					// interval later.
					if( strWord == null ) {
						m_TermOutputText = true;
						return;
					}
					m_DisplayText += strWord;
					m_DispCTRLTexts[m_DispCTRLTextsIndex[(int)SpriteTextType.Text]].Text = m_DisplayText;
                }
                return;
            }
            // テキスト出力待ち
            else
            {
                // Counts down the hold after typing; when it runs out, TalkTerm can report the
                // line done.
                m_TermDisplayWaitTime -= GameData.deltaTime;
                if (m_TermDisplayWaitTime <= 0f)
                {
                    m_TermDisplayText = true;
                }
            }
        }
        // ボイスタイマー
        VoicePlayWait();
        //会話終了(強制)
        if (m_TalkSkip)
        {
            m_TalkSkip = false;
            VoiceSkip();
        }
    }

    /// <summary>
    /// Starts the queued voice once its delay has run out. It moves the number from the request to
    /// the playing slot and sets the actor talking.
    /// </summary>
    private void VoicePlayWait()
    {
        // ボイス再生待ち
        if (m_TalkVoiceNumRequest != 0)
        {
            m_TalkVoiceOnWait -= GameData.deltaTime;
            if (m_TalkVoiceOnWait <= 0f)
            {
                m_TalkVoiceNum = m_TalkVoiceNumRequest;
                m_TalkVoiceNumRequest = 0;
                GameData.Instance.VoicePlay(m_TalkVoiceNum, m_TalkVoiceID);

                ActorTalk(true);
            }
        }
    }
    /// <summary>
    /// Only flags the request; TalkTerm then reports done, and VoiceStop clears the flag.
    /// </summary>
    private void VoiceSkip()
    {
        m_TalkVoiceStopReq = true;
    }

    private void ActorTalk(bool _talk)
    {
        // With no main actor, the Talk flag is left untouched.
        WA2Actress talk_actress = ParentScene.MainActor();
        if(talk_actress != null)
        {
            talk_actress.Talk = _talk;
        }
    }

    /// <summary>
    /// Places a copy of the prefab at the prefab's own position plus the character's offset and
    /// parents it under m_EffectParent. This needs the prefabs loaded by Initialize.
    /// </summary>
    public void CreateSceneEffect(CommunicateCockpit.EffectType _createType, 
        WA2Data.CharacterType _charaType)
    {
        GameObject t_effObj = m_EffectObjects[(int)_createType];

        Vector3 t_pos = t_effObj.transform.position;
        t_pos += m_EffectStartPosOfs[(int)_charaType];

        GameObject t_cloneObj = (GameObject)Instantiate(t_effObj, t_pos, Quaternion.identity);

        t_cloneObj.transform.parent = m_EffectParent;
    }

    public void CreateTouchEffect(CommunicateCockpit.EfeTouchEventType _Type, Vector3 _pos)
    {
        GameObject t_effObj = m_EffectObjects[(int)EffectType.EfeTouchEvent];

        // The touch type picks the particle start colour, so m_EfeTouchEventColor needs one entry
        // per EfeTouchEventType.
        Vector3 pos = new Vector3(_pos.x, _pos.y, _pos.z);

        GameObject t_cloneObj = (GameObject)Instantiate(t_effObj, pos, Quaternion.identity);

        ParticleSystem pt = t_cloneObj.GetComponent<ParticleSystem>();
        pt.startColor = m_EfeTouchEventColor[(int)_Type];

        t_cloneObj.transform.parent = m_EffectParent;
    }
}

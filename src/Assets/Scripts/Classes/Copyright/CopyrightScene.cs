using UnityEngine;
using System;
using System.Collections;

public class CopyrightScene : BaseScene
{
	public enum ResourceType
	{
		CPRMN = 0,
	};

	public enum SceneMode {
		Initalize = 0,
		ShiftingMain,
		Main,
		ShiftingNextScene,

		ApplicationExitDialog,

		Max,
	};

	protected SceneMode m_Mode = SceneMode.Initalize;
	protected SceneEventListener m_EventListener;

	private GameObject[] m_ResourceGameObjs = new GameObject[Enum.GetValues(typeof(ResourceType)).Length];

	public TouchSprite m_RootSpriteMenu;
	public TouchSprite m_RootSpriteFrame;
	public TouchSprite m_BGRootSprite;

	private SpriteManager01 m_SpriteManFrame;

	public SpriteText m_CopyrightText;

	public string[] m_copyrightAssetName;
	/// <summary>
	/// Each element is one page string, and m_PageMax is the last valid index.
	/// </summary>
	private ArrayList m_Copyrights = new ArrayList();
	private int m_PageNow = 0;
	private int m_PageMax;
	/// <summary>
	/// Page height, in displayed lines.
	/// </summary>
	public int m_ViewLength = 22;

	private BGM_Type m_BGMNo;

	public override void Initialize()
	{
		base.Initialize();

		IsActiveTouch = false;

		mGameData = GameData.Instance;

		// シーン専用イベントリスナーの初期化
		m_EventListener = gameObject.AddComponent<SceneEventListener>();
		m_EventListener.SetScene(this);

		EventManager _event = EventManager.Instance;
		_event.AddListener(m_EventListener, EventFadeInEnd.eventType);
		_event.AddListener(m_EventListener, EventFadeOutEnd.eventType);
		_event.AddListener(m_EventListener, EventCommonButton.eventType);
		_event.AddListener(m_EventListener, EventMultiTouchCtrl.eventType);

		m_BGMNo = BGM_Type.Menu;
		// リソース設定
		SetBGMResource(BGMRes_Type.BGM_Menu);
		// BGM開始
		SetBGM(m_BGMNo, true);

		// 読み込むアセットリストバンドル作成
		int _cnt = 0;
		foreach(string _res_name in Enum.GetNames(typeof(ResourceType))) {
			string asset_name = string.Format("{0}{1}", _res_name, ResourceMan.VersionName(m_BuildType));
			m_ResourceGameObjs[_cnt++] = ResourceMan.Instance.ReadAssetBundle(ref asset_name);
		}

		Fade.Instance.FadeIn(0.0f);
	}

	protected override void _OnDestroy()
	{
		// データのクリア
		m_Copyrights.Clear();

		// Textures are unhooked from the sprite materials before the bundle is destroyed.
		m_RootSpriteFrame.parentManager.material.mainTexture = null;
		m_RootSpriteMenu.parentManager.material.mainTexture = null;
		m_BGRootSprite.parentManager.material.mainTexture = null;

		// リソースの解放
		for (int _cnt = 0; _cnt < m_ResourceGameObjs.Length; _cnt++) {
			GameObject _gObj = m_ResourceGameObjs[_cnt];
			if (_gObj == null)	continue;
			m_ResourceGameObjs[_cnt] = null;	// 参照を切っておく
			ResourceMan.Instance.DestroyAssetBundle(ref _gObj);
		}
		m_ResourceGameObjs = null;
	}

	public ResourceObj MenuResource(ResourceType _type)
	{
		GameObject _obj = m_ResourceGameObjs[(int)_type];
		return ResourceMan.Resource(ref _obj);
	}

	// リソースロード
	protected bool ResourceLoad()
	{
		int _ok = 0;
		foreach (GameObject _obj in m_ResourceGameObjs) {
			if (ResourceMan.Resource(_obj).Result == ResourceObj.ResultType.OK)	_ok++;
		}

		// Textures are set and the text paginated only once every bundle has loaded. Otherwise
		// this returns false and SelfUpdate retries on the next frame.
		if (_ok == (Enum.GetNames(typeof(ResourceType)).Length)) {	// リソース全部落とせたか
			// 読み込んだリソースの個別スプライトを順番に登録
			// メニュー
			ResourceObj _resCopyRight = MenuResource(ResourceType.CPRMN);

			// A scene object named FrameMan carrying a SpriteManager01 must exist, or this throws.
			GameObject _spriteManFrame = GameObject.Find("FrameMan");
			m_SpriteManFrame = _spriteManFrame.GetComponent<SpriteManager01>();
			string name;

			name = "2D_01A_window_0";
			Texture windowTex = _resCopyRight.GetTexture(ref name);
			m_RootSpriteMenu.parentManager.material.SetTexture("_MainTex", windowTex);

			name = "2D_01A_illustration_menu";
			Texture frameTex = _resCopyRight.GetTexture(ref name);
			m_SpriteManFrame.material.SetTexture("_MainTex", frameTex);

			// ルートスプライトセット
			m_RootSpriteMenu.SetStart();
			m_RootSpriteFrame.SetStart();

			name = "2D_01A_copyright_bg";
			Texture bgTexture = _resCopyRight.GetTexture(ref name);

			m_BGRootSprite.parentManager.material.SetTexture("_MainTex", bgTexture);
			m_BGRootSprite.SetStart();

			LoadCopyrightText();

			return true;
		} else {
			return false;
		}
	}

	private void LoadCopyrightText()
	{
		string targetText = string.Empty;
		int lineCount = 0;

		for (int i = 0; i < m_copyrightAssetName.Length; i++)
		{
			string path = string.Format("{0}/{1}", "Copyright", m_copyrightAssetName[i] );

			TextAsset ta = (TextAsset)Resources.Load(path, typeof(TextAsset));
			m_CopyrightText.Text = ta.text;

			if (m_CopyrightText.GetDisplayLineCount() <= m_ViewLength)
			{
				// A text that fits in m_ViewLength lines becomes one page unchanged.
				targetText = ta.text;
				m_Copyrights.Add(targetText);
			}
			else
			{
				targetText = m_CopyrightText.DisplayString;

				// Longer texts are split on the newlines of the displayed string. With
				// m_ViewLength 22, a 50-line text gives pages of 22, 22 and 6 lines. A 44-line
				// text gives exactly two pages, because running out of lines resets lineCount to 0
				// and no empty trailing page is added.
				string [] lines = targetText.Split('\n');
				targetText = lines[0];
				lineCount = 1;

				for (int j = 1; j < lines.Length; j++)
				{
					targetText += "\n" + lines[j];
					lineCount ++;

						if (lineCount == m_ViewLength)
						{
							m_Copyrights.Add(targetText);

							j++;
							if (j < lines.Length)
							{
								targetText = lines[j];
								lineCount = 1;
							}
							else
							{
								lineCount = 0;
								targetText = string.Empty;
								break;
							}

						}
				}

				if (lineCount != 0)
				{
					m_Copyrights.Add(targetText);
				}

				lineCount = 0;
				targetText = string.Empty;
			}
			ta = null;
		}

		// The page index starts at 0, and page_max and page_num are set from zero-based indexes.
		m_CopyrightText.Text = (string)m_Copyrights[m_PageNow];

		// Each text asset starts a new page, so two short texts give pages 0 and 1 and m_PageMax
		// 1.
		m_PageMax = m_Copyrights.Count-1;
		TouchSprite _pageLine = m_RootSpriteFrame.GetSprite("page_line");

		TouchSprite _pageMaxTextSpr = _pageLine.GetSprite("page_max");
		ChangeNoSprite(_pageMaxTextSpr, m_PageMax);

		TouchSprite _pageNowTextSpr = _pageLine.GetSprite("page_num");
		ChangeNoSprite(_pageNowTextSpr, m_PageNow);

	}

	public override void SelfUpdate()
	{
		base.SelfUpdate();

		switch(m_Mode) {
		case SceneMode.Initalize:
			{
				// リソースロード待ち
				if (ResourceLoad()) {
					m_Mode = SceneMode.ShiftingMain;

					// Sets the page number and the button visibility before the fade-in starts.
					UpdatePageNoSprite();

					Fade.Instance.FadeIn(Fade.DefaultTime());
				}
			}
			break;
		case SceneMode.Main:
			{
				if (IsApplicationExit()) {
					DlgMan.Open(DialogType.YesNo, MSGApplicationExit);
					IsActiveTouch = false;

					m_Mode = SceneMode.ApplicationExitDialog;
				}
			}
			break;
		case SceneMode.ShiftingNextScene:
			break;
		}
	}

	private void ChangeNoSprite(TouchSprite spr, int no)
	{
		// Nine 16×16 cells step 16 pixels along x at y 144, for no from 0 to 8; for example, no 2
		// gives x 192. A value above 8 indexes outside the table and throws.
		int [,] Coordinates = {{160,144,16,16},{176,144,16,16},{192,144,16,16},{208,144,16,16},{224,144,16,16},{240,144,16,16},{256,144,16,16},{272,144,16,16},{288,144,16,16}};
		spr.ChangeUV(Coordinates[no,0],Coordinates[no,1],Coordinates[no,2],Coordinates[no,3]);

	}

	private void UpdatePageNoSprite()
	{
		TouchSprite _pageLine = m_RootSpriteFrame.GetSprite("page_line");
		TouchSprite _pageNowTextSpr = _pageLine.GetSprite("page_num");
		ChangeNoSprite(_pageNowTextSpr, m_PageNow);

		TouchSprite _pagePreBut = m_RootSpriteFrame.GetSprite("btn_page_pre");
		// Previous is hidden on the first page and next on the last, so with a single page both
		// are hidden.
		if (m_PageNow <= 0)
		{
			_pagePreBut.DrawCtrl(false);
		}
		else
		{
			_pagePreBut.DrawCtrl(true);
		}

		TouchSprite _pageNextBut = m_RootSpriteFrame.GetSprite("btn_page_next");
		if (m_PageNow >= m_PageMax)
		{
			_pageNextBut.DrawCtrl(false);
		}
		else
		{
			_pageNextBut.DrawCtrl(true);
		}
	}

	public override void CallCompleteFadeOut()
	{
		switch(m_Mode) {
		case SceneMode.ShiftingNextScene:
			{
				// BGMのリリース
				ReleaseBGMResource();

				GameData.SceneChange(NextScene(), this);
			}
			break;
		}
	}

	public override void CallCompleteFadeIn()
	{
		switch(m_Mode) {
		case SceneMode.ShiftingMain:
			m_Mode = SceneMode.Main;
			IsActiveTouch = true;
			// BGM playback begins only once the fade-in ends.
			PlayBGM();
			break;
		}
	}

	public override void CallDialogDelegate(DialogEndType _type)
	{
		if(m_Mode == SceneMode.ApplicationExitDialog)
		{
			if(_type == DialogEndType.Yes)
			{
				SceneChangePreparation(SceneType.ExitAndroid);
				Fade.Instance.FadeOutNoLogo(Fade.DefaultTime());
				m_Mode = SceneMode.ShiftingNextScene;
			}
			else if(_type == DialogEndType.No)
			{
				m_Mode = SceneMode.Main;
				IsActiveTouch = true;
			}
		}
	}

	public override bool CallButton(string buttonName) {
		bool ret = false;

		if (m_Mode == SceneMode.Main) {
			if(buttonName == "btn_back")
			{
				// btn_back starts the fade-out, and CallCompleteFadeOut then changes scene. The
				// switch below still runs but matches nothing.
				m_Mode = SceneMode.ShiftingNextScene;
				Fade.Instance.FadeOut(Fade.DefaultTime());
				IsActiveTouch = false;
			}

			switch(buttonName)
			{
				case "btn_page_pre":
					// These bounds checks keep m_PageNow between 0 and m_PageMax.
					if (m_PageNow > 0)
					{
						m_PageNow --;
						m_CopyrightText.Text = (string)m_Copyrights[m_PageNow];
						UpdatePageNoSprite();
					}
					break;

				case "btn_page_next":
					if (m_PageNow < m_PageMax)
					{
						m_PageNow ++;
						m_CopyrightText.Text = (string)m_Copyrights[m_PageNow];
						UpdatePageNoSprite();
					}
					break;
			}
		}
		// Always false, even for buttons that were handled.
		return ret;
	}

	/// タッチ開始
	override protected void OnTap(Vector3 pos)
	{
	}
}

/*
 * Hosts the training mini game as a scene. SelfUpdate runs a per-frame mode machine: load the UI
 * asset bundle and PV component, start the game, run the controller beside the PV sequence, show
 * results, then retry or change scene. The static MGType, TrainingNo, PVNum and StageNum carry
 * settings into the scene before it is created. Fade, dialog and button callbacks turn into mode
 * changes, and touch scoring and button timing calls pass straight through to the
 * PVMiniGameController.
 */
using UnityEngine;

public class Training01Scene : BaseScene
{
	public enum ResourceType
	{
		MGPMN,   //UI部品
	}

	/// <summary>
	/// Stages advance with += 1 in ResourceLoad, so their order is the load order and Over must
	/// remain last.
	/// </summary>
	private enum ResReadSeq
	{
		Menu = 0,
		MenuWait,
		Component,
		ComponentWait,

		Over,
	}

	public enum Training01SceneMode
	{
		Initalize = 0,   // 初期化
		ShiftingMiniGame,	// ミニゲームへの遷移
		MiniGameStart,   // ミニゲーム開始時
		MiniGameMain,	// ミニゲーム処理中
		MiniGameWaitPV,	// ミニゲーム処理中
		MiniGameWaitTraining,  // ミニゲーム処理中
		MiniGameResult,	// ミニゲーム終了
		ShiftingRetry,	// リトライ
		ShiftingNextScene,	// PVオプション画面からキャラ選択画面に移行
		ShiftingNextSceneTry,
		ApplicationExitDialog,	// アプリケーション終了ダイアログ

		Max,
	}

	protected Training01SceneMode m_Mode = Training01SceneMode.Initalize;

	protected Training00EventListener m_EventListener;

	private Training01SceneMode m_PreMode;
	public TouchSprite m_RootSpriteMenu;
	public TouchSprite m_RootSpriteComboMenu;
	public TouchSprite m_RootSpriteFilter;
	public TouchSprite m_RootSpriteResult;
	public TouchSprite m_RootSpriteBG;
	public AudioSource	m_AudioSourceSE10;
	public PVMiniGameController m_Controller;
	
	/// <summary>
	/// One slot per ResourceType; each enum value is the index of its bundle.
	/// </summary>
	private GameObject[] m_ResourceGameObjs = new GameObject[System.Enum.GetValues(typeof(ResourceType)).Length];
	private ResReadSeq m_ResReadSeq = ResReadSeq.Menu;

	private GameObject m_PVComponent = null;	// ポップンメニュー
	
	/// <summary>
	/// Set by ResourceFree; from then on SelfUpdate skips all mode handling because the PV
	/// component has been destroyed.
	/// </summary>
	private bool m_DestroySignal = false;

	/// <summary>
	/// Static so the selection survives into the new scene; Initialize copies both into the
	/// controller.
	/// </summary>
	public static MiniGameType MGType = MiniGameType.PV;	// タイプ
	public static int TrainingNo = 1;						// タイプ

	public int m_StageNum = 0;	// ポップンメニューに渡すステージナンバー
	public int m_PVNum = 0;	// ポップンメニューに渡すPVナンバー

	//------------------------------------
	//	初期化
	//------------------------------------
	public override void Initialize()
	{
		//===============================
		// ここで呼ばれたらPVNumを本番初期化
		if (PVNum != 0)
		{
			// A nonzero static value overrides the inspector value; otherwise zero becomes 1. For
			// example, with PVNum 0 and m_PVNum 3 it stays 3, and with both 0 it becomes 1.
			m_PVNum = PVNum;
		}
		else if (m_PVNum == 0)
		{
			m_PVNum = 1;
		}
		if (StageNum != 0)
		{
			m_StageNum = StageNum;
		}
		else if (m_StageNum == 0)
		{
			m_StageNum = 1;
		}
		//===============================

		base.Initialize();

		// Touch stays off while resources load.
		IsActiveTouch = false;

		mGameData = GameData.Instance;

		// イベント
		m_EventListener = gameObject.AddComponent<Training00EventListener>();
		m_EventListener.SetScene(this);
		
		EventManager manager = EventManager.Instance;
		// The listener receives fade-end, common-button and multi-touch events.
		manager.AddListener(m_EventListener, EventFadeInEnd.eventType);
		manager.AddListener(m_EventListener, EventFadeOutEnd.eventType);
		manager.AddListener(m_EventListener, EventCommonButton.eventType);
		
		manager.AddListener(m_EventListener, EventMultiTouchCtrl.eventType);
		
		// ミニゲームコンロトーラーのタイプ設定
		m_Controller.m_MiniGameType = MGType;
		m_Controller.m_MiniGameNo	= TrainingNo;
		
		// The controller reaches the UI bundle through MenuResouceObj.
		m_Controller.m_DelegateMenuResource = new _delegateGetResourceObj(MenuResouceObj);

		// Fades in over zero time.
		Fade.Instance.FadeIn(0);
	}

	//------------------------------------
	//	リソース破棄
	//------------------------------------
	protected override void _OnDestroy()
	{
		// The controller is destroyed before the bundles it may draw from. Each slot is cleared
		// before its bundle is destroyed, and empty slots are skipped.
		m_Controller.DestroyController();
		for (int i = 0; i < m_ResourceGameObjs.Length; ++i)
		{
			GameObject obj = m_ResourceGameObjs[i];
			if (obj == null)
			{
				continue;
			}
			
			m_ResourceGameObjs[i] = null;
			
			ResourceMan.Instance.DestroyAssetBundle(ref obj);
		}
		
		m_ResourceGameObjs = null;
	}

	//------------------------------------
	//	リソース指定
	//------------------------------------
	public ResourceObj MenuResource(ResourceType _type)
	{
		// The enum value is used directly as the array index.
		GameObject obj = m_ResourceGameObjs[(int)_type];
		return ResourceMan.Resource(ref obj);
	}

	//------------------------------------
	//	リソースを消す
	//------------------------------------
	private void ResourceFree()
	{
		// The signal is raised before the component is destroyed so SelfUpdate stops using it.
		m_DestroySignal = true;
		if (m_PVComponent != null)
		{
			m_PVComponent.GetComponent<PVComponent>().ResourceFree();
			GameObject.Destroy(m_PVComponent);
			m_PVComponent = null;
		}
	}

	//------------------------------------
	//	リソース読み込み
	//------------------------------------
	protected bool ResourceLoad()
	{
		// Polled each frame; it advances at most one stage per call and returns true only once
		// Over is reached.
		switch (m_ResReadSeq)
		{
			case ResReadSeq.Menu:
			{
				int idx = 0;
				foreach (string val in System.Enum.GetNames(typeof(ResourceType)))
				{
					// Each bundle name is the enum name followed by the version suffix.
					string name = string.Format("{0}{1}", val, ResourceMan.VersionName());

					// GetNames returns names in value order, so idx matches each enum value's
					// slot.
					m_ResourceGameObjs[idx++] = ResourceMan.Instance.ReadAssetBundle(ref name);
				}
				m_ResReadSeq += 1;
			}
				break;
			case ResReadSeq.MenuWait:
			{
				int cnt = 0;
				foreach( GameObject obj in m_ResourceGameObjs)
				{
					if (ResourceMan.Resource(obj).Result == ResourceObj.ResultType.OK)
					{
						cnt ++;
					}
				}
				// Advances only when every bundle reports OK; otherwise it keeps waiting on later
				// frames.
				if (cnt == System.Enum.GetNames(typeof(ResourceType)).Length)
				{
					m_ResReadSeq += 1;
				}
			}
				break;
			case ResReadSeq.Component:
				// The iPhone5 build loads its own prefab variant.
				if (m_BuildType == BaseScene.SceneBuildType.iPhone5)
				{
					m_PVComponent = Instantiate(Resources.Load("PV/PVComp5")) as GameObject;
				}
				else
				{
					m_PVComponent = Instantiate(Resources.Load("PV/PVComp")) as GameObject;
				}
				// MiniGameMode is set before Initialize receives the scene, PV number and stage
				// number.
				m_PVComponent.GetComponent<PVComponent>().MiniGameMode = true;
				m_PVComponent.GetComponent<PVComponent>().Initialize( this , m_PVNum , m_StageNum );
				// This first call starts the component's loading; ComponentWait keeps calling it
				// until it returns true.
				m_PVComponent.GetComponent<PVComponent>().ResourceLoad();
				m_ResReadSeq += 1;
				break;
			case ResReadSeq.ComponentWait:
				if (m_PVComponent.GetComponent<PVComponent>().ResourceLoad())
				{
					m_ResReadSeq += 1;
				}
				break;

			case ResReadSeq.Over:
				return true;
		}
		
		return false;
	}


	//------------------------------------
	//	リソース指定
	//------------------------------------
	public ResourceObj MenuResouceObj()
	{
		GameObject obj = m_ResourceGameObjs[(int)ResourceType.MGPMN];
		return ResourceMan.Resource(ref obj);
	}

	public static int PVNum
	{
		set{ m_sPVNum = value; }
		get { return m_sPVNum; }
	}
	public static int StageNum
	{
		set{ m_sStageNum = value; }
		get { return m_sStageNum; }
	}
	public static int m_sPVNum = 0;
	public static int m_sStageNum = 0;

	//---------------------------------
	//
	//---------------------------------
	private bool StartSceneChange()
	{
		// Returns false while BGM plays, so the ShiftingNextSceneTry case retries on later frames.
		if(IsPlayBGM())	return false;

		ReleaseBGMResource();
		
		ResourceFree();

		GameData.SceneChange(NextScene() , this);
		
		return true;
	}

	//---------------------------------
	//---------------------------------
	public override void SelfUpdate()
	{
		base.SelfUpdate();

		if (m_DestroySignal)
		{
			return;
		}
		
		switch (m_Mode)
		{
			//----------------
			case Training01SceneMode.Initalize:
				// The controller is initialised only after every resource has loaded.
				if (ResourceLoad())
				{
					m_Controller.Initialize();
					m_Mode = Training01SceneMode.ShiftingMiniGame;
				}
				break;
			//--------------
			case Training01SceneMode.ShiftingMiniGame:
				m_Controller.InitializeMiniGame();
				// Entered again after a retry, so the PV resets for each new attempt.
				m_PVComponent.GetComponent<PVComponent>().ResetPV();
				m_Mode = Training01SceneMode.MiniGameStart;
				break;
			//--------------
			case Training01SceneMode.MiniGameStart:
				// The PV sequence keeps advancing until its music is playing; only then does the
				// game start.
				ExecuteSequence();
				if ( IsPlayPVMusic() )
				{
					m_Controller.UpdateMiniGameStart();
					m_Controller.m_BackButton.ButtonCTRL(true);
					m_Mode = Training01SceneMode.MiniGameMain;
				}
				break;
			//--------------
			case Training01SceneMode.MiniGameMain:
				// ポップンメニューが処理を終えたらシーケンスを抜ける
				if (ExecuteSequence() == false) m_Mode = Training01SceneMode.MiniGameWaitTraining;
				// ゲーム側が終わったらリザルト画面に戻る
				if (m_Controller.UpdateMiniGameMain())
				{
					// If the PV sequence had already ended this frame, the game goes straight to
					// results; otherwise it waits for the PV to finish.
					if ( m_Mode == Training01SceneMode.MiniGameWaitTraining )
					{
						m_Mode = Training01SceneMode.MiniGameResult;
					}
					else
					{
						m_Mode = Training01SceneMode.MiniGameWaitPV;
					}
					m_Controller.m_BackButton.ButtonCTRL(false);
				}
				break;
			//--------------
			case Training01SceneMode.MiniGameWaitPV:
				// ポップンメニューが処理を終えたらシーケンスを抜ける
				if (ExecuteSequence() == false) m_Mode = Training01SceneMode.MiniGameResult;
				break;
			//--------------
			case Training01SceneMode.MiniGameWaitTraining:
				// Entered when the PV sequence ends before the game does; the next frame moves to
				// results and disables the back button.
				m_Mode = Training01SceneMode.MiniGameResult;
				m_Controller.m_BackButton.ButtonCTRL(false);
				break;
			//--------------
			case Training01SceneMode.MiniGameResult:
				// The result effect is removed while the dialog is open, and the current mode is
				// saved so that choosing No can restore it.
				if (IsApplicationExit())
				{
					m_Controller.DeleteResultEffect();
					m_PreMode = m_Mode;
					DlgMan.Open( DialogType.YesNo , MSGApplicationExit );
					IsActiveTouch = false;
					m_Mode = Training01SceneMode.ApplicationExitDialog;
					return;
				}
				m_Controller.UpdateResult();
				break;	
			//--------------
			case Training01SceneMode.ShiftingNextSceneTry:
				StartSceneChange();
				break;	
		}
	}

	//------------------------------------
	//	シークエンス実行
	//------------------------------------
	private bool ExecuteSequence()
	{
		return m_PVComponent.GetComponent<PVComponent>().ExecuteSequence();
	}

	//------------------------------------
	//	バックグラウンド再生再チェック
	//------------------------------------
	private bool IsPlayPVMusic()
	{
		return m_PVComponent.GetComponent<PVComponent>().IsPlayBGM;
	}
	
	//---------------------------------
	//---------------------------------
	public override void CallCompleteFadeOut()
	{
		switch (m_Mode)
		{
			// After the fade-out the game is saved, and SelfUpdate then tries the scene change
			// each frame.
			case Training01SceneMode.ShiftingNextScene:	// 次のシーンに移行
				GameData.Instance.GameSave();
				m_Mode = Training01SceneMode.ShiftingNextSceneTry;
				break;
			case Training01SceneMode.ShiftingRetry:	// 再挑戦
				// The controller is reset, then ShiftingMiniGame re-initialises the game and
				// resets the PV.
				m_Controller.RetryMiniGame();
				m_Mode = Training01SceneMode.ShiftingMiniGame;
				break;
		}
	}
	
	//---------------------------------
	//---------------------------------
	public override void CallCompleteFadeIn()
	{

	}
	
	//---------------------------------
	// 
	//---------------------------------
	public override void CallDialogDelegate( DialogEndType _type )
	{
		// Dialog results are acted on only while the exit dialog is open.
		if (m_Mode == Training01SceneMode.ApplicationExitDialog)
		{
			if (_type == DialogEndType.Yes)
			{
				SceneChangePreparation(SceneType.ExitAndroid);
				Fade.Instance.FadeOutNoLogo(Fade.DefaultTime());
				m_Mode = Training01SceneMode.ShiftingNextScene;
			}
			else if (_type == DialogEndType.No)
			{
				// Restores the saved result mode and recreates the effect removed when the dialog
				// opened.
				m_Mode = m_PreMode;
				IsActiveTouch = true;

				m_Controller.CreateResultEffect();
			}
		}
	}

	//-----------------------------
	//	ボタンコールバック
	//-----------------------------
	public override bool CallButton(string buttonName)
	{
		bool retFlag = false;								// ボタン処理を行ったか(デフォルトはしていない)

		// The back button works only during the main phase; switching to ShiftingNextScene keeps
		// the result check below from also matching.
		if (m_Mode == Training01SceneMode.MiniGameMain)
		{
			if (buttonName == "btn_back")
			{
				SceneChangePreparation(Fade.DefaultTime(),SceneType.TrainingTop);
				IsActiveTouch = false;
				m_Mode = Training01SceneMode.ShiftingNextScene;
			}
		}

		// リザルト状態でのボタンクリック
		if (m_Mode == Training01SceneMode.MiniGameResult)
		{
			// Retry waits for the fade-out; CallCompleteFadeOut then performs it.
			if (buttonName == "btn_retry")		// リトライ
			{
				m_Mode = Training01SceneMode.ShiftingRetry;
				Fade.Instance.FadeOut(Fade.DefaultTime());
			}
			else if (buttonName == "btn_situation")	// おまかせ
			{
				SceneChangePreparation(Fade.DefaultTime(),SceneType.TrainingTop);
				IsActiveTouch = false;
				m_Mode = Training01SceneMode.ShiftingNextScene;
			}
			else if (buttonName == "btn_game")		// ゲーム変え
			{
				SceneChangePreparation(Fade.DefaultTime(),SceneType.CharaSelect);
				IsActiveTouch = false;
				m_Mode = Training01SceneMode.ShiftingNextScene;
			}
		}

		return (retFlag);
	}

	//-----------------------------
	//
	//-----------------------------
	// タップコール時 アクトが無しだったら何もしない
	//-----------------------------------------
	protected override void OnTap(Vector3 pos)
	{
		return;
	}

	//	ボタンスプライトのコントロールデータ取得
	public float GetMiniGameButtonTimer( int type , int state )
	{
		// Pass-through to the controller, as are the next two methods.
		return m_Controller.GetMiniGameButtonTimer( type , state );
	}

	//	ボタンスプライトのコントロール回数取得
	public float GetMiniGameButtonTimes( int type , int state )
	{
		return m_Controller.GetMiniGameButtonTimes( type , state );
	}

	// ミニゲームの当たり判定
	public void CheckMiniGamePoint( int timeID , int timeIDNext , MiniGameTouchValue val , Vector3 pos , bool isPop )
	{
		m_Controller.CheckMiniGamePoint(timeID,timeIDNext,val,pos,isPop);
	}

	// 内蔵ドラムのSE
	public void PlayBuiltInSE()
	{
		// Plays whatever clip is assigned to this audio source.
		m_AudioSourceSE10.Play();
	}
}

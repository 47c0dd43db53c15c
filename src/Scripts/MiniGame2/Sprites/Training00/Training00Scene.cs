/*
 * Runs one training or PV minigame scene. Initialize registers an event listener, hands resource
 * and actor delegates to the TrainingMiniGameController, chooses BGM from TrainingNo, loads two
 * asset bundles and builds the actress. SelfUpdate then drives a state machine from Initalize
 * through ShiftingMiniGame, MiniGameStart, MiniGameMain and MiniGameResult, and retry loops back
 * to ShiftingMiniGame. Fade, button and dialog callbacks also move the state: fade-in completion
 * turns ShiftingMiniGame into MiniGameStart, and leaving passes through ShiftingNextScene until
 * fade-out completes. The static TrainingNo and MGType must be set before the scene initializes.
 */
using UnityEngine;
using System;

public class Training00Scene : BaseScene
{
	public enum Training00SceneMode
	{
		Initalize = 0,			//!< 初期化中
		ShiftingMiniGame,		//!< ミニゲーム遷移中
		MiniGameStart,			//!< ミニゲームの開始処理中
		MiniGameMain,			//!< ミニゲームのメイン中
		MiniGameResult,			//!< ミニゲームのリザルト中
		ShiftingRetry,			//!< リトライ遷移中
		ShiftingNextScene,		//!< 次シーンに処理遷移中
		ApplicationExitDialog,	//!< アプリの終了ステート
		Max,					//!< ステートの最大値
	}
	/// <summary>
	/// Starts as Initalize, because that member is the enum's zero value.
	/// </summary>
	protected Training00SceneMode						m_Mode;					//!< シーンの状態
	protected Training00EventListener					m_EventListener;		//!< イベントリスナ

	/// <summary>
	/// Saves the mode in force when the exit dialog opens, so that answering No can restore it.
	/// </summary>
	private Training00SceneMode							m_PreMode;

	public  TouchSprite                                   m_RootSpriteMenu;	//!< メニュースプライトを格納するゲームオブジェクト 
    public  TouchSprite                                   m_RootSpriteComboMenu;    //!< メニュースプライトを格納するゲームオブジェクト（コンボボタン用）	
	public  TouchSprite                                   m_RootSpriteFilter;	//!< 暗くするスプライトを格納するゲームオブジェクト
	public  TouchSprite                                   m_RootSpriteResult;	//!< リザルトスプライトを格納するゲームオブジェクト
	
	public  TouchSprite                                   m_RootSpriteBG;     //!< 背景を格納するゲームオブジェクト

	/// <summary>
	/// Static, so it is set before the scene exists. It selects the BGM names and, for PV, the
	/// accessory set.
	/// </summary>
	public static int TrainingNo;

	public enum ResourceType
	{
		MGMMN = 0,
		MGMVC,
	}
	
	/// <summary>
	/// Sized to the ResourceType count (two) and indexed by (int)ResourceType.
	/// </summary>
	private GameObject[] m_ResourceGameObjs = new GameObject[Enum.GetValues(typeof(Training00Scene.ResourceType)).Length];
	
	public static MiniGameType MGType = MiniGameType.Training;	//!< ミニゲームタイプを格納する変数

	public Training00Scene()
	{
	}

	private	BGM_Type							m_BGMNo;
	public 	AudioSource							m_AudioSourceSE10;

	public TrainingMiniGameController				m_Controller;

	private GameObject								m_Actor;

	//===========================================================
	//
	//	初期化処理
	//
	//===========================================================
	public override void Initialize() {
		base.Initialize();
		
		// Touch stays off until the main phase begins.
		IsActiveTouch = false;
		mGameData = GameData.Instance;

		// The listener lives on this scene's own GameObject, and SetScene must follow before
		// events can arrive.
		m_EventListener = gameObject.AddComponent<Training00EventListener>();
		m_EventListener.SetScene(this);

		var eventManager = EventManager.Instance;
		eventManager.AddListener(m_EventListener, EventFadeInEnd.eventType);
		eventManager.AddListener(m_EventListener, EventFadeOutEnd.eventType);
		eventManager.AddListener(m_EventListener, EventCommonButton.eventType);
		eventManager.AddListener(m_EventListener, EventMultiTouchCtrl.eventType);

		// These delegates must be assigned here because m_Controller.Initialize, which runs from
		// ResourceLoad, depends on them.
		m_Controller.m_MiniGameType 			= MGType;
		m_Controller.m_MiniGameNo 				= TrainingNo;
		m_Controller.m_DelegateMenuResource 	= MenuResouceObj;
        m_Controller.m_DelegateGetBGResource    = BGResourceObj;
		m_Controller.m_DelegateGetVoiceResource = VoiceResourceObj;
		m_Controller.m_DelegateGetActress 		= MainActor;

		switch (MGType) {
			case MiniGameType.Training :
				SetBGMResource(BGMRes_Type.BGM_Training00);
				m_BGMNo = BGM_Type.Training00_1;
				// Builds the enum name from TrainingNo. For example, 2 gives Training00_2.
				m_BGMNo = GetTrainingBGMType();
				SetBGM( m_BGMNo, false );
				break;

			case MiniGameType.PV :
				SetPVBGMType(TrainingNo);
				break;
		}
		
		// The menu bundle name includes the version for m_BuildType, while the voice bundle below
		// uses the parameterless VersionName.
		string resName = string.Format( "{0}{1}", ResourceType.MGMMN.ToString(), ResourceMan.VersionName( m_BuildType ) );
		m_ResourceGameObjs[(int)ResourceType.MGMMN] = ResourceMan.Instance.ReadAssetBundle(ref resName);

		resName = string.Format( "{0}{1}", ResourceType.MGMVC.ToString(), ResourceMan.VersionName() );
		m_ResourceGameObjs[(int)ResourceType.MGMVC] = ResourceMan.Instance.ReadAssetBundle(ref resName);


		var playData = CoreData.Instance.GetSaveData.GetPayload.GetPlayData();	
		int[] accessory = WA2Actress.AccessoriesArray();
		if(MGType==MiniGameType.PV){
			int pv_no=TrainingNo;
			// PV mode replaces the actress's accessories with the set for this PV number and
			// character.
			accessory = WA2Accessory.AccessoriesArray(pv_no,GameData.Instance.PlayCharacter);
		}
		byte[] motionList = WA2Actress.MotionLists[(int)GameData.Instance.PlayCharacter][(int)MiniGameActressMotionType.Average];
		WA2Data.MotionPackType pack_type = WA2Data.MotionPackType.MiniGame;
		m_Actor = WA2Actress.Initalize(
				GameData.Instance.PlayCharacter, pack_type, 1, 
				WA2Actress.HairNumFromHeadAccessory(playData.HeadAccessory),
				playData.Costume, ref accessory, ref motionList, transform);
		// Drops the local reference once the actress has been built.
		accessory = null;
		
		// A zero-length fade-in makes the scene visible at once while loading continues.
		Fade.Instance.FadeIn(0.0f);
	}

	//===========================================================
	//
	//	破棄処理
	//
	//===========================================================
	protected override void _OnDestroy()
	{
		// Tears down in this order: controller first, then the actress, then each loaded bundle.
		m_Controller.DestroyController();
		Destroy(m_Actor);
		m_Actor = null;
		for( int i = 0; i < m_ResourceGameObjs.Length; i++ ){
			var resource = m_ResourceGameObjs[i];
			if( resource == null )
				continue;
			// Clears the slot before releasing the bundle, so the array never keeps a released
			// bundle.
			m_ResourceGameObjs[i] = null;
			ResourceMan.Instance.DestroyAssetBundle(ref resource);
		}
		m_ResourceGameObjs = null;
	}

	//===========================================================
	//
	//	シーン固有のリソースを取得
	//
	//===========================================================
	public ResourceObj MenuResource(Training00Scene.ResourceType _type)
	{
		GameObject resObj = m_ResourceGameObjs[ (int)_type ];
		return ResourceMan.Resource(ref resObj);
	}
	
	//===========================================================
	//
	//	リソースローディング
	//
	//===========================================================
    protected bool ResourceLoad()
    {
    	// Counts ready parts: each bundle whose result is OK, plus one if the actress is ready.
    	// All three are needed. For example, with both bundles OK but the actress still loading,
    	// the count is 2, not 3.
    	int readyNum = 0;
        foreach (var Resource in m_ResourceGameObjs){
	            if (ResourceMan.Resource(Resource).Result == ResourceObj.ResultType.OK){
	            	readyNum++;
	            }
        }
		if(m_Actor.GetComponent<WA2Actress>().IsReady)readyNum++;
        if(readyNum == Enum.GetNames(typeof(Training00Scene.ResourceType)).Length+1){
        	// The controller initializes only after everything is ready. This happens once,
        	// because the caller leaves Initalize on true.
        	m_Controller.Initialize();
            return true;
        }
        return false;
    }
    
	//===========================================================
	//
	//	メニュー用のリソースを返す
	//
	//===========================================================
    public ResourceObj MenuResouceObj()
    {
        // The menu and background delegates both return the same MGMMN bundle.
        GameObject	mgmmn = m_ResourceGameObjs[(int)ResourceType.MGMMN];
    	return ResourceMan.Resource(ref mgmmn);
    }
    
    public ResourceObj BGResourceObj(){
		GameObject	mgmmn = m_ResourceGameObjs[(int)ResourceType.MGMMN];
    	return ResourceMan.Resource(ref mgmmn);
    }
	
	public ResourceObj VoiceResourceObj() {
		GameObject mgvc = m_ResourceGameObjs[(int)ResourceType.MGMVC];
    	return ResourceMan.Resource(ref mgvc);
	}
    
    
	//===========================================================
	//
	//	更新処理
	//
	//===========================================================
	public override void SelfUpdate ()
	{
		base.SelfUpdate ();
		
		switch (m_Mode) {
			//以下初期化〜ゲームのリトライ遷移までのフロー --->
			case Training00SceneMode.Initalize://初期化中
				// Polled on every frame until all resources are ready.
				if (ResourceLoad()){
					m_Mode = Training00SceneMode.ShiftingMiniGame;
					// Completion of this fade-in reaches CallCompleteFadeIn, which moves
					// ShiftingMiniGame on to MiniGameStart.
					Fade.Instance.FadeIn(Fade.DefaultTime());
				}
				break;
			case Training00SceneMode.ShiftingMiniGame://ミニゲーム遷移中
				// Called on every frame while in this mode, until the fade-in callback changes the
				// mode.
				m_Controller.InitializeMiniGame();
				break;
			case Training00SceneMode.MiniGameStart://ミニゲームの開始中
				// When the start phase ends, this enables touch, starts BGM and the dance, and
				// enables the back button.
				if (m_Controller.UpdateMiniGameStart()){
					m_Mode = Training00SceneMode.MiniGameMain;
					IsActiveTouch = true;
					PlayBGM();
					m_Controller.ActorMotionDance();
                    m_Controller.m_BackButton.ButtonCTRL(true);
				}
				break;
			case Training00SceneMode.MiniGameMain://ミニゲームのメイン中
				if (m_Controller.UpdateMiniGameMain()){
                    // Disables the back button before the result phase, where CallButton ignores
                    // btn_back.
                    m_Controller.m_BackButton.ButtonCTRL(false);
					m_Mode = Training00SceneMode.MiniGameResult;
				}
				break;
			case Training00SceneMode.MiniGameResult://ミニゲームのリザルト中
				// The device back key hides the result effect, saves the mode and opens the exit
				// dialog. The answer arrives in CallDialogDelegate.
				if (IsApplicationExit()){	// --- Androidの本体ボタン押下処理

            		m_Controller.DeleteResultEffect();
            		m_PreMode 	= m_Mode;
					DlgMan.Open(DialogType.YesNo, MSGApplicationExit);
					IsActiveTouch = false;

            		m_Mode = Training00SceneMode.ApplicationExitDialog;
				}else{
					m_Controller.UpdateResult();
				}
				break;
			
			case Training00SceneMode.ShiftingRetry://リトライ遷移中
				// Resets the controller, then waits in ShiftingMiniGame like a first run. The
				// fade-in started by btn_retry supplies the completion callback.
				m_Controller.RetryMiniGame();
				m_Mode = Training00SceneMode.ShiftingMiniGame;
				break;
				//--- 以上初期化〜ゲームのリトライ遷移までのフロー
		}
    }

	//===========================================================
	//
	//	フェード終了時の処理
	//
	//===========================================================
	public override void CallCompleteFadeOut()
	{
		// Fade-outs only matter while leaving the scene. The scene is saved before the change.
		switch (m_Mode) {
			case Training00SceneMode.ShiftingNextScene://次シーン遷移中
				
				// BGM
				ReleaseBGMResource();
				
				GameData.Instance.GameSave();
				GameData.SceneChange(NextScene(), this);
				break;
		}
	}
	
	public override void CallCompleteFadeIn()
	{
		switch (m_Mode) {
			case Training00SceneMode.ShiftingMiniGame://ミニゲーム遷移中
				m_Mode = Training00SceneMode.MiniGameStart;
				break;
		}
	}
	//===========================================================
	//
	//	ダイアログ終了時のコールバック
	//
	//===========================================================
	public override void CallDialogDelegate( DialogEndType _type )
	{
		switch(m_Mode)
		{
		case Training00SceneMode.ApplicationExitDialog:
			// Yes starts a fade-out and enters ShiftingNextScene, so the scene changes to
			// ExitAndroid when the fade-out ends.
			if( _type == DialogEndType.Yes )
			{
				SceneChangePreparation( SceneType.ExitAndroid );
				Fade.Instance.FadeOutNoLogo(Fade.DefaultTime());
				m_Mode = Training00SceneMode.ShiftingNextScene;
			}else if( _type == DialogEndType.No )
			{
				// No restores the saved mode and re-creates the result effect removed when the
				// dialog opened.
				m_Mode = m_PreMode;
				IsActiveTouch = true;
				m_Controller.CreateResultEffect();
			}
		break;
		}
	}
	
	public override bool CallButton(string buttonName)
	{
		// Never reassigned, so every button returns false.
		bool Result = false;

		// The back button is honoured only during the main phase. The result buttons are honoured
		// only during the result phase.
		if (m_Mode == Training00SceneMode.MiniGameMain) {
			if (buttonName == "btn_back") {
				SceneChangePreparation(Fade.DefaultTime(), SceneType.TrainingTop);
				IsActiveTouch = false;
				m_Mode = Training00SceneMode.ShiftingNextScene;
			}
		}else if(m_Mode==Training00SceneMode.MiniGameResult){
			 switch (buttonName) {
                case "btn_retry":
                    m_Mode = Training00SceneMode.ShiftingRetry;
                    Fade.Instance.FadeIn(Fade.DefaultTime());
                    break;
                 case "btn_situation":
                    SceneChangePreparation(Fade.DefaultTime(), SceneType.TrainingTop);
                    IsActiveTouch = false;
                    m_Mode = Training00SceneMode.ShiftingNextScene;
                    break;
                  case "btn_game":
                		SceneChangePreparation(Fade.DefaultTime(), SceneType.CharaSelect);
						IsActiveTouch = false;
						m_Mode = Training00SceneMode.ShiftingNextScene;
                    break;
        }
        }
		
        return Result;
	}

	protected override void OnTap(Vector3 pos)
	{
	}
	
	//===========================================================
	//
	//	ミニゲームアクター取得処理
	//
	//===========================================================
	public WA2Actress MainActor()
	{
		// Returns null after _OnDestroy has released the actor.
		if (m_Actor != null) {
			return m_Actor.GetComponent<WA2Actress>(); 
		}
		return null;
	}
		
	private BGM_Type GetTrainingBGMType(){
		BGM_Type type = BGM_Type.Training00_1;
		string typeName = string.Format( "Training00_{0}", TrainingNo );
		// Enum.Parse throws ArgumentException when no BGM_Type member matches the built name.
		type = (BGM_Type)System.Enum.Parse(typeof(BGM_Type), typeName);

		return type;
	}

	private void SetPVBGMType(int pv_no) {
		// D2 pads the number to two digits. For example, pv_no 3 gives BGM_PV03 and PV03.
		string resName = string.Format( "BGM_PV{0:D2}", pv_no );
		string bgmName = string.Format( "PV{0:D2}", pv_no );
		SetBGMResource((BGMRes_Type)System.Enum.Parse(typeof(BGMRes_Type), resName));
		m_BGMNo = (BGM_Type)System.Enum.Parse(typeof(BGM_Type), bgmName);
		SetBGM( m_BGMNo, false );
	}

	public BGM_Type GetBGMType()
	{
		return m_BGMNo;
	}

	//タイマー情報の取得（ボタンの開始）
	public float GetMiniGameButtonTimer(int type, int state)
	{
		// Passes through to the controller, like the two methods below.
		return m_Controller.GetMiniGameButtonTimer(type, state);
	}

	//タイマー情報の取得（ボタンの入力可能回数）
	public float GetMiniGameButtonTimes(int type, int state)
	{
		return m_Controller.GetMiniGameButtonTimes(type, state);
	}

	//ポイント判定を調べる（数値で確かめる場合）
	public void CheckMiniGamePoint(int timeID, int timeIDNext, MiniGameTouchValue val, Vector3 pos, bool isPop)
	{
		m_Controller.CheckMiniGamePoint(timeID, timeIDNext, val, pos, isPop);
	}
	
	public void PlayBuiltInSE(){
		m_AudioSourceSE10.Play ();
	}
}

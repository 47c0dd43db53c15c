/*
 * Scene where the player picks a mini-game from a scrolling list of three training items and five
 * PV items. Initialize registers a TrainingTopEventListener for fade, button and multi-touch
 * events, sets up the menu BGM and starts loading one asset bundle per ResourceType. While in
 * Initalize mode, SelfUpdate polls ResourceLoad until every bundle is ready, then builds the list
 * paused and fades in. The m_Mode state machine drives the rest: fade-in completion enables input,
 * list taps reach CallSituationButton, which stores the next scene's parameters as static fields,
 * and fade-out completion advances through NextSceneSECheck to NextScene, where the scene change
 * is requested. Touch and the list are frozen while the exit dialog is open or a transition is
 * under way, so no second choice can be made.
 */
using UnityEngine;
using System.Collections;
using System;

public class MiniGameSelectScene : BaseScene
{
	// MSG
	public const string MSGNoPurchesed = "購入していません";

    /////////////////////////////
    // 定数宣言
    /////////////////////////////

    // リソース一覧
    public enum ResourceType
    {
        /// <summary>
        /// The only resource. Its name plus ResourceMan.VersionName forms the bundle name loaded in
        /// Initialize, and its value indexes m_ResourceGameObjs.
        /// </summary>
        MGSMN,              // ミニゲームセレクト
    }

    // シーンモード
    public enum TrainingTopSceneMode
    {
        /// <summary>
        /// Waiting for asset bundles; SelfUpdate calls ResourceLoad every frame while in this mode.
        /// </summary>
        Initalize,                      // 初期化処理・読み込み
        /// <summary>
        /// List built and fading in; CallCompleteFadeIn moves on to Main.
        /// </summary>
        ShiftingMain,                   // コモンモードへ移行中
        /// <summary>
        /// The only mode in which list item taps and the back and tutorial buttons act.
        /// </summary>
        Main,                           // コモンモード
        /// <summary>
        /// Tutorial image shown; list taps are ignored here because CallSituationButton requires
        /// Main.
        /// </summary>
        Tutorial,                       // チュートリアル
        /// <summary>
        /// Fading out toward CharaSelect or the exit scene; fade-out completion moves to NextScene.
        /// </summary>
        ShiftingNextScene,              // 次のシーンへ移行中
        /// <summary>
        /// Exit dialog open; answering No restores m_PreMode.
        /// </summary>
        ApplicationExitDialog,          // アプリケーション終了ダイアログ
        /// <summary>
        /// Fading out toward Training00; fade-out completion moves to NextSceneSECheck.
        /// </summary>
        ShiftingNextTraining,			// ミニ処理以降→トレーニングトップへ移行中
        /// <summary>
        /// Fading out toward Training01; fade-out completion moves to NextSceneSECheck.
        /// </summary>
        ShiftingNextPV,					// ミニ処理以降→トレーニング２へ移行中
        /// <summary>
        /// Releases BGM resources and requests the scene change, then moves straight on to
        /// NextSceneWait.
        /// </summary>
        NextScene,              		// 次のシーンへ移行中
        /// <summary>
        /// Waits for sound effect 1 to stop before falling through to NextScene.
        /// </summary>
        NextSceneSECheck,				// 次のシーンへ移行中SEチェック
        /// <summary>
        /// Final mode; SelfUpdate has no case for it, so nothing more happens here.
        /// </summary>
        NextSceneWait,      			// 次のシーンへ移行中SE終了待ち
    }

	// スクロールアイテム種別
	private enum ScrollItemType {
		/// <summary>
		/// Declaration order sets list order. The (int) value indexes ScrollItemType2PrefabType:
		/// the training items are 0 to 2 and PV01 to PV05 are 3 to 7.
		/// </summary>
		Training1,
		Training2,
		Training3,
		/// <summary>
		/// UIScrollListMake turns value 3 into PV item ID 1 by adding one and subtracting three.
		/// </summary>
		PV01,
		PV02,
		PV03,
		PV04,
		PV05,
	}

    /// <summary>
    /// Scroll position reapplied after each item is added; the iPhone5 constant is used when
    /// m_BuildType is iPhone5.
    /// </summary>
    private const float fScroll1stPos = 0;
    private const float fScroll1stPosiPhone5 = 0;

	// スクロールアイテムプレハブ種別
	private enum ScrollItemPrefabType {
		/// <summary>
		/// Its value indexes m_ScrollItemPrefabs and is stored in TTItemInfo.ItemType, then cast
		/// back in ItemInputDelegate.
		/// </summary>
		Training,
		PV,
	}

	// スクロールアイテム種別とプレハブ種別
	private ScrollItemPrefabType[] ScrollItemType2PrefabType = new ScrollItemPrefabType[] {
		ScrollItemPrefabType.Training,
		ScrollItemPrefabType.Training,
		ScrollItemPrefabType.Training,
		ScrollItemPrefabType.PV,
		ScrollItemPrefabType.PV,
		ScrollItemPrefabType.PV,
		ScrollItemPrefabType.PV,
		ScrollItemPrefabType.PV,
	};
	
	// ＰＶナンバーと取得ステージ種別
	private int[] PVNum2StageNum = new int[]{
		1,  // 初期コスチュームカズサ
		2,  // 休日私服カズサ
		3,  // 休日こすちゅうむ
		4,  // 体操服カズサ
		5,  // 部長カズサ
	};

	// トレーニング解放条件
    private int[] m_TrainingOpenWP = { 0, 5000, 10000 };


    //////////////////////////////
    // アタッチ
    //////////////////////////////

	public Transform[]	m_ScrollItemPrefabs;

	// スクロールリスト
	public UIScrollList m_UIScrollList;
	/// <summary>
	/// Optional: UIScrollListMake shows it and UIScrollListDestroy hides it, both only if it is
	/// assigned.
	/// </summary>
	public UISlider		m_SliderEZGUI;

    // スプライト
    public TouchSprite m_RootSpriteCmn;             // 共通用
    public TouchSprite m_RootSpriteMenu;            // メニュー背景2D
    public TouchSprite m_RootSpriteMenu2;           // メニュー盤面用
    public TouchSprite m_RootSpriteTutorial;        // チュートリアル
    public TouchSprite m_RootSpriteBG;              // 背景の絵

    /// <summary>
    /// ShowTutorial toggles both its drawing and its touch, so it only takes taps while shown.
    /// </summary>
    public TouchSprite m_TutorialImg;               // チュートリアルのイラスト

    /// <summary>
    /// ResourceLoad gives textures to the Cmn, Menu, Tutorial and BG managers' materials;
    /// _OnDestroy nulls the textures of all five.
    /// </summary>
    public SpriteManager01 m_SpriteManCmn;          // 共通用
    public SpriteManager01 m_SpriteManMenu;         // メニュー背景2D
    public SpriteManager01 m_SpriteManMenu2;        // メニュー盤面用
    public SpriteManager01 m_SpriteManTutorial;     // チュートリアル
    public SpriteManager01 m_SpriteManBG;           // 背景の絵

    // プロパティ
    protected TrainingTopSceneMode m_Mode;          // 画面モード
    /// <summary>
    /// Added as a component in Initialize and registered for four event types, which it forwards to
    /// this scene.
    /// </summary>
    protected TrainingTopEventListener m_EventListener;  // イベントリスナー
    /// <summary>
    /// Mode to return to when the exit dialog is answered No.
    /// </summary>
    private TrainingTopSceneMode m_PreMode;         // ダイアログ表示前の画面モード

    // リソース
    private GameObject[] m_ResourceGameObjs = new GameObject[Enum.GetValues(typeof(ResourceType)).Length];

    //////////////////////////////
    // インスタンス作成時
    //////////////////////////////

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        // Touch stays off until the fade-in that follows resource loading completes.
        IsActiveTouch = false;          // タッチを受け取らない

        mGameData = GameData.Instance;  // ゲーム上のパラメータ

        // イベントリスナー作成
        m_EventListener = gameObject.AddComponent<TrainingTopEventListener>();
        // The listener forwards every event to this scene, so the scene is set before the listener
        // is registered.
        m_EventListener.SetScene(this);

        EventManager eventManager = EventManager.Instance;
        // Fade-in end, fade-out end, common button and multi-touch events are what drive this
        // scene's mode changes.
        eventManager.AddListener(m_EventListener, EventFadeInEnd.eventType);
        eventManager.AddListener(m_EventListener, EventFadeOutEnd.eventType);
        eventManager.AddListener(m_EventListener, EventCommonButton.eventType);
        eventManager.AddListener(m_EventListener, EventMultiTouchCtrl.eventType);

        SetBGMResource(BGMRes_Type.BGM_Menu);
        SetBGM(BGM_Type.Menu, true);

        // リソース読み込み
        int count = 0;
        // Loads one bundle per ResourceType name; count doubles as the slot index, so slots follow
        // enum order and MenuResource can index by enum value.
        foreach (string name in Enum.GetNames(typeof(ResourceType)))
        {
            // アセットバンドル読み込み開始
            string resourceName = string.Format("{0}{1}", name, ResourceMan.VersionName(m_BuildType));
            // The returned object is stored at once; ResourceLoad later checks its result to learn
            // whether loading has finished.
            m_ResourceGameObjs[count++] = ResourceMan.Instance.ReadAssetBundle(ref resourceName);
        }

        // CallCompleteFadeIn acts only in ShiftingMain, so this zero-length fade-in does not start
        // Main.
        Fade.Instance.FadeIn( 0.0f );
    }

    /// <summary>
    /// 削除時
    /// </summary>
    protected override void _OnDestroy()
    {
        // ＵＩスクロールリストの破棄
        UIScrollListDestroy();

        // スプライト
        m_SpriteManCmn.material.mainTexture = null;
        m_SpriteManMenu.material.mainTexture = null;
        m_SpriteManMenu2.material.mainTexture = null;
        m_SpriteManTutorial.material.mainTexture = null;
        m_SpriteManBG.material.mainTexture = null;

        // リソース
        for (int i = 0; i < m_ResourceGameObjs.Length; i++)
        {
            GameObject goRes = m_ResourceGameObjs[i];
            if (goRes == null)
            {
                // Slots that were never filled are skipped.
                continue;
            }

            // The slot is cleared before the bundle is destroyed, so the array never points at a
            // destroyed bundle.
            m_ResourceGameObjs[i] = null;
            ResourceMan.Instance.DestroyAssetBundle(ref goRes);
        }
        // The array is now null, so MenuResource and ResourceLoad must not run after destruction.
        m_ResourceGameObjs = null;
    }

    // メニュー系リソースの取得
    public ResourceObj MenuResource(ResourceType _type)
    {
        // Indexes by the enum's integer value, which matches the order in which Initialize filled
        // the slots.
        GameObject goRes = m_ResourceGameObjs[(int)_type];
        return ResourceMan.Resource(ref goRes);
    }

    //////////////////////////////
    // 初期化・読み込み処理
    //////////////////////////////

    /// <summary>
    /// リソース読み込み
    /// </summary>
    protected bool ResourceLoad()
    {
        // リソースが読み込めているか確認
        int count = 0;
        // Counts bundles whose result is OK; one still loading or failed keeps the method
        // returning false.
        foreach (GameObject go in m_ResourceGameObjs)
        {
            if (ResourceMan.Resource(go).Result == ResourceObj.ResultType.OK)
            {
                count++;
            }
        }

        // リソースが出揃ったら設定していく
        if (count == Enum.GetNames(typeof(ResourceType)).Length)
        {
            // メニュー系
            {
                ResourceObj resourceMGSMN = MenuResource(ResourceType.MGSMN);

                // Each texture is looked up by name in the MGSMN bundle; the same ref string is
                // reused for every name.
                string resource = "2D_01A_file_pv_menu";
                Texture texMenu2 = resourceMGSMN.GetTexture(ref resource);
                m_SpriteManMenu.material.SetTexture("_MainTex", texMenu2);

                resource = "2D_01A_window_0";
                Texture texCmn = resourceMGSMN.GetTexture(ref resource);
                m_SpriteManCmn.material.SetTexture("_MainTex", texCmn);

                resource = "2D_01A_geme_tutorial";
                Texture texTutorial = resourceMGSMN.GetTexture(ref resource);
                m_SpriteManTutorial.material.SetTexture("_MainTex", texTutorial);

                // Sprite roots are started only after their managers' textures are set.
                m_RootSpriteCmn.SetStart();
                m_RootSpriteMenu.SetStart();
                m_RootSpriteMenu2.SetStart();
                m_RootSpriteTutorial.SetStart();

                resource = "2D_01A_file_bg_0";
                Texture texBG = resourceMGSMN.GetTexture(ref resource);
                m_SpriteManBG.material.SetTexture("_MainTex", texBG);
                m_RootSpriteBG.SetStart();

                // チュートリアル表示OFF
                ShowTutorial(false);

                // Finds the scene object named wp_now and shows the current WP; for example, 5000
                // is shown as "WP 5000".
                GameObject wpnow = GameObject.Find("wp_now");
                SpriteText spriteText = wpnow.GetComponent<SpriteText>();
                spriteText.Text = string.Format("WP {0}", CoreData.Instance.WP);
            }
            // SelfUpdate leaves Initalize on the first true, so this setup runs once.
            return true;
        }

        return false;
    }

    //////////////////////////////
    // 更新部
    //////////////////////////////

    /// <summary>
    /// 自動更新制御
    /// </summary>
    public override void SelfUpdate()
    {
        base.SelfUpdate();

        // シーンモード処理
        switch (m_Mode)
        {
            // リソース読み込み
            case TrainingTopSceneMode.Initalize:
                // Polled every frame until all bundles are ready.
                if (ResourceLoad())
                {
                    // ＵＩスクロールリストの生成
                    UIScrollListMake();
                    // The list is built paused, so items stay inert during the fade-in;
                    // CallCompleteFadeIn unpauses it.
                    UIScrollListPause(true);

                    // モードをメインへの移行中にする
                    m_Mode = TrainingTopSceneMode.ShiftingMain;
                    Fade.Instance.FadeIn(Fade.DefaultTime());
                }
                break;
            // メインモード
            case TrainingTopSceneMode.Main:
                // When IsApplicationExit reports true, the current mode is saved, a yes/no exit
                // dialog opens and input is frozen until CallDialogDelegate gets the answer.
                if (IsApplicationExit() == true)
                {
                    m_PreMode	= m_Mode;
                    DlgMan.Open(DialogType.YesNo, MSGApplicationExit);
                    // 処理中はタッチしない
                    IsActiveTouch = false;
					UIScrollListPause(true);
                    m_Mode		= TrainingTopSceneMode.ApplicationExitDialog;
                }
                break;
            // チュートリアルモード
            case TrainingTopSceneMode.Tutorial:
                // Same exit handling as Main, so answering No returns to Tutorial with the image
                // still shown.
                if (IsApplicationExit() == true)
                {
                    m_PreMode	= m_Mode;
                    DlgMan.Open(DialogType.YesNo, MSGApplicationExit);
                    // 処理中はタッチしない
                    IsActiveTouch = false;
					UIScrollListPause(true);
                        m_Mode	  = TrainingTopSceneMode.ApplicationExitDialog;
                }
                break;
            // 移行時のＳＥ処理
            case TrainingTopSceneMode.NextSceneSECheck:
                // Waits for the sound effect started by SE_Play(1) in CallSituationButton, so the
                // scene change comes after it stops.
                if (mGameData.SE_IsStop(1))
                {
                    // Falls into NextScene in the same frame once the effect has stopped.
                    goto case TrainingTopSceneMode.NextScene ;
                }
				break;
            case TrainingTopSceneMode.NextScene:
                // The mode is set before the scene change so this case runs only once.
                m_Mode = TrainingTopSceneMode.NextSceneWait;
                ReleaseBGMResource();      // シーンを抜けるので解放
                // Hands the target from NextScene() and this scene to GameData.SceneChange.
                GameData.SceneChange(NextScene(), this);
                break;
        }

    }

	/// <summary>
	/// タップ説明の表示切り替え
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	private void ShowTutorial(bool isShow)
    {
        m_TutorialImg.DrawCtrl(isShow);
        // Touch follows visibility, so the hidden image cannot be tapped.
        m_TutorialImg.IsTouch = isShow;
    }

    /// <summary>
    /// フェードアウト完了時に呼ばれます
    /// </summary>
    public override void CallCompleteFadeOut()
    {
        // Only the three transitional modes advance. Training and PV transitions go through the
        // sound-effect check, while back and exit go straight to NextScene.
        switch( m_Mode ){
            case TrainingTopSceneMode.ShiftingNextScene:
                m_Mode = TrainingTopSceneMode.NextScene;
                break;
            case TrainingTopSceneMode.ShiftingNextTraining:
                m_Mode = TrainingTopSceneMode.NextSceneSECheck;
                break;
            case TrainingTopSceneMode.ShiftingNextPV:
                m_Mode = TrainingTopSceneMode.NextSceneSECheck;
                break;
        }
    }
	/// <summary>
	/// フェードイン完了時に呼ばれます
	/// </summary>
	public override void CallCompleteFadeIn()
    {
        // Only ShiftingMain reacts, turning on touch and the list and starting BGM once the screen
        // is visible.
        switch( m_Mode ){
            case TrainingTopSceneMode.ShiftingMain:
                m_Mode = TrainingTopSceneMode.Main;
                IsActiveTouch = true;
				UIScrollListPause(false);
                // The BGM chosen in Initialize starts only here, after the first real fade-in.
                PlayBGM();
                break;
        }
    }
	/// <summary>
	/// ダイアログのデリゲート
	/// </summary>
	/// <param name="_type"></param>
	public override void CallDialogDelegate(DialogEndType _type)
	{
		// Only the exit dialog is handled; results other than Yes and No leave the mode at
		// ApplicationExitDialog.
		switch(m_Mode)
		{
			// アプリケーション終了のダイアログ
			case TrainingTopSceneMode.ApplicationExitDialog:
			{
				switch(_type)
				{
					case DialogEndType.Yes:
                        // アプリケーション終了へ移行
                        SceneChangePreparation(SceneType.ExitAndroid);
	                    Fade.Instance.FadeOutNoLogo(Fade.DefaultTime());
	                    m_Mode = TrainingTopSceneMode.ShiftingNextScene;
						break;
					case DialogEndType.No:
						// Restores the mode saved before the dialog opened and turns input back
						// on.
						m_Mode	= m_PreMode;
						IsActiveTouch = true;
						UIScrollListPause(false);
						break;
				}
				break;
			}
		}
	}
    /// <summary>
    /// ボタンが押された時に呼ばれます
    /// </summary>
    /// <param name="buttonName">Button name.</param>
    public override bool CallButton(string buttonName)
    {
        // Button names act only in Main and Tutorial; the method returns false in every case.
        switch (m_Mode )
        {
            case TrainingTopSceneMode.Main:
                if (buttonName == "btn_back")
                {
                    // キャラクタ選択へ移行
                    SceneChangePreparation(Fade.DefaultTime(), SceneType.CharaSelect);
                    IsActiveTouch = false;
					UIScrollListPause(true);
                    m_Mode = TrainingTopSceneMode.ShiftingNextScene;
                }
                else if (buttonName == "btn_tutorial")
                {
                    // チュートリアル表示
                    m_Mode = TrainingTopSceneMode.Tutorial;
                    ShowTutorial(true);
                }
                break;
            case TrainingTopSceneMode.Tutorial:
                if (buttonName == "tutorial_img")
                {
                    // チュートリアル非表示
                    ShowTutorial(false);
                    m_Mode = TrainingTopSceneMode.Main;
                }
                break;
        }
		return false;
    }

	/// <summary>
	/// スクロールリストに項目を追加するたびに呼ばれて処理させる
	/// </summary>
	/// <param name="ptr">Ptr.</param>
	public void ItemInputDelegate( ref POINTER_INFO ptr )
    {
        // Only TAP events act; other pointer events on list buttons are ignored.
        if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP )
		{
			// アイテムを押したかチェック
			GameObject go = ptr.targetObj.transform.gameObject;

			// The TTItemInfo set in UIScrollListMake supplies the prefab type and item ID; PV03,
			// for example, gives (PV, 3).
			CallSituationButton( (ScrollItemPrefabType)go.GetComponent<TTItemInfo>().ItemType, go.GetComponent<TTItemInfo>().ItemID );
        }
    }

	// 処理名からボタンの処理へ
	private bool CallSituationButton(ScrollItemPrefabType _type, int _no )
    {
        // Acts only in Main. After a choice the mode is already a Shifting mode, so a second tap
        // does nothing.
        if (m_Mode == TrainingTopSceneMode.Main)
        {
			switch(_type)
			{
			case ScrollItemPrefabType.Training:
                GameData.Instance.SE_Play(1);
                IsActiveTouch = false;
                UIScrollListPause(true);
                // The next scene's parameters are set as static fields on Training00Scene; _no is
                // 1 to 3.
                SceneChangePreparation(Fade.DefaultTime(), SceneType.Training00);
                Training00Scene.MGType = MiniGameType.Training;
                Training00Scene.TrainingNo = _no;
                m_Mode = TrainingTopSceneMode.ShiftingNextTraining;
				break;
			case ScrollItemPrefabType.PV:
                GameData.Instance.SE_Play(1);
                IsActiveTouch = false;
                UIScrollListPause(true);
                // For a PV, _no is the PV number 1 to 5 and is used as both TrainingNo and PVNum.
                SceneChangePreparation(Fade.DefaultTime(), SceneType.Training01);
                Training01Scene.TrainingNo = _no;
                Training01Scene.PVNum = _no;
                Training01Scene.StageNum = GetStageNum(_no);
                m_Mode = TrainingTopSceneMode.ShiftingNextPV;
				break;
			}
        }
        return false;
    }
	/// <summary>
	/// ＰＶ番号→ステージ番号を取得
	/// </summary>
	/// <param name="_pvNo">ＰＶ番号</param>
	private int GetStageNum(int _pvNo)
	{
		// まずＰＶ番号からステージ番号を取得
		int stageNum = PVNum2StageNum[_pvNo - 1];

		// その背景を購入しているか・もってるか確認
		if (GetBGListNo(stageNum) < 0)
		{
			//もってないので差し替える。
			stageNum = 1;
		}

		// For example, PV 3 maps to stage 3, but if background 3 is not among the owned
		// backgrounds, stage 1 is returned instead.
		return stageNum;
	}

    /// <summary>
    /// Returns the background's index in the owned list, or -1 when it is not owned, because
    /// FindPurchaseData writes listno only on a match.
    /// </summary>
    public int GetBGListNo(int _id)
    {
        int listno = -1;

        System.Collections.ArrayList arr = HaveBackground3D();
		FindPurchaseData(arr, _id, ref listno);
        
		arr = null;

        return listno;
    }
	/// <summary>
	/// 購入している背景を取得
	/// </summary>
	/// <returns>The background3d.</returns>
    public System.Collections.ArrayList HaveBackground3D()
    {
        System.Collections.ArrayList arr = new System.Collections.ArrayList();

        StoreManager.ProductType type = StoreManager.ProductType.BG3D;

        // AcBG3D must be on this GameObject; its ProductList supplies the candidate backgrounds.
        AcBG3D acsInvite = GetComponent<AcBG3D>();

        System.Collections.ArrayList list = acsInvite.ProductList();

        for (int i = 0; i < list.Count; i++)
        {
            AcPurchaseData.InPurchaseData d = (AcPurchaseData.InPurchaseData)list[i];

            // d is passed by ref, so any change IsHaveItem makes to it is part of what gets added.
            if (GameData.IsHaveItem(type, d.ID, ref d))
            {
                arr.Add(d);
            }
        }

        return arr;
    }

    /// <summary>
    /// 購入IDから配列データを取得
    /// </summary>
    public AcPurchaseData.InPurchaseData FindPurchaseData(System.Collections.ArrayList arr, int _id, ref int no)
    {
        // A default value is returned when no ID matches, and no is then left unchanged, which is
        // how GetBGListNo detects a miss.
        AcPurchaseData.InPurchaseData returnval = new AcPurchaseData.InPurchaseData();
        for (int i = 0; i < arr.Count; i++)
        {
            if (((AcPurchaseData.InPurchaseData)arr[i]).ID == _id)
            {
                returnval = ((AcPurchaseData.InPurchaseData)arr[i]);
                no = i;
                // With duplicate IDs, the first match wins.
                break;
            }
        }
        return returnval;
    }

	/// <summary>
	/// スクロールリストの作成
	/// </summary>
	private void UIScrollListMake()
    {
		// 残りWP取得
		int remainingWP = CoreData.Instance.WP;

		// プレイキャラ取得
		WA2Data.CharacterType playChara = mGameData.PlayCharacter;

		// One list entry per ScrollItemType in enum order; the index i also selects the prefab
		// type.
		foreach (ScrollItemType itemType in Enum.GetValues(typeof(ScrollItemType)))
		{
			// アイテム種別からプレハブ種別を取得
			int i = (int)itemType;
			ScrollItemPrefabType prefabType = ScrollItemType2PrefabType[i];
			// itemNum is 1-based: training items get 1 to 3, and PV items are reduced to 1 to 5
			// below.
			int itemNum = i + 1;

			string text = string.Empty;
			string infoText = string.Empty;
			bool buttonIsEnabled = false;

			if (prefabType == ScrollItemPrefabType.PV)
			{
				// Itemid 1,2,3,4,5 への差し替え
				itemNum -= 3;

				// PV解放のチェック
                if (playChara == WA2Data.CharacterType.Kazusa)
                {
                    // Kazusa checks IsPVKazusa, and any other play character checks IsPVSetuna.
                    if (StoreManager.Instance.IsPVKazusa(itemNum))
                    {
                        buttonIsEnabled = true;
                    }
                }
                else
                {
                    if (StoreManager.Instance.IsPVSetuna(itemNum))
                    {
                        buttonIsEnabled = true;
                    }
                }

				if (!buttonIsEnabled)
				{
					infoText = MSGNoPurchesed;
				}

				// 表示名称は 3,4,5,6,7
				text = string.Format("{0}", 3 + itemNum - 1);
			}
			else
			{
				// トレーニング解放のチェック
				int needWP = m_TrainingOpenWP[itemNum - 1];
				// With WP 7000, for example, training items 1 (needs 0) and 2 (needs 5000) unlock,
				// and item 3 shows "WP 10000".
				if (needWP <= remainingWP)
				{
					buttonIsEnabled = true;
				}
				else
				{
					infoText = string.Format("WP {0}", needWP);	// info 残りWP足らず
				}

				// 表示名称は 0,1,2
				text = string.Format("{0}", itemNum - 1);
			}

			// Instantiates the prefab for the item's type; the container's first child is the
			// button carrying TTItemInfo and UIListButton.
			Transform item = Instantiate(m_ScrollItemPrefabs[(int)prefabType]) as Transform;
			UIListItemContainer container = item.gameObject.GetComponent<UIListItemContainer>();
			GameObject buttonObj = container.transform.GetChild(0).gameObject;

			// TrainingTop用のボタンに渡したい情報を設定
			buttonObj.GetComponent<TTItemInfo>().ItemType = (int)prefabType;
			buttonObj.GetComponent<TTItemInfo>().ItemID = itemNum;

			UIListButton listButton = buttonObj.GetComponent<UIListButton>();

			// 表示名
			listButton.Text = text;

			// インフォを探して表示を制御
			for (int k = 0, length = listButton.gameObject.transform.GetChildCount(); k < length; k++)
			{
				// Uses the first direct child named info_text; if there is none, no info text is
				// set.
				Transform info = listButton.gameObject.transform.GetChild(k);

				if (info.name == "info_text")
				{
					info.GetComponent<SpriteText>().Text = infoText;
					break;
				}
			}

			listButton.AddInputDelegate( new EZInputDelegate(ItemInputDelegate) );
			// Locked items stay in the list but with their control disabled.
			listButton.controlIsEnabled = buttonIsEnabled;
            
            m_UIScrollList.AddItem(item.gameObject);

            // The scroll position is reset after every added item; both constants are zero.
            if (m_BuildType == SceneBuildType.iPhone5)
            {
                m_UIScrollList.ScrollPosition = fScroll1stPosiPhone5;
            }
            else
            {
                m_UIScrollList.ScrollPosition = fScroll1stPos;
            }
            
			// The slider is shown if assigned; this runs once per item with the same result each
			// time.
			if(m_SliderEZGUI != null)
			{
				m_SliderEZGUI.enabled = true;
				m_SliderEZGUI.GetComponent<MeshRenderer>().enabled = true;
			}
        }
    }

    /// <summary>
	/// スクロールリストを破棄する
	/// </summary>
	private void UIScrollListDestroy()
	{
		// Only the slider is hidden here; list items are not removed.
		if(m_SliderEZGUI != null)
		{
			m_SliderEZGUI.enabled = false;
			m_SliderEZGUI.GetComponent<MeshRenderer>().enabled = false;
		}
	}

    /// <summary>
    /// スクロールリストのポーズ
    /// </summary>
    /// <param name="_pause"></param>
    private void UIScrollListPause(bool _pause)
	{
        // Disables the list and each item's BoxCollider, so paused items cannot be tapped.
        m_UIScrollList.controlIsEnabled = !_pause;

        for (int i = 0; i < m_UIScrollList.Count; i++)
        {
            IUIListObject item = m_UIScrollList.GetItem(i);

            // Expects each item's first child to carry the collider, as in the layout
            // UIScrollListMake builds.
            Transform t = item.transform.GetChild(0);
            {
                GameObject go = t.gameObject;
                BoxCollider boxCol = go.gameObject.GetComponent<BoxCollider>();

                // Items without a BoxCollider are skipped.
                if (boxCol != null)
                {
                    boxCol.enabled = !_pause;
                }
            }
        }
	}
}

/// <summary>
/// Training top scroll item info.
/// </summary>
public class TTItemInfo : MonoBehaviour
{
	/// <summary>
	/// Cast of ScrollItemPrefabType, set in UIScrollListMake.
	/// </summary>
	public int ItemType { get; set; }

	/// <summary>
	/// 1-based item number: 1 to 3 for training items, 1 to 5 for PV items.
	/// </summary>
	public int ItemID { get; set; }
}

/// <summary>
/// Forwards events to the scene by comparing each event type's Ident.
/// </summary>
public class TrainingTopEventListener : IEventListener
{
    /// <summary>
    /// シーンのポインター
    /// </summary>
    private BaseScene mScene;
    /// <summary>
    /// シーンのセット
    /// </summary>
    public void SetScene(BaseScene scene)
    {
        mScene = scene;
    }

    public override bool HandleEvent(BaseEventData _event)
    {
        // Button events return the scene's CallButton result, which MiniGameSelectScene always
        // makes false.
        if (_event.GetEventType().Ident == EventCommonButton.eventType.Ident)
        {
            EventCommonButton buttonEvent = (EventCommonButton)_event;
            return mScene.CallButton(buttonEvent.buttonName);
        }
        else if (_event.GetEventType().Ident == EventFadeOutEnd.eventType.Ident)
        {
            mScene.CallCompleteFadeOut();
            // Fade events are always reported as handled.
            return true;
        }
        else if (_event.GetEventType().Ident == EventFadeInEnd.eventType.Ident)
        {
            mScene.CallCompleteFadeIn();
            return true;
        }
        else if (_event.GetEventType().Ident == EventMultiTouchCtrl.eventType.Ident)
        {
            EventMultiTouchCtrl touch = (EventMultiTouchCtrl)_event;
            // Touch events are forwarded but reported as unhandled, since control falls through to
            // false.
            mScene.TouchControl(touch);
        }
        return false;
    }
    public override string GetName()
    {
        return this.name;
    }

}

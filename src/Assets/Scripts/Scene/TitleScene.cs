/*
 * Drives the title screen through the TitleSceneMode state machine. Initialize registers event
 * listening, sets up title music and requests the title asset bundle. SelfUpdate polls the bundle
 * in Initalize mode until it loads, then textures the three sprite roots, shows the WP value, rank
 * strip and New markers, and fades in. Fade-in completion enables touch in Title mode. A button
 * whose name parses as a SceneType starts a fade-out, and CallCompleteFadeOut frees resources and
 * changes scene. A system exit request instead goes through a yes/no dialog before the Android
 * exit transition.
 */
using UnityEngine;

public class TitleScene : BaseScene {

    /// <summary>
    /// Modes move Initalize → ShiftingTitle → Title, then either to ShiftingNextScene or to
    /// ApplicationExitDialog → AndroidExit → ShiftingNextScene (or back to Title on No).
    /// </summary>
    public enum TitleSceneMode {
        Initalize,
        ShiftingTitle,
        Title,
        
        ShiftingNextScene,

        ShiftingOption_to_Title,
        ApplicationExitDialog,
        AndroidExit
    };

    //-------------
    // Variables
    //-------------

    /// <summary>
    /// シーン状態管理
    /// </summary>
    protected TitleSceneMode m_Mode;

    /// <summary>
    /// イベントリスナー
    /// </summary>
    protected CommonEventListener m_EventListener;

    /// <summary>
    /// 各スプライト
    /// </summary>
    public TouchSprite m_RootSprite;
    public TouchSprite m_ChRootSprite;
    public TouchSprite m_BGRootSprite;

    /// <summary>
    /// Wpの値
    /// </summary>
    public SpriteText m_TextWPValue;

    /// <summary>
    /// Bundle handle from ReadAssetBundle; ResourceLoad passes it by ref to ResourceMan.Resource
    /// each frame, and ResourceFree destroys and nulls it.
    /// </summary>
    GameObject m_ResourceObj;

    /// <summary>
    /// Set by ResourceFree so SelfUpdate does nothing once the scene is being torn down.
    /// </summary>
    bool m_DestroySignal;

    // ------------
    // Functions
    // ------------

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize() {
        base.Initialize();
        // Touch stays off until CallCompleteFadeIn sees ShiftingTitle and switches to Title.
        IsActiveTouch = false;

        //データの取得
        mGameData = GameData.Instance;

        //イベントリスナーの登録
        m_EventListener = gameObject.AddComponent<CommonEventListener>();
        m_EventListener.SetScene(this);
        EventManager instanceOfEventManager = EventManager.Instance;
        instanceOfEventManager.AddListener(m_EventListener, EventFadeInEnd.eventType);
        instanceOfEventManager.AddListener(m_EventListener, EventFadeOutEnd.eventType);
        instanceOfEventManager.AddListener(m_EventListener, EventCommonButton.eventType);
        instanceOfEventManager.AddListener(m_EventListener, EventMultiTouchCtrl.eventType);

        //BGMリソースの登録
        SetBGMResource(BGMRes_Type.BGM_Title);

        //リソース
        string path = string.Format(@"TITMN{0}", ResourceMan.VersionName(m_BuildType));
        // The bundle may not be ready yet; SelfUpdate keeps calling ResourceLoad until its Result
        // is OK.
        m_ResourceObj = ResourceMan.Instance.ReadAssetBundle(ref path);

        //BGM再生
        SetBGM(BGM_Type.Title,true);
        // Music already playing is not restarted.
        if (!IsPlayBGM()) {
            PlayBGM();
        }

        //画面フェード処理
        Fade.Instance.FadeIn(0);
    }

    //リソース読み込み
    protected bool ResourceLoad() {
        // Only one bundle is checked, so the counter reaches 1 exactly when that bundle reports
        // OK; otherwise false is returned and Initalize mode retries next frame.
        int loadCounter = 0;

        if (ResourceMan.Resource(ref m_ResourceObj).Result == ResourceObj.ResultType.OK) {
            loadCounter++;
        }

        if (loadCounter == 1) {

            // Each texture goes into the material of the root's parentManager before SetStart is
            // called on that root.
            ResourceObj resource = ResourceMan.Resource(ref m_ResourceObj);
            string pathBG = string.Format("2D{0}title_bg_0",ResourceMan.VersionNameUB());
            Texture texBG = resource.GetTexture(ref pathBG);
            m_BGRootSprite.parentManager.material.SetTexture("_MainTex", texBG);
            m_BGRootSprite.SetStart();

            string pathCh = string.Format("2D{0}title_bg_1", ResourceMan.VersionNameUB());
            Texture texCh = resource.GetTexture(ref pathCh);
            m_ChRootSprite.parentManager.material.SetTexture("_MainTex" , texCh);
            m_ChRootSprite.SetStart();

            string pathSprite = string.Format("2D{0}title_menu", ResourceMan.VersionNameUB());
            Texture texRoot = resource.GetTexture(ref pathSprite);
            m_RootSprite.parentManager.material.SetTexture("_MainTex", texRoot);
            m_RootSprite.SetStart();

            ChangeShowIllustNew();
            ChangeShowWPNew();

            return true;
        }
        
        return false;
    }

    //リソースの開放
    void ResourceFree() {
        // Set first so SelfUpdate returns immediately from the next frame on.
        m_DestroySignal = true;

        m_BGRootSprite.parentManager.material.mainTexture = null;
        m_RootSprite.parentManager.material.mainTexture = null;

        if (m_ResourceObj != null) {
            ResourceMan.Instance.DestroyAssetBundle(ref m_ResourceObj);
            m_ResourceObj = null;
        }
    }

    /// <summary>
    /// シーン内における、毎フレーム後に呼ばれる更新処理
    /// </summary>
    public override void SelfUpdate() {

        if (m_DestroySignal) {
            return;
        }

        base.SelfUpdate();
        switch (m_Mode) {
            case TitleSceneMode.Initalize:
                // Mode changes only after loading succeeds, and it is set before FadeIn so the
                // fade-in completion sees ShiftingTitle.
                if (ResourceLoad()) {
                    m_TextWPValue.Text = CoreData.Instance.WP.ToString();
                    ChangeTitleFromWP();
                    m_Mode = TitleSceneMode.ShiftingTitle;
                     Fade.Instance.FadeIn(Fade.DefaultTime());
                }
                break;

            case TitleSceneMode.Title:
                //システムメニュー
                if (IsApplicationExit()) {
                    DlgMan.Open(DialogType.YesNo, MSGApplicationExit);
                    IsActiveTouch = false;
                    m_Mode = TitleSceneMode.ApplicationExitDialog;
                }
                break;

            case TitleSceneMode.AndroidExit:

                // Reached one frame after a Yes answer; the actual scene change happens in
                // CallCompleteFadeOut once the fade-out ends.
                SceneChangePreparation(SceneType.ExitAndroid);
                Fade.Instance.FadeOutNoLogo(Fade.DefaultTime());
                m_Mode = TitleSceneMode.ShiftingNextScene;
                break;
        }
    }

    /// <summary>
    /// シーン切り替え後のフェードアウト後処理
    /// </summary>
    public override void CallCompleteFadeOut() {
        switch (m_Mode) {
            case TitleSceneMode.ShiftingNextScene:
                // Music is kept for CharaSelect, matching the skipped FadeOutBGM in CallButton.
                if (NextScene() != SceneType.CharaSelect) {
                    ReleaseBGMResource();
                }
                // Resources are released before GameData.SceneChange hands over to the next scene.
                ResourceFree();
                GameData.SceneChange(NextScene() , this);
                break;
        }
    }

    /// <summary>
    /// シーン遷移後のフェードイン完了処理
    /// </summary>
    public override void CallCompleteFadeIn() {
        if (m_Mode == TitleSceneMode.ShiftingTitle) {
            m_Mode = TitleSceneMode.Title;
            IsActiveTouch = true;
        }
    }

    /// <summary>
    /// ボタン通知
    /// </summary>
    public override bool CallButton(string buttonName) {
        bool result = false;

        // Buttons outside Title mode return false, so a second press during a transition does
        // nothing.
        if (m_Mode == TitleSceneMode.Title) {
            try {

                // The button name must equal a SceneType member name; an unknown name makes
                // Enum.Parse throw ArgumentException, which is caught below, leaving result false
                // and the mode unchanged.
                SceneType nextSceneType = (SceneType)System.Enum.Parse( System.Type.GetType( "SceneType" ), buttonName );

                if (nextSceneType != SceneType.CharaSelect) {
                    FadeOutBGM();
                }

                SceneChangePreparation(Fade.DefaultTime(), nextSceneType);
                IsActiveTouch = false;

                m_Mode = TitleSceneMode.ShiftingNextScene;

                result = true;
            }
            catch (System.ArgumentException) {

            }
        }

        return result;
    }

    /// <summary>
    /// ダイアログ通知
    /// </summary>
    public override void CallDialogDelegate(DialogEndType _type) {
        switch (m_Mode) {
            case TitleSceneMode.ApplicationExitDialog:
                // Any other end type leaves the scene in ApplicationExitDialog.
                if (_type == DialogEndType.Yes) {
                    m_Mode = TitleSceneMode.AndroidExit;
                }
                else if (_type == DialogEndType.No) {
                    m_Mode = TitleSceneMode.Title;
                    IsActiveTouch = true;
                }
                break;
        }
    }

    /// <summary>
    /// WPランクに応じた称号表示の変更
    /// </summary>
    void ChangeTitleFromWP() {
        // Rows are x, y, width, height of a 512×48 strip, one per rank, with y stepping by 48;
        // rank 3 uses row 2, i.e. y 448. WPRank must return 1 to 10 for the row index rank − 1 to
        // exist.
        int[,] changeRect = new int[,]{
            {288 , 352 , 512 , 48},
            {288 , 400 , 512 , 48},
            {288 , 448 , 512 , 48},
            {288 , 496 , 512 , 48},
            {288 , 544 , 512 , 48},
            {288 , 592 , 512 , 48},
            {288 , 640 , 512 , 48},
            {288 , 688 , 512 , 48},
            {288 , 736 , 512 , 48},
            {288 , 784 , 512 , 48},
        };

        int rank = RankScene.WPRank(CoreData.Instance.WP);
        TouchSprite sprite = m_RootSprite.GetSprite("title_0");
        sprite.ChangeUV(changeRect[rank - 1, 0], changeRect[rank - 1, 1], changeRect[rank - 1, 2], changeRect[rank - 1, 3]);
    }

    /// <summary>
    /// イラスト図鑑New
    /// </summary>
    void ChangeShowIllustNew() {
        // New shows while fewer illustrations have been looked at than are viewable, e.g. 5 looked
        // < 8 viewable shows it; equal counts hide it.
        int increaseCount = CoreData.Instance.GetSaveData.GetPayload.GetLookedIllustNum();
        int illustViable = GameData.Instance.ViewableIllust;

        if (increaseCount < illustViable) {
            m_RootSprite.GetSprite("f_new").DrawCtrl(true);
        }
        else {
            m_RootSprite.GetSprite("f_new").DrawCtrl(false);
        }
    }

    /// <summary>
    /// WPランク更新時のNew
    /// </summary>
    void ChangeShowWPNew() {
        // Shown only when WP has risen since BeforeWP and that rise crossed into a different rank;
        // a rise within the same rank hides it.
        if (CoreData.Instance.GetSaveData.GetPayload.BeforeWP < CoreData.Instance.WP
            && RankScene.WPRank(CoreData.Instance.GetSaveData.GetPayload.BeforeWP) != RankScene.WPRank(CoreData.Instance.WP)) {
            m_RootSprite.GetSprite("f_newRank").DrawCtrl(true);
        }
        else {
            m_RootSprite.GetSprite("f_newRank").DrawCtrl(false);
        }
    }
}

/*
 * Debug scene for loading a character model with a chosen costume, hair and accessories, and
 * trying its motions, facial expressions, neutral-pose blends and a dance sequence through Unity's
 * immediate-mode GUI. Initialize registers the event listener, stores the camera's starting pose
 * and starts a fade-in. CallCompleteFadeIn then moves the mode from ShiftingMain to Main. OnGUI
 * draws one page chosen by m_toolbarInt, and the ResLoad button only raises m_ReqResLoad;
 * SelfUpdate does the actual rebuild in Main mode and waits in ResLoadWait until the new actor
 * reports ready. Part selections are kept as numeric strings and parsed each time they are used,
 * drags turn and lift the actor, pinches move the camera along z, and the Exit tab leaves through
 * a fade-out that ends in CallCompleteFadeOut.
 */
using UnityEngine;

public class DbgModelCheck : BaseScene {

    /// <summary>
    /// Scene states. ShiftingMain waits for the fade-in, Main accepts rebuild requests, ResLoadWait
    /// polls the new actor, and ShiftingPreviousScene waits for the fade-out before the scene
    /// changes.
    /// </summary>
    private enum SceneMode : int
    {
        Initalize = 0,
        ShiftingMain = 1,
        Main = 2,
        ResLoadWait = 3,
        ShiftingPreviousScene = 4,
        Test = 5,
        Max
    }

    /// <summary>
    /// Motion index kept as digit text. MotionEdit_Motion writes it as three digits (for example
    /// "012"), and the Play, Stop and motion-label code parse it back with int.Parse.
    /// </summary>
    private string m_ClipName = "000";
    /// <summary>
    /// Part selections are numeric strings because SelfUpdate and MotionEdit pass them to
    /// int.Parse, so any non-numeric value throws there. "06" and "006" both parse to 6.
    /// CharaSelect overwrites whatever the Inspector set.
    /// </summary>
    public string m_BodyName = "06";
    public string m_HairName = "01";
    /// <summary>
    /// A value of 0 means no accessory: SelfUpdate only adds head or face IDs to the accessory
    /// array when they parse to a non-zero value.
    /// </summary>
    public string m_AccessoriesHeadName = "00";
    public string m_AccessoriesFaceName = "00";

    private DbgModelCheck.SceneMode m_Mode;

    /// <summary>
    /// The listener is created and wired in Initialize, and it forwards fade, button and
    /// multi-touch events back to this scene.
    /// </summary>
    protected DbgModelCheckEventListener m_EventListener;			// このシーンが受け取るイベント（のハンドラ）を登録する
    public TouchSprite m_RootSprite;

    /// <summary>
    /// Pitch in degrees that MotionEdit applies to the camera's parent, limited by its slider to
    /// -89..89.
    /// </summary>
    private float m_CamRotX = 0f;

    /// <summary>
    /// Set by the ResLoad button. It stays true through the destroy-then-build sequence in
    /// SelfUpdate and is cleared only once the new actor is ready.
    /// </summary>
    private bool m_ReqResLoad = false;
    private GameObject m_ResourceObj = null;
    /// <summary>
    /// Root object of the loaded actor. It carries both the Actor and WA2Actress components that
    /// the pages fetch with GetComponent.
    /// </summary>
    private GameObject m_Actor = null;
    /// <summary>
    /// Must be assigned and must have a parent transform: Initialize reads its pose, and
    /// _camParentCtrl rotates transform.parent.
    /// </summary>
    public GameObject m_MainCamera;
    /// <summary>
    /// Camera pose captured in Initialize, restored by the Reset button on the Model page.
    /// </summary>
    private Vector3 m_MainCameraPosDef;
    private Quaternion m_MainCameraRotDef;
    public WA2Data.CharacterType m_CharaType = WA2Data.CharacterType.Setuna;

    /// <summary>
    /// Page index returned by the toolbar: 0 menu, 1 model, 2 facial, 3 neutral blend, 4 dance, 5
    /// exit, matching the switch in OnGUI.
    /// </summary>
    private int m_toolbarInt;

    /// <summary>
    /// Text-field contents for the dance blend lengths, read with float.Parse only when the
    /// matching button is pressed.
    /// </summary>
    private string m_Dance2ndLength;
    private string m_DanceFinLength;
    /// <summary>
    /// Set by the Fin button; cleared, with Talk turned on, the first time OnGUI sees DanceFinish
    /// no longer playing.
    /// </summary>
    private bool m_DanceFinCheck;
    /// <summary>
    /// While true, MotionDance pushes m_DanceSpeed into the DanceRhythm motion on every OnGUI call,
    /// so the slider takes effect live.
    /// </summary>
    private bool m_Dance2nd;

    private float m_DanceSpeed;

    /// <summary>
    /// Slider value from 0 to 1 used as the blend weight in manual mode.
    /// </summary>
    private float m_MotionBlendWeight = 0f;
    /// <summary>
    /// 0 applies no blend, 1 blends NeutralL2 and 2 blends NeutralH2 by m_MotionBlendWeight on
    /// every OnGUI call.
    /// </summary>
    private int m_MotionBlendMode = 0;
    /// <summary>
    /// When true, the N Low and N High buttons start a full-weight blend with
    /// m_MotionBlendAutoSpeed as its length instead of entering manual slider mode.
    /// </summary>
    private bool m_MotionBlendAuto = false;
    private string m_MotionBlendAutoSpeed;

    /// <summary>
    /// 0 shows the main facial page, 1 the expression picker (FacialEditSub), and 2 the
    /// face-direction picker (FacialEditVector).
    /// </summary>
    private int m_FacialEditType = 0;
    private WA2Actress.FacialVectorType m_FacialVectorType;
    private bool m_TalkButton = false;
    private bool m_FacialAutoButton = false;
    /// <summary>
    /// Expression number as text. It starts as "00", and FacialEditSub writes it in three-digit
    /// form.
    /// </summary>
    private string m_FacialNumText;

    /// <summary>
    /// 0 shows the main Model page. 1 to 5 pick the body, head accessory, face accessory, hair or
    /// motion list, as dispatched in MotionEdit.
    /// </summary>
    private int m_MotionEditType = 0;

    private bool m_XRotLock = true;
    private bool m_YRotLock = false;
    /// <summary>
    /// Divisor for horizontal drag distance in ContinueDrag. Rotation is applied only when it is
    /// above zero and m_YRotLock is false.
    /// </summary>
    public float m_YRotOfs = 1.0f;
    public float m_XRotOfs = 1.0f;
    private Vector3 m_ActorRotate;
    /// <summary>
    /// Holds the previous drag position rather than a rotation; ContinueDrag subtracts it to get
    /// the per-call movement.
    /// </summary>
    private Vector3 m_StartRotate;


    // 初期化
    public override void Initialize() {
		base.Initialize();

		// Touch stays off until CallCompleteFadeIn turns it on, so drags and pinches are ignored
		// during the fade.
		IsActiveTouch = false;

		mGameData		= GameData.Instance;

		// The listener lives on this GameObject and keeps a reference back to the scene so that it
		// can call the scene's handlers.
		m_EventListener = gameObject.AddComponent < DbgModelCheckEventListener>();
		m_EventListener.SetScene(this);

		EventManager eventMan = EventManager.Instance;
		// Listens for fade-in end, fade-out end, common buttons and multi-touch, which feed the
		// CallComplete*, CallButton and touch overrides.
		eventMan.AddListener( m_EventListener, EventFadeInEnd.eventType );
		eventMan.AddListener( m_EventListener, EventFadeOutEnd.eventType );
		eventMan.AddListener( m_EventListener, EventCommonButton.eventType );
		eventMan.AddListener( m_EventListener, EventMultiTouchCtrl.eventType );

        m_toolbarInt = 0;

        m_FacialNumText = "00";

        m_MotionBlendAutoSpeed = "0.8";

        m_Dance2ndLength = "0.1";
        m_DanceFinLength = "1.0";

        // Captured before any slider or pinch can move the camera, so that Reset can return to the
        // scene's authored pose.
        m_MainCameraPosDef = m_MainCamera.transform.position;
        m_MainCameraRotDef = m_MainCamera.transform.rotation;

        // Forces Setuna whatever the Inspector held, matching the part defaults already in the
        // fields.
        m_CharaType = WA2Data.CharacterType.Setuna;

        // The mode becomes Main only when the fade-in finishes, so resource loads and the Exit tab
        // wait until then.
        m_Mode = DbgModelCheck.SceneMode.ShiftingMain;
        Fade.Instance.FadeIn(Fade.DefaultTime());


    }

    private void OnDestroy()
    {
        Destroy(m_Actor);
        m_Actor = null;
        if (m_ResourceObj != null)
        {
            ResourceMan.Instance.DestroyAssetBundle(ref m_ResourceObj);
            m_ResourceObj = null;
        }
    }

    public override void SelfUpdate()
    {
        base.SelfUpdate();

        // Only Main and ResLoadWait do work here; the other modes wait for fade callbacks.
        switch (m_Mode)
        {
            case SceneMode.Main:
                {
                    //リソースロードを求められていたら
                    if (m_ReqResLoad == true)
                    {
                        //アクトレスに入っていたら壊す
                        if (m_Actor != null)
                        {
                            // The old actor is destroyed and the method returns. The new actor is
                            // built on the next update, when m_Actor is null and m_ReqResLoad is
                            // still set, so the two models never coexist.
                            Destroy(m_Actor);
                            m_Actor = null;
                            return; //終了
                        }

                        // Builds the accessory ID list. Face IDs are offset by 100 and placed
                        // before the head ID. For example, head "02" with face "01" gives {101,
                        // 2}, head "03" alone gives {3}, and both "00" leave the array null.
                        int headAccessoryID = 0;
                        int[] accessoriesIDs = null;

                        if (int.Parse(m_AccessoriesHeadName) != 0)
                        {
                            accessoriesIDs = new int[1];
                            accessoriesIDs[0] = int.Parse(m_AccessoriesHeadName);
                        }

                        if (int.Parse(m_AccessoriesFaceName) != 0)
                        {
                            if (accessoriesIDs != null)
                            {
                                headAccessoryID = accessoriesIDs[0];
                                accessoriesIDs = null;
                                accessoriesIDs = new int[2];
                                accessoriesIDs[0] = int.Parse(m_AccessoriesFaceName) + 100;
                                accessoriesIDs[1] = headAccessoryID;
                            }
                            else
                            {
                                accessoriesIDs = new int[1];
                                accessoriesIDs[0] = int.Parse(m_AccessoriesFaceName) + 100;
                            }
                        }

                        // Picks the motion byte list for the current character's Debug pack by
                        // indexing with the enum values cast to int.
                        byte[] motionList = WA2Actress.MotionLists[(int)m_CharaType][(int)WA2Data.MotionPackType.Debug];

                        // Creates the actor at the origin under this scene's transform, with hair
                        // and body parsed from the selection strings. The returned object is
                        // polled next in ResLoadWait.
                        m_Actor = WA2Actress.Initalize(new Vector3(0f, 0f, 0f), this.m_CharaType, WA2Data.MotionPackType.Debug, 1, int.Parse(m_HairName), int.Parse(m_BodyName), ref accessoriesIDs, ref motionList, this.gameObject.transform);

                        //待ちモード
                        m_Mode = DbgModelCheck.SceneMode.ResLoadWait;
                    }
                    break;
                }

            case SceneMode.ResLoadWait:
                {
                    // Polled every update until the new actor reports ready. This relies on
                    // m_Actor having been set when the mode switched here.
                    if (m_Actor.GetComponent<WA2Actress>().IsReady == true)
                    {
                        //ロード要求初期化
                        this.m_ReqResLoad = false;
                        //メインモードへ移行
                        m_Mode = DbgModelCheck.SceneMode.Main;
                    }
                    break;
                }

            default:
                break;
        }
    }

    private void OnGUI()
    {

        // Unity may call OnGUI several times per frame, once per GUI event, so every page is
        // redrawn and its per-call actions (speed sync, blend, camera pitch) repeat. Only page 0
        // draws the toolbar, so every other page offers its own Menu button that sets the index
        // back to 0.
        switch (m_toolbarInt)
        {
            case 0:
                MenuPage();
                CharaSelect();
                break;
            case 1:
                MotionEdit(m_CharaType);
                break;
            case 2:
                FacialEdit(m_CharaType);
                break;
            case 3:
                MotionFadeEdit();
                break;
            case 4:
                MotionDance();
                break;
            case 5:
                // Exit starts the fade-out only from Main. The mode change makes later calls skip
                // this branch, and CallCompleteFadeOut performs the scene change.
                if( m_Mode == DbgModelCheck.SceneMode.Main ) {
			        SceneChangePreparation( Fade.DefaultTime(), SceneType.SceneTypeTop );
                    m_Mode = DbgModelCheck.SceneMode.ShiftingPreviousScene;
		        }
                break;
        }

    }

    public WA2Actress MainActor()
    {
        // Returns null when no actor is loaded, so callers must check before using the result.
        if (m_Actor != null) return m_Actor.GetComponent<WA2Actress>();
        return null;
    }

    void MenuPage()
    {
        float ww = (float)Screen.width;
        float hh = (float)Screen.height / 16;
        // Screen.width / 32 is integer division, so a 1000-pixel-wide screen gives a left margin
        // of 31.
        float sidePos = Screen.width / 32;
        float downPos = 0;
        string[] MenuList = new string[] { "M", "Model", "Facial", "Newtral", "Dance", "Exit" };
        // The toolbar returns the clicked index, which takes effect at the next OnGUI call through
        // m_toolbarInt.
        m_toolbarInt = GUI.Toolbar(new Rect(sidePos, downPos, ww, hh), m_toolbarInt, MenuList);
        
    }

    void CharaSelect()
    {
        float ww = (float)Screen.width / 5;
        float hh = (float)Screen.height / 16;
        float sidePos = Screen.width / 32;
        float downPos = hh * 2;

        // Switching character resets every selection to defaults, because the IDs are read through
        // character-specific enums. It does not rebuild the model; that still needs ResLoad on the
        // Model page.
        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Kazusa"))
        {
            m_CharaType = WA2Data.CharacterType.Kazusa;
            m_ClipName = "000";
            m_BodyName = "06";
            m_HairName = "01";
            m_AccessoriesHeadName = "00";
            m_AccessoriesFaceName = "00";
            m_FacialVectorType = WA2Actress.FacialVectorType.Front;
        }

        // The second button is placed one and a half button widths to the right of the first.
        if (GUI.Button(new Rect((sidePos + ww + ww / 2), downPos, ww, hh),
         "Setuna"))
        {
            m_CharaType = WA2Data.CharacterType.Setuna;
            m_ClipName = "000";
            m_BodyName = "06";
            m_HairName = "01";
            m_AccessoriesHeadName = "00";
            m_AccessoriesFaceName = "00";
            m_FacialVectorType = WA2Actress.FacialVectorType.Front;
        }

        downPos += hh + hh / 2;

        GUI.Label(new Rect(sidePos, downPos, ww, hh), m_CharaType.ToString());
    }

    void MotionDance()
    {

        float ww = (float)Screen.width / 5;
        float hh = (float)Screen.height / 16;
        float sidePos = Screen.width / 32;
        float downPos = 0;

        // Menu is handled before the null-actor check, so it always returns to the menu. When an
        // actor exists, it stops the four dance motions and resets talk, expression and rhythm
        // speed to 1.
        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Menu"))
        {
            m_toolbarInt = 0;
            if (m_Actor == null) return;
            m_Actor.GetComponent<Actor>().MotionStop((int)WA2Actress.MotionType.DanceFinishLp);
            m_Actor.GetComponent<Actor>().MotionStop((int)WA2Actress.MotionType.DanceFinish);
            m_Actor.GetComponent<Actor>().MotionStop((int)WA2Actress.MotionType.DanceRhythm);
            m_Actor.GetComponent<Actor>().MotionStop((int)WA2Actress.MotionType.DanceWait);

            m_Actor.GetComponent<WA2Actress>().Talk = false;
            m_Actor.GetComponent<WA2Actress>().Expression = WA2Actress.FacialExpressionType.None;
            m_Actor.GetComponent<Actor>().SetMotionSpeed((int)WA2Actress.MotionType.DanceRhythm, 1.0f);
            m_Dance2nd = false;

            return;
        }

        // Without an actor only the Menu button is drawn, since every control below uses m_Actor.
        if (m_Actor == null) return;

        downPos += hh + hh / 2;

        // 1st stops the later dance stages, starts DanceWait with a smile, and copies the current
        // DanceRhythm speed into the slider value so that the sync below starts from the motion's
        // own speed.
        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "1st"))
        {
            m_Actor.GetComponent<Actor>().MotionStop((int)WA2Actress.MotionType.DanceFinishLp);
            m_Actor.GetComponent<Actor>().MotionStop((int)WA2Actress.MotionType.DanceFinish);
            m_Actor.GetComponent<Actor>().MotionStop((int)WA2Actress.MotionType.DanceRhythm);
            m_Actor.GetComponent<Actor>().MotionPlay((int)WA2Actress.MotionType.DanceWait);

            m_DanceFinCheck = false;
            m_Dance2nd = false;
            m_Actor.GetComponent<WA2Actress>().Expression = WA2Actress.FacialExpressionType.Smile;
            m_Actor.GetComponent<WA2Actress>().Talk = false;
            m_DanceSpeed = m_Actor.GetComponent<Actor>().GetMotionSpeed((int)WA2Actress.MotionType.DanceRhythm);
        }

        downPos += hh + hh / 2;

        // 2ndPlay starts DanceRhythm directly, while 2ndBlend blends into it at full weight using
        // the length typed in the first text field. Both turn on the per-call speed sync.
        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "2ndPlay"))
        {
            m_Dance2nd = true;
            m_Actor.GetComponent<Actor>().MotionPlay((int)WA2Actress.MotionType.DanceRhythm);
        }

        downPos += hh + hh / 2;

        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "2ndBlend"))
        {
            m_Dance2nd = true;
            m_Actor.GetComponent<Actor>().MotionBlend((int)WA2Actress.MotionType.DanceRhythm, 1.0f, float.Parse(m_Dance2ndLength));
        }

        downPos += hh + hh / 2;

        // Fin calls MotionCrossFadeStop on DanceFinish and queues a crossfade to DanceFinishLp,
        // both using the second text field's length. float.Parse throws if that text is not a
        // number.
        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Fin"))
        {
            m_Actor.GetComponent<Actor>().MotionCrossFadeStop((int)WA2Actress.MotionType.DanceFinish, float.Parse(m_DanceFinLength));
            m_Actor.GetComponent<Actor>().CrossFadeQueued((int)WA2Actress.MotionType.DanceFinishLp, float.Parse(m_DanceFinLength));
            m_Dance2nd = false;
            m_DanceFinCheck = true;
        }

        // Runs on every OnGUI call after Fin. When DanceFinish is no longer playing, talking is
        // switched on once and the check is cleared.
        if ((m_DanceFinCheck == true) && (m_Actor.GetComponent<Actor>().IsMotionPlay((int)WA2Actress.MotionType.DanceFinish) == false))
        {
            m_Actor.GetComponent<WA2Actress>().Talk = true;
            m_DanceFinCheck = false;
        }

        if (m_Dance2nd == true)
        {
            m_Actor.GetComponent<Actor>().SetMotionSpeed((int)WA2Actress.MotionType.DanceRhythm, m_DanceSpeed);
        }

        Rect newRect;
        newRect = new Rect();

        downPos += hh + hh / 2;
        newRect.x = sidePos;
        newRect.y = downPos;
        newRect.width = ww;
        newRect.height = hh;
        // The text fields accept at most 4 characters, such as "0.25".
        m_Dance2ndLength = GUI.TextField(newRect, this.m_Dance2ndLength, 4);

        downPos += hh + hh / 2;
        newRect.x = sidePos;
        newRect.y = downPos;
        newRect.width = ww;
        newRect.height = hh;
        m_DanceFinLength = GUI.TextField(newRect, this.m_DanceFinLength, 4);

        downPos += hh + hh / 2;
        // Width and height are swapped (hh wide, 2·ww tall) to give the vertical slider a tall
        // track. Its 0 to 3 range is the speed written to DanceRhythm while m_Dance2nd is set.
        newRect.x = sidePos + (ww / 8);
        newRect.y = downPos;
        newRect.width = hh;
        newRect.height = ww * 2;
        m_DanceSpeed = GUI.VerticalSlider(newRect, m_DanceSpeed, 0.0f, 3.0f);
    }

    void MotionFadeEdit()
    {
        float ww = (float)Screen.width / 5;
        float hh = (float)Screen.height / 16;
        float sidePos = Screen.width / 32;
        float downPos = 0;

        // Menu stops all motions and clears the blend mode, so no blend keeps being applied after
        // leaving the page.
        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Menu"))
        {
            m_toolbarInt = 0;
            if (m_Actor == null) return;
            m_Actor.GetComponent<Actor>().MotionStop();
            m_MotionBlendMode = 0;
            return;
        }

        if (m_Actor == null) return;

        downPos += hh + hh / 2;

        // N Low and N High stop everything, play the first neutral motion, and then either enter
        // manual mode (1 or 2) or start an immediate full blend to the second motion.
        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "N Low"))
        {
            m_Actor.GetComponent<Actor>().MotionStop();
            m_Actor.GetComponent<Actor>().MotionPlay((int)WA2Actress.MotionType.NeutralL1);
            if (m_MotionBlendAuto == false)
            {
                m_MotionBlendMode = 1;
            }
            else
            {
                m_Actor.GetComponent<Actor>().MotionBlend((int)WA2Actress.MotionType.NeutralL2, 1.0f, float.Parse(m_MotionBlendAutoSpeed));
            }
        }

        downPos += hh + hh / 2;

        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "N Hi"))
        {
            m_Actor.GetComponent<Actor>().MotionStop();
            m_Actor.GetComponent<Actor>().MotionPlay((int)WA2Actress.MotionType.NeutralH1);
            if (m_MotionBlendAuto == false)
            {
                m_MotionBlendMode = 2;
            }
            else
            {
                m_Actor.GetComponent<Actor>().MotionBlend((int)WA2Actress.MotionType.NeutralH2, 1.0f, float.Parse(m_MotionBlendAutoSpeed));
            }
        }

        // In manual mode the blend is reapplied on every call with the slider's weight. The slider
        // is drawn afterwards, so this uses the value from the previous GUI event.
        switch (m_MotionBlendMode)
        {
            case 0:
                break;
            case 1:
                m_Actor.GetComponent<Actor>().MotionBlend((int)WA2Actress.MotionType.NeutralL2, m_MotionBlendWeight);
                break;
            case 2:
                m_Actor.GetComponent<Actor>().MotionBlend((int)WA2Actress.MotionType.NeutralH2, m_MotionBlendWeight);
                break;
            default:
                break;
        }

        // The slider sits half a row above the bottom edge and spans the screen width minus one
        // sixteenth.
        downPos = Screen.height - (hh / 2);

        m_MotionBlendWeight = GUI.HorizontalSlider(new Rect(sidePos, downPos, (Screen.width - Screen.width / 16), hh), m_MotionBlendWeight, 0.0f, 1.0f);
    }





    /// <summary>
    /// Lists every FacialExpressionType value as a button; a click stores its number as three
    /// digits in m_FacialNumText. Returns true on Back or on any pick, which tells FacialEdit to go
    /// back to its main page. All buttons are still drawn after a pick within the loop.
    /// </summary>
    private bool FacialEditSub(WA2Data.CharacterType _ChType)
    {
        float ww = (float)Screen.width / 5;
        float hh = (float)Screen.height / 16;
        float sidePos = Screen.width / 32;
        float downPos = 0;

        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Back"))
        {
            return true;
        }

        downPos += hh + hh / 2;

        // Rows here are two thirds of a normal row high and spaced one and a half of their own
        // height apart.
        float faceHh = hh / 1.5f;
        bool pushedflag = false;
        foreach (int type in System.Enum.GetValues(typeof(WA2Actress.FacialExpressionType)))
        {
            WA2Actress.FacialExpressionType expression = (WA2Actress.FacialExpressionType)type;

            downPos += faceHh + faceHh / 2;
            if (GUI.Button(new Rect(sidePos, downPos, ww * 1.5f, faceHh),
                expression.ToString()))
            {
                m_FacialNumText = string.Format("{0:D3}", type);
                pushedflag = true;
            }
        }
        return pushedflag;
    }


    /// <summary>
    /// Same layout as FacialEditSub, but it lists FacialVectorType values and stores the picked one
    /// in m_FacialVectorType. FacialEdit applies that value to the actor on its next call.
    /// </summary>
    private bool FacialEditVector(WA2Data.CharacterType _ChType)
    {
        float ww = (float)Screen.width / 5;
        float hh = (float)Screen.height / 16;
        float sidePos = Screen.width / 32;
        float downPos = 0;

        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Back"))
        {
            return true;
        }

        downPos += hh + hh / 2;

        float faceHh = hh / 1.5f;
        bool pushedflag = false;
        foreach (int type in System.Enum.GetValues(typeof(WA2Actress.FacialVectorType)))
        {
            WA2Actress.FacialVectorType vector = (WA2Actress.FacialVectorType)type;

            downPos += faceHh + faceHh / 2;
            if (GUI.Button(new Rect(sidePos, downPos, ww * 1.5f, faceHh),
                vector.ToString()))
            {
                m_FacialVectorType = vector;
                pushedflag = true;
            }
        }
        return pushedflag;
    }


    void FacialEdit(WA2Data.CharacterType _ChType)
    {
        // While a picker is open, only the picker is drawn; the main page comes back once the
        // picker returns true.
        if (m_FacialEditType != 0)
        {
            switch (m_FacialEditType)
            {
                case 1:
                    if (FacialEditSub(_ChType))
                    {
                        m_FacialEditType = 0;
                    }
                    break;
                case 2:
                    if (FacialEditVector(_ChType))
                    {
                        m_FacialEditType = 0;
                    }
                    break;
                default:
                    break;
            }
            return;
        }

        // Pushes the chosen face direction to the actor on every call, before the Menu button, so
        // the value stays current while this page is shown.
        if (this.MainActor() != null)
        {
            this.MainActor().FacialVector = m_FacialVectorType;
        }

        float ww = (float)Screen.width / 5;
        float hh = (float)Screen.height / 16;
        float sidePos = Screen.width / 32;
        float downPos = 0;

        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Menu"))
        {
            m_toolbarInt = 0;
            return;
        }
        if (m_Actor == null) return;

        downPos += hh + hh / 2;

        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "All"))
        {
            // The typed number is applied to the whole face only when it falls between 0 and 10;
            // other values are ignored. int.Parse still throws on non-numeric text.
            int expNo = int.Parse(m_FacialNumText);
            if (expNo >= 0 && expNo <= 10)
            {
                this.MainActor().Expression = (WA2Actress.FacialExpressionType)expNo;
            }
        }

        downPos += hh + hh / 2;

        // Same range check, but only the mouth expression is set.
        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Mouth"))
        {
            int expNo = int.Parse(m_FacialNumText);
            if (expNo >= 0 && expNo <= 10)
            {
                this.MainActor().ExpressionMouth = (WA2Actress.FacialExpressionType)expNo;
            }
        }

        Rect newRect;
        newRect = new Rect();

        downPos += hh + hh / 2;
        newRect.x = sidePos;
        newRect.y = downPos;
        newRect.width = ww * 1.5f;
        newRect.height = hh;
        // The label shows the current number as its expression name, and clicking it opens the
        // expression picker (type 1). The button below opens the direction picker (type 2).
        WA2Actress.FacialExpressionType numType = (WA2Actress.FacialExpressionType)(int.Parse(m_FacialNumText));
        if (GUI.Button(newRect,
         numType.ToString()))
        {
             m_FacialEditType = 1;
        }

        downPos += hh + hh / 2;
        newRect.y = downPos;
        if (GUI.Button(newRect,
         m_FacialVectorType.ToString()))
        {
            m_FacialEditType = 2;
        }



        downPos += hh + hh / 2;
        // The toggle's state is written to the actor on every call, so while this page is open it
        // overrides Talk values set elsewhere, such as by the dance page.
        m_TalkButton = GUI.Toggle(new Rect(sidePos, downPos, ww, hh), m_TalkButton, "Talk");

        this.MainActor().Talk = m_TalkButton;

        downPos += hh + hh / 2;
        m_FacialAutoButton = GUI.Toggle(new Rect(sidePos, downPos, ww, hh), m_FacialAutoButton, "AutoLR");

        // AutoLR hands the main camera to the actor as its target; turning it off clears the
        // target.
        if (m_FacialAutoButton == true)
        {
            this.MainActor().TargetCamera = m_MainCamera;
        }
        else
        {
            this.MainActor().TargetCamera = null;
        }


    }




    /// <summary>
    /// Shows the body list for the current character: Setuna uses the Setuna enum, and every other
    /// type uses the Kazusa enum. A pick stores the value as three digits, for example "006", which
    /// still parses to 6. Returns true on Back or a pick.
    /// </summary>
    private bool MotionEdit_Body(WA2Data.CharacterType _chType)
    {
        float ww = (float)Screen.width / 5;
        float hh = (float)Screen.height / 16;
        float sidePos = Screen.width / 32;
        float downPos = 0;

        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Back"))
        {
            return true;
        }

        bool pushedflag = false;
        if (_chType != WA2Data.CharacterType.Setuna)
        {
            foreach (int type in System.Enum.GetValues(typeof(WA2Data.ModelKazusaCostumeType)))
            {
                WA2Data.ModelKazusaCostumeType costume = (WA2Data.ModelKazusaCostumeType)type;
                downPos += hh + hh / 2;
                if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
                    costume.ToString()))
                {
                    m_BodyName = string.Format("{0:D3}", type);
                    pushedflag = true;
                }
            }
        }
        else
        {
            foreach (int type in System.Enum.GetValues(typeof(WA2Data.ModelSetunaCostumeType)))
            {
                WA2Data.ModelSetunaCostumeType costume = (WA2Data.ModelSetunaCostumeType)type;
                downPos += hh + hh / 2;
                if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
                    costume.ToString()))
                {
                    m_BodyName = string.Format("{0:D3}", type);
                    pushedflag = true;
                }
            }
        }
        return pushedflag;
    }


    /// <summary>
    /// Hair picker with the same character split and three-digit storage as MotionEdit_Body,
    /// writing m_HairName.
    /// </summary>
    private bool MotionEdit_Hair(WA2Data.CharacterType _chType)
    {
        float ww = (float)Screen.width / 5;
        float hh = (float)Screen.height / 16;
        float sidePos = Screen.width / 32;
        float downPos = 0;

        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Back"))
        {
            return true;
        }

        bool pushedflag = false;
        if (_chType != WA2Data.CharacterType.Setuna)
        {
            foreach (int type in System.Enum.GetValues(typeof(WA2Data.ModelKazusaHairType)))
            {
                WA2Data.ModelKazusaHairType hair = (WA2Data.ModelKazusaHairType)type;
                downPos += hh + hh / 2;
                if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
                    hair.ToString()))
                {
                    m_HairName = string.Format("{0:D3}", type);
                    pushedflag = true;
                }
            }
        }
        else
        {
            foreach (int type in System.Enum.GetValues(typeof(WA2Data.ModelSetunaHairType)))
            {
                WA2Data.ModelSetunaHairType hair = (WA2Data.ModelSetunaHairType)type;
                downPos += hh + hh / 2;
                if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
                    hair.ToString()))
                {
                    m_HairName = string.Format("{0:D3}", type);
                    pushedflag = true;
                }
            }
        }
        return pushedflag;
    }


    /// <summary>
    /// Face accessory picker. Value 0 still means none when SelfUpdate builds the accessory array,
    /// where the picked ID gets the +100 offset.
    /// </summary>
    private bool MotionEdit_AcFaec(WA2Data.CharacterType _chType)
    {
        float ww = (float)Screen.width / 5;
        float hh = (float)Screen.height / 16;
        float sidePos = Screen.width / 32;
        float downPos = 0;

        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Back"))
        {
            return true;
        }

        bool pushedflag = false;
        if (_chType != WA2Data.CharacterType.Setuna)
        {
            foreach (int type in System.Enum.GetValues(typeof(WA2Data.ModelKazusaAcFaceType)))
            {
                WA2Data.ModelKazusaAcFaceType accessory = (WA2Data.ModelKazusaAcFaceType)type;
                downPos += hh + hh / 2;
                if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
                    accessory.ToString()))
                {
                    m_AccessoriesFaceName = string.Format("{0:D3}", type);
                    pushedflag = true;
                }
            }
        }
        else
        {
            foreach (int type in System.Enum.GetValues(typeof(WA2Data.ModelSetunaAcFaceType)))
            {
                WA2Data.ModelSetunaAcFaceType accessory = (WA2Data.ModelSetunaAcFaceType)type;
                downPos += hh + hh / 2;
                if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
                    accessory.ToString()))
                {
                    m_AccessoriesFaceName = string.Format("{0:D3}", type);
                    pushedflag = true;
                }
            }
        }
        return pushedflag;
    }

    /// <summary>
    /// Head accessory picker writing m_AccessoriesHeadName, which SelfUpdate uses unchanged as an
    /// accessory ID when non-zero.
    /// </summary>
    private bool MotionEdit_AcHead(WA2Data.CharacterType _chType)
    {
        float ww = (float)Screen.width / 5;
        float hh = (float)Screen.height / 16;
        float sidePos = Screen.width / 32;
        float downPos = 0;

        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Back"))
        {
            return true;
        }

        bool pushedflag = false;
        if (_chType != WA2Data.CharacterType.Setuna)
        {
            foreach (int type in System.Enum.GetValues(typeof(WA2Data.ModelKazusaAcHeadType)))
            {
                WA2Data.ModelKazusaAcHeadType accessory = (WA2Data.ModelKazusaAcHeadType)type;
                downPos += hh + hh / 2;
                if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
                    accessory.ToString()))
                {
                    m_AccessoriesHeadName = string.Format("{0:D3}", type);
                    pushedflag = true;
                }
            }
        }
        else
        {
            foreach (int type in System.Enum.GetValues(typeof(WA2Data.ModelSetunaAcHeadType)))
            {
                WA2Data.ModelSetunaAcHeadType accessory = (WA2Data.ModelSetunaAcHeadType)type;
                downPos += hh + hh / 2;
                if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
                    accessory.ToString()))
                {
                    m_AccessoriesHeadName = string.Format("{0:D3}", type);
                    pushedflag = true;
                }
            }
        }
        return pushedflag;
    }


    private bool MotionEdit_Motion(WA2Data.CharacterType _chType)
    {
        float ww = (float)Screen.width / 5;
        float hh = (float)Screen.height / 16;
        float sidePos = Screen.width / 32;
        float downPos = 0;

        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Back"))
        {
            return true;
        }

        // Top of each column. Buttons in later columns start here, level with the Back button but
        // shifted to the right.
        float DownposNext = downPos;

        bool pushedflag = false;
        if (_chType != WA2Data.CharacterType.Setuna)
        {
            foreach (int type in System.Enum.GetValues(typeof(WA2Data.DBGMotionKazusaType)))
            {
                WA2Data.DBGMotionKazusaType motion = (WA2Data.DBGMotionKazusaType)type;
                downPos += hh + hh / 2;
                // Wraps to a new column when the next button's bottom edge would reach the screen
                // bottom. At a height of 800, rows are 50 high every 75, so the first column holds
                // y = 75..675 and the tenth button starts a column 2.25 widths to the right at y =
                // 0.
                if ((downPos + hh) >= Screen.height )
                {
                    downPos = DownposNext;
                    sidePos += ww*2 + ww/4;
                }
                if (GUI.Button(new Rect(sidePos, downPos, ww*2, hh),
                    motion.ToString()))
                {
                    m_ClipName = string.Format("{0:D3}", type);
                    pushedflag = true;
                }
            }
        }
        else
        {
            foreach (int type in System.Enum.GetValues(typeof(WA2Data.DBGMotionSetunaType)))
            {
                WA2Data.DBGMotionSetunaType motion = (WA2Data.DBGMotionSetunaType)type;
                downPos += hh + hh / 2;
                if ((downPos + hh) >= Screen.height)
                {
                    downPos = DownposNext;
                    sidePos += ww * 2 + ww / 4;
                }
                if (GUI.Button(new Rect(sidePos, downPos, ww*2, hh),
                    motion.ToString()))
                {
                    m_ClipName = string.Format("{0:D3}", type);
                    pushedflag = true;
                }
            }
        }
        return pushedflag;
    }

    void MotionEdit(WA2Data.CharacterType _chType)
    {

        // While a picker is open, only the picker is drawn; a true return closes it and shows the
        // main Model page on the next call.
        if (m_MotionEditType != 0)
        {
            bool ChangeFlag = false;
            switch (m_MotionEditType)
            {
                case 1:
                    ChangeFlag = MotionEdit_Body(_chType);
                    break;
                case 2:
                    ChangeFlag = MotionEdit_AcHead(_chType);
                    break;
                case 3:
                    ChangeFlag = MotionEdit_AcFaec(_chType);
                    break;
                case 4:
                    ChangeFlag = MotionEdit_Hair(_chType);
                    break;
                case 5:
                    ChangeFlag = MotionEdit_Motion(_chType);
                    break;
                default:
                    break;
            }
            if (ChangeFlag == true)
            {
                m_MotionEditType = 0;
            }
            return;
        }

        float ww = (float)Screen.width / 5;
        float hh = (float)Screen.height / 16;
        float sidePos = Screen.width / 32;
        float downPos = 0;
       
        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Menu"))
        {
            m_toolbarInt = 0;
            return;
        }

        Rect newRect;
        newRect = new Rect();

        // The four half-height part buttons form a 2x2 grid starting one and a half widths right
        // of the left controls: body and hair on the first row, head and face accessories one row
        // lower, each next button one eighth of a width to the right. Each label is the current
        // string cast to that character's enum.
        float CutListX = sidePos + ww + ww/2;
        newRect.x = CutListX;
        newRect.y = downPos;
        newRect.width = ww;
        newRect.height = hh/2;
        if (_chType != WA2Data.CharacterType.Setuna)
        {
            WA2Data.ModelKazusaCostumeType costume = (WA2Data.ModelKazusaCostumeType)(int.Parse(m_BodyName));
            if (GUI.Button(newRect,
            costume.ToString()))
            {
                m_MotionEditType = 1;
            }
        }
        else
        {
            WA2Data.ModelSetunaCostumeType costume = (WA2Data.ModelSetunaCostumeType)(int.Parse(m_BodyName));
            if (GUI.Button(newRect,
            costume.ToString()))
            {
                m_MotionEditType = 1;
            }
        }
        newRect.x += newRect.width + newRect.width/8.0f;
        if (_chType != WA2Data.CharacterType.Setuna)
        {
            WA2Data.ModelKazusaHairType hair = (WA2Data.ModelKazusaHairType)(int.Parse(m_HairName));
            if (GUI.Button(newRect,
            hair.ToString()))
            {
                m_MotionEditType = 4;
            }
        }
        else
        {
            WA2Data.ModelSetunaHairType hair = (WA2Data.ModelSetunaHairType)(int.Parse(m_HairName));
            if (GUI.Button(newRect,
            hair.ToString()))
            {
                m_MotionEditType = 4;
            }
        }


        newRect.x = CutListX;
        newRect.y = downPos + hh;
        newRect.width = ww;
        newRect.height = hh/2;
        if (_chType != WA2Data.CharacterType.Setuna)
        {
            WA2Data.ModelKazusaAcHeadType accessory = (WA2Data.ModelKazusaAcHeadType)(int.Parse(m_AccessoriesHeadName));
            if (GUI.Button(newRect,
            accessory.ToString()))
            {
                m_MotionEditType = 2;
            }
        }
        else
        {
            WA2Data.ModelSetunaAcHeadType accessory = (WA2Data.ModelSetunaAcHeadType)(int.Parse(m_AccessoriesHeadName));
            if (GUI.Button(newRect,
            accessory.ToString()))
            {
                m_MotionEditType = 2;
            }
        }

        // The character name is drawn under the head-accessory button.
        GUI.Label(new Rect(newRect.x,newRect.y+hh/2,newRect.width,newRect.height*2), m_CharaType.ToString());
        newRect.x += newRect.width + newRect.width/8.0f;
        if (_chType != WA2Data.CharacterType.Setuna)
        {
            WA2Data.ModelKazusaAcFaceType accessory = (WA2Data.ModelKazusaAcFaceType)(int.Parse(m_AccessoriesFaceName));
            if (GUI.Button(newRect,
            accessory.ToString()))
            {
                m_MotionEditType = 3;
            }
        }
        else
        {
            WA2Data.ModelSetunaAcFaceType accessory = (WA2Data.ModelSetunaAcFaceType)(int.Parse(m_AccessoriesFaceName));
            if (GUI.Button(newRect,
            accessory.ToString()))
            {
                m_MotionEditType = 3;
            }
        }



        downPos += hh + hh / 2;
        
        // Only raises the request; SelfUpdate performs the rebuild, and only while the scene is in
        // Main mode.
        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "ResLoad"))
        {
            m_ReqResLoad = true;
        }

        downPos += hh + hh/2;
        
        // Play and Stop pass the parsed clip number as the motion index. AllStop stops every
        // motion.
        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Play"))
        {
            if (m_Actor == null) return;
            m_Actor.GetComponent<Actor>().MotionPlay(int.Parse(m_ClipName));
        }

        downPos += hh + hh / 2;

        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Stop"))
        {
            if (m_Actor == null) return;
            m_Actor.GetComponent<Actor>().MotionStop(int.Parse(m_ClipName));
        }

        downPos += hh + hh / 2;

        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "AllStop"))
        {
            if (m_Actor == null) return;
            m_Actor.GetComponent<Actor>().MotionStop();
        }

        downPos += hh + hh / 2;

        newRect.x = sidePos;
        newRect.y = downPos;
        newRect.width = ww;
        newRect.height = hh;

        // The label shows the current clip as a name from the character's debug motion enum;
        // clicking it opens the motion list (type 5).
        if (_chType != WA2Data.CharacterType.Setuna)
        {
            WA2Data.DBGMotionKazusaType motion = (WA2Data.DBGMotionKazusaType)(int.Parse(m_ClipName));
            if (GUI.Button(new Rect(sidePos, downPos, ww*1.5f, hh),
                motion.ToString()))
            {
                m_MotionEditType = 5;
            }
        }
        else
        {
            WA2Data.DBGMotionSetunaType motion = (WA2Data.DBGMotionSetunaType)(int.Parse(m_ClipName));
            if (GUI.Button(new Rect(sidePos, downPos, ww*1.5f, hh),
                motion.ToString()))
            {
                m_MotionEditType = 5;
            }
        }

        downPos += hh + hh / 2;

        newRect.x = sidePos + ww/8;
        newRect.y = downPos;
        newRect.width = hh;
        newRect.height = ww*2;
        // The pitch is reapplied to the camera's parent on every call, so the slider is the only
        // source of that pitch while this page is open.
        m_CamRotX = GUI.VerticalSlider(newRect, m_CamRotX, -89.0f, 89.0f);
        _camParentCtrl(m_CamRotX);

        downPos += newRect.height + hh/2;
        // Reset zeroes the pitch, restores the camera pose saved in Initialize, and moves the
        // actor back to the origin with no rotation.
        if (GUI.Button(new Rect(sidePos, downPos, ww, hh),
         "Reset"))
        {
            m_CamRotX = 0.0f;
            _camParentCtrl(m_CamRotX);
            m_MainCamera.transform.position = m_MainCameraPosDef;
            m_MainCamera.transform.rotation = m_MainCameraRotDef;

            if (m_Actor != null)
            {
                m_Actor.transform.position = Vector3.zero;
                m_Actor.transform.rotation = Quaternion.identity;
            }
        }
    }

    private void _camParentCtrl(float _rotX)
    {
        // Replaces only the pitch (x Euler angle) of the camera parent's world rotation and keeps
        // its yaw and roll. Throws if the camera has no parent.
        Quaternion rot = m_MainCamera.transform.parent.transform.rotation;
        Vector3 eura = rot.eulerAngles;
        eura.x = _rotX;
        rot.eulerAngles = eura;
        m_MainCamera.transform.parent.transform.rotation = rot;
    }

    public override void CallCompleteFadeOut()
    {
        switch( m_Mode ) {
        // Only the exit path reacts to a finished fade-out, handing the next scene to
        // GameData.SceneChange.
        case SceneMode.ShiftingPreviousScene:
            GameData.SceneChange( NextScene(), this );
            break;
        }
    }

    public override void CallCompleteFadeIn()
    {
        // Enters Main and enables touch only after the opening fade-in; fade-ins in other modes
        // are ignored.
        if( m_Mode == SceneMode.ShiftingMain ) {
            m_Mode   = SceneMode.Main;
            IsActiveTouch = true;
        }
    }

    public override bool CallButton( string buttonName ) 
    {
        // Returns false for every button name, since this scene handles no named buttons.
        return false;
    }

    protected override void OnTap( Vector3 pos )
    {
    }
    protected override void OnDrag(Vector3 _now_pos)
    {
        // Records where a drag begins so that the first ContinueDrag call measures from there.
        m_StartRotate = _now_pos;
    }
    protected override void ContinueDrag(Vector3 _now_pos)
    {
        if (m_Actor != null)
        {
            // Swaps the components so that diff.y holds horizontal movement (used for turning) and
            // diff.x holds vertical movement (used for lifting).
            Vector3 diff = _now_pos - m_StartRotate;

            //アクターを回転
            float tmp = diff.x;
            diff.x = diff.y;
            diff.y = tmp;

            Quaternion tmpRot = m_Actor.transform.rotation;
            Quaternion newRot = Quaternion.identity;
            // Horizontal drag turns the actor about Vector3.down by diff.y / m_YRotOfs degrees,
            // post-multiplied onto its current rotation. With an offset of 1, a 30-unit drag turns
            // it 30 degrees. When locked or when the offset is not positive, the rotation is
            // identity, but the lift below still runs.
            if ((this.m_YRotOfs > 0) && (m_YRotLock == false))
            {
                newRot = Quaternion.AngleAxis(diff.y / this.m_YRotOfs, Vector3.down);
            }

            tmpRot *= newRot;
            m_Actor.transform.rotation = tmpRot;

            Vector3 tmpPos = m_Actor.transform.position;
            // Vertical drag moves the actor by a tenth of the movement, so a vertical delta of 20
            // moves it 2 units in y.
            tmpPos.y += (diff.x/10);
            m_Actor.transform.position = tmpPos;
            
            // Each call measures from the previous one, so the movement is incremental rather than
            // measured from where the drag began.
            m_StartRotate = _now_pos;
        }
    }

    protected override void OffDrag(Vector3 _now_pos)
    {
        // Stores the release point; the next OnDrag overwrites it.
        m_StartRotate = _now_pos;
    }

    protected override void OnPinch( Vector3 pos, float size )
    {
        // Adds the pinch size straight to the camera's world z with no limit, so repeated pinches
        // keep moving the camera.
        Vector3 camPos = m_MainCamera.transform.position;
        camPos.z += size;
        m_MainCamera.transform.position = camPos;
    }
}

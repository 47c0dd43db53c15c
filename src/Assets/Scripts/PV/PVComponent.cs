/*
 * Runs a preview of a music video in two phases. First a stepwise loader brings in the BGM, the
 * play character and its shadow, a stage, the camera motion, the sequence data and the effects.
 * Then a time-driven player runs the loaded sequence commands. The owner calls Initialize first,
 * then ResourceLoad once per update until it returns true, then ExecuteSequence each update until
 * it returns false, and ResourceFree to release everything. PV and stage numbers are 1-based and
 * pick table entries, asset names and enum offsets. Three camera components share the view, and
 * switching turns one on and the other two off.
 */
using UnityEngine;

public class PVComponent : MonoBehaviour
{
    //--------------------------------------------------------------
    // リソースID

    private enum SceneResourceType
    {
        /// <summary>
        /// Enum values double as indexes into m_ResourceObjs, so the array gets two slots; this
        /// slot holds the shadow effect bundle.
        /// </summary>
        Efe00_ = 0,                         // エフェクト00
        /// <summary>
        /// Slot for the sequence data bundle; the member name is also formatted into that bundle's
        /// file name, giving "PVDat".
        /// </summary>
        PVDat = 1,							// シーケンスデータ
    }

    //--------------------------------------------------------------
    // プレビューするリソース

    private GameObject[] m_ResourceObjs = new GameObject[System.Enum.GetValues(typeof(SceneResourceType)).Length];

    //--------------------------------------------------------------
    // スクリプトごと遷移ロード

    // スクリプトで処理を管理
    private enum ResReadSeq
    {
        /// <summary>
        /// ResourceLoad advances with ++, so steps run strictly in declaration order; inserting or
        /// reordering members changes what runs next.
        /// </summary>
        BGM = 0,					// BGM準備
        BGMWait,					// BGM読み込み待ち

        /// <summary>
        /// Reads the per-costume vertical offset that the Actor step adds to the character's
        /// position.
        /// </summary>
        ActorYofs,					// キャラクターデータ読み込み
        Actor,						// キャラクター読み込み
        ActorWait,					// キャラクター読み込み待ち

        Shadow,						// 影読み込み
        ShadowWait,					// 影読み込み待ち

        Stage,						// ステージ読み込み
        StageWait,					// ステージ読み込み待ち

        CameraMot,					// カメラモーション
        CameraMotWait,				// カメラモーション待ち

        PVData,						// プレビューデータ読み込み
        PVDataWait,					// プレビューデータ読み込み待ち

        StageEffect,                // ステージ演出準備
        StageEffectWait,            // ステージ演出待ち

        /// <summary>
        /// Terminal state; once here, every ResourceLoad call returns true and does nothing else.
        /// </summary>
        Over,
    }

    /// <summary>
    /// Starts at BGM (value 0) as the field default and only moves forward; nothing in this class
    /// sets it back.
    /// </summary>
    private ResReadSeq m_ResReadSeq;

    //--------------------------------------------------------------
    // シーン要素
    // Bone作って送ってくれてるので今でもいらないね、探索はね？まぁ・・・

    // キャラクター
    protected GameObject m_Actor;				

    // ステージ（仮）
    private GameObject m_BGResourceObj;
    /// <summary>
    /// Instantiated copy of the stage prefab; m_BGResourceObj is the bundle handle it came from,
    /// and ResourceFree releases the two separately.
    /// </summary>
    private GameObject m_BGObj;

    // PV演出物
    private GameObject[] m_PVEffects;   
    // ステージ演出
    private EfeStgBase m_StageEffects;	

    // タイトル表示
    public TouchSprite m_PVTitleSpriteRoot;

    // カメラ
    public PVCamera m_PVCamera;
    /// <summary>
    /// Fixed camera that SCAM commands switch between views.
    /// </summary>
    public PVFixCamera m_MainCamera;
    /// <summary>
    /// Look-at camera driven by LCAM commands and by every EPV_ method.
    /// </summary>
    public PVCameraLookAnime m_LookCamera;

    // 注視点
    public LookAtObject m_LookAtObject;
    /// <summary>
    /// Both targets are bound to the character's MUNE bone in ActorWait; EPV_SwitchZoomCamera aims
    /// at this one, and EPV_SwitchRandomAnimationNearCamera at m_LookAtObject.
    /// </summary>
    public LookAtObject m_LookAtZoomObject;

    //--------------------------------------------------------------
    // プレビューする各物
    private BaseScene m_SceneObject;			// ScriptObject
    /// <summary>
    /// Added as a component in Initialize, fed its text data in PVDataWait and destroyed in
    /// ResourceFree.
    /// </summary>
    private PVSeq m_PVSeq;

    //--------------------------------------------------------------
    // 処理

    private float m_SeqTime;
    /// <summary>
    /// 1-based PV number; PV 2, for example, picks PVEffectNum[1], BGM_PV01 + 1 and motion pack
    /// PV01 + 1.
    /// </summary>
    protected int	m_PVNum;
    protected int	m_StageNum;
    protected bool	m_bBGMStart;
    /// <summary>
    /// When true, FADE_OUT commands neither fade nor disable touch, while FADE_IN still runs.
    /// </summary>
    protected bool m_MiniGameMode;
    /// <summary>
    /// When true, ACAM, LCAM and SCAM commands are ignored, so only the EPV_ methods move the
    /// cameras.
    /// </summary>
    protected bool m_PVEditMode;    // 編集モード

    // シーケンス終了待ち
    private bool m_SeqTerm;
    /// <summary>
    /// Seconds left after an END command before ExecuteSequence returns false.
    /// </summary>
    private float m_SeqTermWait;

    // ロード終了後に入る、毎回
    private float m_yOfs;
    /// <summary>
    /// Copied from StageLightMapUse in Initialize; every entry there is false, so the lightmap
    /// block in StageWait is skipped for stages 1 to 5.
    /// </summary>
    private bool m_StageLightMap;
    /// <summary>
    /// Effect count from PVEffectNum; zero skips effect creation in the StageEffect step.
    /// </summary>
    private int m_StageEffectCount;

    //--------------------------------------------------------------
    // 定数

    private static int[] StageShadowEffectOfs = { 0, 0, 1, 0, 2 };
    /// <summary>
    /// Indexed by stage number minus one.
    /// </summary>
    private static bool[] StageLightMapUse = { false, false, false, false, false };			// ステージでライトマップが適用されているかどうか
    /// <summary>
    /// Initialize indexes this by PV number minus one, not stage number; PV 2, for example, creates
    /// 3 effects.
    /// </summary>
    private static int[] PVEffectNum = { 2, 3, 2, 1, 2 };		// エフェクト数 // 仮	(ステージ用)

    //-----
    // 指定ステージ用カメラ設定
    private static float[] STG05_PVCAM_NearFar = { 30.0f, 6000.0f, 160.0f, 8900.0f};

    //--------------------------------------------------------------

	// Awake
    void Awake()
    {
        // 背景用カメラを探してPVカメラから参照する
        GameObject go_bgcamera = GameObject.Find("BGCamera");
        // Without an object named "BGCamera", the child cameras are left unchanged.
        if (go_bgcamera != null)
        {
            Camera bg_camera = go_bgcamera.GetComponent<Camera>();
            // Without includeInactive, GetComponentsInChildren returns only cameras on active
            // objects.
            PerspectiveCamera[] persp_cameras = gameObject.GetComponentsInChildren<PerspectiveCamera>();
            foreach (PerspectiveCamera cam in persp_cameras)
            {
                cam.bgCamera = bg_camera;
            }
        }
    }

	/*
     * 初期化
     */
	public void Initialize(BaseScene _scene)
	{
		// Defaults to PV 1 on stage 1.
		Initialize (_scene, 1, 1);
	}

    public void Initialize(BaseScene _scene, int _pvNum, int _stageNum)
    {
        m_PVNum = _pvNum;
        m_StageNum = _stageNum;
        m_SceneObject = _scene;
        m_bBGMStart = false;
        // Both tables have five entries, so _stageNum and _pvNum must be 1 to 5 or these lookups
        // throw.
        m_StageLightMap = StageLightMapUse[_stageNum - 1];
        m_StageEffectCount = PVEffectNum[_pvNum - 1];

        // Each call adds another PVSeq component; the field keeps only the newest.
        m_PVSeq = gameObject.AddComponent<PVSeq>();

    }

    // PV中にリセットしたい箇所を処理する
    public void ResetPV()
    {
        // Restarts playback from time zero without reloading; it uses the sequence, actor and
        // cameras, so ResourceLoad must have finished.
        m_bBGMStart = false;
        m_SeqTerm = false;
        m_SeqTime = 0;
        m_SeqTermWait = 0;
        m_PVSeq.ResetPV();
        // Sets eye index 9 and mouth index 0 as the starting face, with talking and motion
        // stopped.
        MainActor().SetEyeIndex(9);
        MainActor().SetMouthIndex(0);
        MainActor().Talk = false;
        MainActor().MotionStop();
        m_PVCamera.StopAnimation(0);
        // 適当に初期化
        m_LookCamera.StopAnimation();

        // モーションカメラOFF
        m_MainCamera.ActiveCamera(false);
        // Leaves only m_PVCamera active, the same camera state an ACAM command produces.
        m_LookCamera.ActiveCamera(false);

        // キャラクター固定モーションカメラON
        m_PVCamera.ActiveCamera(true);

        //-----
        // PVカメラのクリップ調整

        PVCameraClipSet();

        // Clip planes are set before the stage effects restart.
        StartPVEffect();
    }

    /// <summary>
    /// エフェクト
    /// </summary>

    // PVステージ上の演出 開始
    public void StartPVEffect()
    {
        // Null when the stage number was outside 1 to 5 or StageWait has not completed, in which
        // case nothing starts.
        if (m_StageEffects != null)
        {
            m_StageEffects.StartPVSignal();
        }
    }

    public void SetPVEditModePVEffect()
    {
        if (m_StageEffects != null)
        {
            m_StageEffects.EnablePVEditMode();
        }
    }


    //------
    public void PVCameraClipSet()
    {
        // Only stage 5 gets custom clip planes; StageCamera gets 30 to 6000, VistaCamera 160 to
        // 8900, and the look and fixed cameras get only the Vista pair.
        if (m_StageNum == 5)
        {
            m_PVCamera.SetNearFar(STG05_PVCAM_NearFar[0], STG05_PVCAM_NearFar[1], "StageCamera");
            m_PVCamera.SetNearFar(STG05_PVCAM_NearFar[2], STG05_PVCAM_NearFar[3], "VistaCamera");

            m_LookCamera.SetNearFar(STG05_PVCAM_NearFar[2], STG05_PVCAM_NearFar[3], "VistaCamera");

            m_MainCamera.SetNearFar(STG05_PVCAM_NearFar[2], STG05_PVCAM_NearFar[3], "VistaCamera");

        }
    }



    // Free
    public void ResourceFree()
    {
        // Clears the bgCamera links that Awake made, before the objects they point into are
        // released.
        PerspectiveCamera[] persp_cameras = gameObject.GetComponentsInChildren<PerspectiveCamera>();
        foreach (PerspectiveCamera cam in persp_cameras)
        {
            cam.bgCamera = null;
        }

        // PVエフェクト
        if (m_PVEffects != null)
        {
            for (int i = 0; i < m_PVEffects.Length; ++i)
            {
                Object.Destroy(m_PVEffects[i]);
                m_PVEffects[i] = null;
            }
            m_PVEffects = null;
        }

        // ステージ演出
        if (m_StageEffects != null)
        {
            // RemoveStage runs first; Object.Destroy itself takes effect at the end of the frame.
            m_StageEffects.RemoveStage();
            Object.Destroy(m_StageEffects);
            m_StageEffects = null;
        }


        //LookAtObject調整
        m_LookAtObject.RemoveBone();

        // シーケンサ
        if (m_PVSeq != null)
        {
            Object.Destroy(m_PVSeq);
            m_PVSeq = null;
        }

        if (m_Actor != null)
        {
            Object.Destroy(m_Actor);
            m_Actor = null;
        }

        // リソースオブジェクト
        if (m_ResourceObjs != null)
        {
            for (int i = 0; i < m_ResourceObjs.Length; ++i)
            {
                GameObject obj = m_ResourceObjs[i];
                if (obj != null)
                {
                    // The slot is cleared and the bundle object is handed back through ResourceMan
                    // rather than Object.Destroy.
                    m_ResourceObjs[i] = null;
                    ResourceMan.Instance.DestroyAssetBundle(ref obj);
                }
            }
            m_ResourceObjs = null;
        }

        // ステージ
        // 跳ね返っちゃったがつけておこう
        if (m_BGObj != null)
        {
            Object.Destroy(m_BGObj);
            m_BGObj = null;
        }
        if (m_BGResourceObj != null)
        {
            // Released by ref through ResourceMan, then nulled below either way.
            ResourceMan.Instance.DestroyAssetBundle(ref m_BGResourceObj);
        }
        m_BGResourceObj = null;

        // PVアニメーションカメラ
        m_PVCamera.ResourcePurge();

        m_LookCamera.ResourcePurge();

        // After this, Initialize must run again before the BGM step can use the scene object.
        m_SceneObject = null;

    }

    // load
    public bool ResourceLoad()
    {
        // Becomes true only in the Over state; every other step does at most one step's work per
        // call.
        bool isOver = false;

        // スクリプトで処理を管理
        switch (m_ResReadSeq)
        {
            // BGM
            case ResReadSeq.BGM:
                {
                    // Relies on the PV members being consecutive in both enums: PV 3 gives
                    // BGM_PV01 + 2 and PV01 + 2.
                    BGMRes_Type bgmRes = BGMRes_Type.BGM_PV01 + (m_PVNum - 1);
                    m_SceneObject.SetBGMResource(bgmRes);

                    BGM_Type bgmType = BGM_Type.PV01 + (m_PVNum - 1);
                    m_SceneObject.SetBGM(bgmType, true);
                    
                    m_ResReadSeq++;
                }
                break;
            // Pass-through step that advances immediately but still takes one call.
            case ResReadSeq.BGMWait:

                m_ResReadSeq++;

                break;

            // ActorYofs
            case ResReadSeq.ActorYofs:

                {
                    //PV個別情報読み込み
                    GameObject go_ofsdata = Resources.Load("Actress/PVOfsData") as GameObject;
                    // Offset tables are indexed by costume; the m_StageYofsSetuna table replaces
                    // the default one when the play character is CharacterType.Setuna.
                    float[] ofs_yarray = go_ofsdata.GetComponent<PVOfsData>().m_StageYofsKazusa;
                    if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Setuna)
                    {
                        ofs_yarray = go_ofsdata.GetComponent<PVOfsData>().m_StageYofsSetuna;
                    }
                    // Costume is stored 1-based, so costume 2 reads element 1.
                    int costume = CoreData.Instance.GetSaveData.GetPayload.GetPlayData().Costume - 1;
                    m_yOfs = ofs_yarray[costume];
                    ofs_yarray = null;
                    go_ofsdata = null;
                }

                m_ResReadSeq++;

                break;

            // Actor
            case ResReadSeq.Actor:

                {

                    // The motion pack is chosen by offset from PV01, the same way the BGM is.
                    WA2Data.MotionPackType pack = (WA2Data.MotionPackType)((int)WA2Data.MotionPackType.PV01 + (m_PVNum - 1));
                    PlayData playData = CoreData.Instance.GetSaveData.GetPayload.GetPlayData();

                    // 通常アクセ情報
                    int[] acces = WA2Accessory.AccessoriesArray(m_PVNum, GameData.Instance.PlayCharacter);

					byte[] motionlist = WA2Actress.GetPVMotionList( GameData.Instance.PlayCharacter  );
				    // The actor is created under this transform; MainActor later reads its
				    // WA2Actress component.
				    m_Actor = WA2Actress.Initalize(
						GameData.Instance.PlayCharacter,
                        pack, 1, WA2Actress.HairNumFromHeadAccessory(playData.HeadAccessory),
                        playData.Costume,
                        ref acces, ref motionlist,
                        transform
                    );
                    acces = null;

                    // The y offset is added after creation, shifting the spawned actor up or down
                    // by m_yOfs.
                    Vector3 vec = m_Actor.transform.position;
                    vec.y += m_yOfs;
                    m_Actor.transform.position = vec;
                }
                m_ResReadSeq++;

                break;
            // Polls IsReady each call; the bone lookups below wait until the actor reports ready.
            case ResReadSeq.ActorWait:

                // Actor
                if (m_Actor.GetComponent<WA2Actress>().IsReady)
                {
                    m_LookAtObject.SetBone(MainActor().GetBone(Actor.BoneTypes.MUNE),GameData.Instance.PlayCharacter);
                    m_LookAtZoomObject.SetBone(MainActor().GetBone(Actor.BoneTypes.MUNE), GameData.Instance.PlayCharacter);

                    m_ResReadSeq++;
                }
                break;

            // Shadow
            case ResReadSeq.Shadow:

                {
                    // Stage 3, for example, gives "Efe01_" plus the version name.
                    string shadowResName = ShadowAssetBundleName(m_StageNum);
                    m_ResourceObjs[(int)SceneResourceType.Efe00_] = ResourceMan.Instance.ReadAssetBundle(ref shadowResName);
                }

                m_ResReadSeq++;

                break;
            case ResReadSeq.ShadowWait:

                {
                    // Repeats every call until Result is OK; any other result keeps this step
                    // waiting.
                    ResourceObj resObj = ResourceMan.Resource(ref m_ResourceObjs[(int)SceneResourceType.Efe00_]);
                    if (resObj.Result == ResourceObj.ResultType.OK)
                    {
                        string shadowObjName = "CrossShadow";
                        GameObject shadow = resObj.GetGameObject(ref shadowObjName);
                        // A missing "CrossShadow" object still advances the step, leaving the
                        // actor without a shadow.
                        if (shadow != null)
                        {
                            MainActor().SetShadowObject(ref shadow);
                            shadow = null;
                        }

                        m_ResReadSeq++;
                    }
                }

                break;

            // Stage
            case ResReadSeq.Stage:

                {
                    // Stage 5 gives "PVSTG0501A".
                    System.String bgResName = string.Format("PVSTG{0:D2}01A", m_StageNum);
                    m_BGResourceObj = ResourceMan.Instance.ReadAssetBundle(ref bgResName);
                }

                m_ResReadSeq++;

                break;
            case ResReadSeq.StageWait:

                // ステージ
                if (ResourceMan.Resource(ref m_BGResourceObj).Result == ResourceObj.ResultType.OK)
                {
                    ResourceObj bgRes = ResourceMan.Resource(ref m_BGResourceObj);
                    System.String bgName = string.Format("BG{0}", m_StageNum);
                    // The prefab is named "BG" plus the stage number, such as "BG5"; the stage
                    // effects and ResourceFree work on this instantiated copy.
                    m_BGObj = Instantiate(bgRes.GetBaseObject(ref bgName)) as GameObject;

                    if (m_StageLightMap)
                    {
                        System.String lightNearName = "LightmapNear-0";
                        System.String lightFarName = "LightmapFar-0";
                        Texture2D near = bgRes.GetTexture2D(ref lightNearName);
                        if (near == null)
                        {
                            break;
                        }
                        Texture2D far = bgRes.GetTexture2D(ref lightFarName);
                        if (far == null)
                        {
                            break;
                        }
                        LightmapData light = new LightmapData();
                        light.lightmapFar = far;
                        light.lightmapNear = near;
                        LightmapData[] datas = { light };
                        // LightmapSettings is global, so this mode and lightmap data apply to the
                        // whole scene.
                        LightmapSettings.lightmapsMode = LightmapsMode.CombinedDirectional;			// 方向情報が 有効
                        LightmapSettings.lightmaps = datas;
                    }

                    // Stages 1 to 5 each add their own EfeStg component; any other number leaves
                    // m_StageEffects null, and EPV_MoveCamStart and EPV_SwitchZoomCamera then need
                    // it non-null.
                    switch (m_StageNum)
                    {
                        case 1:
                            // ステージ1
                            m_StageEffects = gameObject.AddComponent<EfeStg01>();
                            m_StageEffects.SetStage(m_BGObj, m_StageNum);
                            break;
                        case 2:
                            m_StageEffects = gameObject.AddComponent<EfeStg02>();
                            m_StageEffects.SetStage(m_BGObj, m_StageNum);
                            break;
                        case 3:
                            m_StageEffects = gameObject.AddComponent<EfeStg03>();
                            m_StageEffects.SetStage(m_BGObj, m_StageNum);
                            break;
                        case 4:
                            m_StageEffects = gameObject.AddComponent<EfeStg04>();
                            m_StageEffects.SetStage(m_BGObj, m_StageNum);
                            break;
                        case 5:
                            m_StageEffects = gameObject.AddComponent<EfeStg05>();
                            m_StageEffects.SetStage(m_BGObj, m_StageNum);
                            break;
                        default:
                            // デフォルトはなしで
                            break;
                    }

                    m_ResReadSeq++;
                }

                break;

            // CameraMot
            case ResReadSeq.CameraMot:

                // Setup is static and keyed by PV number; the next step reads readiness from
                // m_PVCamera.
                PVCameraBase.Setup(m_PVNum);

                m_ResReadSeq++;

                break;
            case ResReadSeq.CameraMotWait:

                if (m_PVCamera.IsReady)
                {
                    m_ResReadSeq++;
                }

                break;

            // PVData
            case ResReadSeq.PVData:

                {
                    // The enum member formats as its name, so PV 2 gives "PVDat02_" plus the
                    // version name.
                    System.String pvDataName = string.Format("{0}{1:D2}_{2}", SceneResourceType.PVDat, m_PVNum, ResourceMan.VersionName());
                    m_ResourceObjs[(int)SceneResourceType.PVDat] = ResourceMan.Instance.ReadAssetBundle(ref pvDataName);
                }

                m_ResReadSeq++;

                break;
            case ResReadSeq.PVDataWait:

                // PVデータ
                {
                    ResourceObj pvDataRes = ResourceMan.Resource(ref m_ResourceObjs[(int)SceneResourceType.PVDat]);
                    if (pvDataRes.Result == ResourceObj.ResultType.OK)
                    {
                        // ch_fix is indexed by the character enum value, so only values 0 and 1
                        // are covered; character 0 with PV 2 gives "s02".
                        string pvDataName = string.Format("{0}{1:D2}", ch_fix[(int)GameData.Instance.PlayCharacter], m_PVNum);
                        TextAsset textAsset = pvDataRes.GetTextAsset(ref pvDataName);
                        m_PVSeq.Initalize(textAsset);

                        // PV 2 gives "2D", then VersionNameUB(), then "pv_title_02".
                        pvDataName = string.Format("2D{0}pv_title_{1:D2}", ResourceMan.VersionNameUB(), m_PVNum);
                        PVBaseScene.SetMenuTexture(ref m_PVTitleSpriteRoot, pvDataRes.GetTexture(ref pvDataName));
                        m_ResReadSeq++;
                    }
                }

                break;

            // StageEffect
            case ResReadSeq.StageEffect:

                // Creates one effect per count from PVEffectNum.
                if (m_StageEffectCount != 0)
                {
                    m_PVEffects = new GameObject[m_StageEffectCount];
                    for (int i = 0; i < m_StageEffectCount; ++i)
                    {
                        // PV 1 with i = 0 gives "Stg01_Efe01", loaded from
                        // "Effect/Stg01_Efe01/Stg01_Efe01".
                        string name = string.Format("Stg{0:D2}_Efe{1:D2}", m_PVNum, i + 1);
                        string path = string.Format("Effect/{0}/{1}", name, name);
                        GameObject res = Resources.Load(path) as GameObject;
                        m_PVEffects[i] = EffectPSMan.CreateEffect(ref res);
                        // Parented to this object; EFE_ON and EFE_OFF later address the effects by
                        // 1-based number.
                        m_PVEffects[i].transform.parent = transform;
                    }
                }
                m_ResReadSeq++;

                break;
            case ResReadSeq.StageEffectWait:

                m_ResReadSeq++;

                break;

            // Over
            case ResReadSeq.Over:

                isOver = true;

                break;

            // ここはない
            default:
                break;
        }

        return isOver;
    }

    // タイトルBGスプライトの（AlphaSprite）
    public AlphaSprite GetPVTitleBGSprite()
    {
        // The "title_bg" sprite under the title root carries the AlphaSprite that TITLE_ON and
        // TITLE_OFF animate.
        TouchSprite cutinSprite = m_PVTitleSpriteRoot.GetSprite("title_bg");
        return cutinSprite.GetComponent<AlphaSprite>();
    }

    public string ShadowAssetBundleName(int _stageNum)
    {
        // StageShadowEffectOfs holds {0, 0, 1, 0, 2}, so stages 1, 2 and 4 share "Efe00_", stage 3
        // uses "Efe01_" and stage 5 uses "Efe02_", each followed by the version name.
        return string.Format("Efe{0:D2}_{1}", StageShadowEffectOfs[_stageNum - 1], ResourceMan.VersionName());
    }

    // 止まる
    public void StopUpdate()
    {
        // Stops the title background animation, then turns off drawing for the whole title root.
        GetPVTitleBGSprite().StopAnimation(-1);
        m_PVTitleSpriteRoot.SetIsDrawSprite(false);
    }

    //-----
    // static
    protected static string[] ch_fix = { "s", "k" };

    //--------------------------------------------------------------
    // プロパティ

    public bool IsPlayBGM
    {
        // Set by BGMPLAY, cleared by BGMSTOP and by ResetPV.
        get { return m_bBGMStart; }
    }

    public bool MiniGameMode
    {
        set { m_MiniGameMode = value; }
        get { return m_MiniGameMode; }
    }

    public bool PVEditMode
    {
        set { m_PVEditMode = value; }
        get { return m_PVEditMode; }
    }



    //--------------------------------------------------------------

    // メインループ内の実行
    public bool ExecuteSequence()
    {
        // 終わったらfalseで返してね
        bool iscontinue = true;

        // シーケンスタームは
        if (m_SeqTerm)
        {
            // After END, the clock stops and no further commands are picked; only the wait counts
            // down.
            m_SeqTermWait -= GameData.deltaTime;
            if (m_SeqTermWait <= 0)
            {
                // An END value of 2, for example, ends the sequence about 2 seconds of deltaTime
                // later.
                return false;
            }
        }
        else
        {
            m_SeqTime += GameData.deltaTime;
            PVSeqItems si;
            // PickItem is called until it returns null, so every command due by the current time
            // runs in this call, even after a long frame.
            while ((si = m_PVSeq.PickItem(m_SeqTime)) != null)
            {
                SeqCmdExec(si);
            }
        }

        // Stays true; only the end of the END wait returns false.
        return iscontinue;
    }

    // シーケンスコマンド実行
    private PVSeqItems.PVSeqCMD SeqCmdExec(PVSeqItems _item)
    {

        // Raw m_cmd is cast without checking, and unknown values fall to default and do nothing.
        PVSeqItems.PVSeqCMD cmd = (PVSeqItems.PVSeqCMD)_item.m_cmd;

        switch (cmd)
        {
            case PVSeqItems.PVSeqCMD.END:
                // タームを設定したらとりあえず終了まで帰ってね
                m_SeqTerm = true;
                // Other items due at the same time still run in the current drain loop, because
                // the loop keeps picking until null.
                m_SeqTermWait = _item.m_value;
                break;
            case PVSeqItems.PVSeqCMD.FADE_OUT:
                // フェードアウト				<0.SwitchTo1111111100>
                if (!m_MiniGameMode)
                {
                    m_SceneObject.IsActiveTouch = false;
                    Fade.Instance.FadeOutNoLogo(Fade.DefaultTime());
                }
                break;
            case PVSeqItems.PVSeqCMD.FADE_IN:
                // フェードイン				<0.SwitchTo2222222200>

                m_SceneObject.IsActiveTouch = true;
                Fade.Instance.FadeInNoLogo(Fade.DefaultTime());
                break;
            case PVSeqItems.PVSeqCMD.ACAM:
                // カメラアニメーションカット	<0.SwitchTo%d>
                if (!m_PVEditMode)
                {
                    m_PVCamera.ActiveCamera(true);

                    m_MainCamera.ActiveCamera(false);
                    m_LookCamera.ActiveCamera(false);

                    // m_value is passed as the animation number.
                    m_PVCamera.PlayAnimation(_item.m_value);
                }
                break;
            case PVSeqItems.PVSeqCMD.LCAM:
                // LookAtカメラアニメーションカット	<0.SwitchToLAnm%d-%d>
                if (!m_PVEditMode)
                {
                    m_PVCamera.ActiveCamera(false);

                    m_MainCamera.ActiveCamera(false);
                    m_LookCamera.ActiveCamera(true);

                    // m_value packs two numbers: the bits above the low byte give the clip and the
                    // low byte gives the camera, so 0x0305 plays clip 3 on camera 5; clip 0 stops
                    // the animation instead.
                    int motCam = _item.m_value >> 8;

                    if (motCam != 0)
                    {
                        // 通常アニメ再生
                        m_LookCamera.PlayAnimation(motCam, (_item.m_value & 0x00FF));
                    }
                    else
                    {
                        // static
                        m_LookCamera.StopAnimation();
                    }


                }
                break;
            case PVSeqItems.PVSeqCMD.SCAM:
                // 固定カメラ切替				<0.SwitchTo4%d>
                if (!m_PVEditMode)
                {
                    m_PVCamera.ActiveCamera(false);

                    m_MainCamera.ActiveCamera(true);
                    m_LookCamera.ActiveCamera(false);

                    m_MainCamera.SwitchCamera(_item.m_value);
                }

                break;
            case PVSeqItems.PVSeqCMD.MOTION:
                // モーションの再生				<0.SwitchTo5%d>
                MainActor().MotionPlay(_item.m_value);
                break;
            case PVSeqItems.PVSeqCMD.BGMPLAY:
                // BGM再生							<0.SwitchTo600000>
                m_SceneObject.PlayBGM();
                m_bBGMStart = true;
                break;
            case PVSeqItems.PVSeqCMD.BGMSTOP:
                // BGM停止							<0.SwitchTo601000>
                m_SceneObject.StopBGM();
                m_bBGMStart = false;
                break;
            case PVSeqItems.PVSeqCMD.TITLE_ON:
                // タイトル文字表示				<0.SwitchTo800000>
                GetPVTitleBGSprite().OpenAnime();
                break;
            case PVSeqItems.PVSeqCMD.TITLE_OFF:
                // タイトル文字非表示			<0.SwitchTo801000>
                GetPVTitleBGSprite().CloseAnime();
                break;
            case PVSeqItems.PVSeqCMD.FACIAL_EYE:
                // 表情 目						<0.SwitchTo7%d000%d>
                // 表情の取得
                WA2Actress.FacialExpressionType newExpEye = (WA2Actress.FacialExpressionType)_item.m_value;
                // The mouth expression is saved before and written back after, so an eye command
                // leaves the mouth as it was.
                WA2Actress.FacialExpressionType oldExpMouth = MainActor().ExpressionMouth;
                MainActor().Expression = newExpEye;
                MainActor().ExpressionMouth = oldExpMouth;
                break;
            case PVSeqItems.PVSeqCMD.FACIAL_MOUTH:
                // 表情 口						<0.SwitchTo8%d000%d>
                MainActor().ExpressionMouth = (WA2Actress.FacialExpressionType)_item.m_value;

                break;
            case PVSeqItems.PVSeqCMD.FACIAL_TALK:
                // 表情 触れさせていない口		<0.SwitchTo4%d000000>
                bool isNoTouchMouth = true;
                // Any non-zero value turns Talk on.
                if (_item.m_value == 0)
                {
                    isNoTouchMouth = false;
                }
                MainActor().Talk = isNoTouchMouth;

                break;
            case PVSeqItems.PVSeqCMD.FACIAL_SET_EYE:
                // 表情 目 表情固定				<0.SwitchTo9%d000%d>
                MainActor().SetEyeIndex(_item.m_value);

                break;
            case PVSeqItems.PVSeqCMD.FACIAL_SET_MOUTH:
                // 表情 口 表情固定				<0.SwitchTo9%d000%d>
                MainActor().Talk = false;
                MainActor().SetMouthIndex(_item.m_value);

                break;
            case PVSeqItems.PVSeqCMD.EFE_ON:
                // PV演出 オン <0.SwitchTo1%d0000>
                if (m_PVEffects != null)
                {
                    // m_value is a 1-based effect number, so a number above the created count is
                    // ignored.
                    if (m_PVEffects.Length > _item.m_value - 1)
                    {
                        m_PVEffects[_item.m_value - 1].GetComponent<EffectPSMan>().StartEffect();
                    }
                }


                break;
            case PVSeqItems.PVSeqCMD.EFE_OFF:
                // PV演出 オフ <0.SwitchTo0%d0000>
                if (m_PVEffects != null)
                {
                    if (m_PVEffects.Length > _item.m_value - 1)
                    {
                        m_PVEffects[_item.m_value - 1].GetComponent<EffectPSMan>().StopEffect();
                    }
                }


                break;
            case PVSeqItems.PVSeqCMD.SE_ON:
                // SEデータ 通常 
                GameData.Instance.SE_Play(_item.m_value);
                break;
            case PVSeqItems.PVSeqCMD.SE_LOOP_ON:
                // SEデータ ループSEデータ
                GameData.Instance.SE_Play_Loop(_item.m_value);
                break;
            case PVSeqItems.PVSeqCMD.SE_OFF:
                // SEデータ 停止
                GameData.Instance.SE_Stop(_item.m_value);
                break;

            default:
                break;
        }
        // ExecuteSequence discards this return value.
        return cmd;
    }

    //-------------------------------------
    public void EPV_SwitchRandomAnimationCamera(int _camID)
    {
        // Integer Random.Range excludes its maximum, so the clip number runs from 1 to clip count
        // minus 1.
        _EPV_SwitchCamera(_camID, UnityEngine.Random.Range(1, m_LookCamera.GetBaseClipCount()), null);
    }

    //-------------------------------------
    public void EPV_SwitchRandomAnimationNearCamera(int _camID)
    {
        // Always plays clip 10, aiming at m_LookAtObject.
        _EPV_SwitchCamera(_camID, 10, m_LookAtObject.transform);
    }

    //-------------------------------------
    public void EPV_SwitchCamera(int _camID, int _animeClipNum)
    {
        _EPV_SwitchCamera(_camID, _animeClipNum, null);
    }

    //-------------------------------------
    private void _EPV_SwitchCamera(int _camID, int _animeClipNum, Transform _lookObject)
    {
        // The other cameras are switched off only when the look camera is not already active.
        if (m_LookCamera.IsActiveCamera() == false)
        {
            m_PVCamera.ActiveCamera(false);

            m_MainCamera.ActiveCamera(false);
            m_LookCamera.ActiveCamera(true);
        }

        // The look point is reset on every call, so a previous target never carries over, and a
        // null _lookObject leaves it reset.
        m_LookCamera.ResetLookatPoint();
        if (_lookObject != null)
        {
            m_LookCamera.SetLookatPoint(_lookObject, false);
        }

        m_LookCamera.ResetLookAtAnimationPlayer();
        // Clip 0 stops the animation instead of playing, matching LCAM.
        if (_animeClipNum != 0)
        {
            m_LookCamera.PlayAnimation(_animeClipNum, _camID);
        }
        else
        {
            m_LookCamera.StopAnimation();
        }
		        
    }

    //-------------------------------------
    public void EPV_SwitchCamera1st(int _camID)
    {
        if (m_LookCamera.IsActiveCamera() == false)
        {
            m_PVCamera.ActiveCamera(false);

            m_MainCamera.ActiveCamera(false);
            m_LookCamera.ActiveCamera(true);
        }
        // Switches views directly, without resetting the look point or the animation player.
        m_LookCamera.SwitchCamera(_camID);
    }

    public void EPV_MoveCamStart(bool _enable)
	{
        // Sets the mode flag, then resets always-look-at; m_StageEffects must exist for the
        // DisplayOn call below.
        m_LookCamera.LookAtAnimationPlayerMode = _enable;

        //-----
		// 視点再生中はターゲットの注視位置へのスロー回転を切る
		m_LookCamera.ResetAlwaysLookAt();

		//-----
		m_StageEffects.DisplayOn();
	}

    //-------------------------------------
    public void EPV_SwitchZoomCamera(int _camID, int _animeClipNum)
    {
        if (m_LookCamera.IsActiveCamera() == false)
        {
            m_PVCamera.ActiveCamera(false);

            m_MainCamera.ActiveCamera(false);
            m_LookCamera.ActiveCamera(true);
        }

        m_LookCamera.ResetLookatPoint();
        // For zoom-out clips, true is passed to SetLookatPoint and both stage effect displays are
        // turned off.
        bool zoomOut = PVEdit.IsZoomOutMotionClip(_animeClipNum);
        m_LookCamera.SetLookatPoint(m_LookAtZoomObject.transform, zoomOut);
        if (zoomOut)
        {
            m_StageEffects.DisplayOff(true);
            m_StageEffects.DisplayOff(false);
        }

        m_LookCamera.ResetLookAtAnimationPlayer();
        if (_animeClipNum != 0)
        {
            m_LookCamera.PlayAnimation(_animeClipNum, _camID);
        }
        else
        {
            m_LookCamera.StopAnimation();
        }

    }


    //------
    public WA2Actress MainActor()
    {
        // Returns null before the Actor step or after ResourceFree; callers here dereference it
        // directly, so they need a loaded actor.
        if (m_Actor != null)
            return m_Actor.GetComponent<WA2Actress>();
        return null;
    }

}

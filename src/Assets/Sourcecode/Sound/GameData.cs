/*
 * Acts as a scene-wide helper that reads and updates the save payload held by CoreData: item
 * ownership, event flags, WP, favorability and how many illustrations WP unlocks. It also starts
 * asynchronous scene loads. For sound, it keeps one static table of 16 slots that all instances
 * share. Each sound or voice request takes the first free slot, instantiates the OneShot prefab
 * there and passes the slot index as the handle. The slot is freed only when
 * SEObjectMessagePlayEnd or SEObjectMessagePlayEndClipFree is called with that handle. Stop calls
 * only set a request flag on the playing objects. BGM calls are forwarded to
 * BGMController.Manager, and the last started number is remembered for the loop-stop helpers.
 */
using UnityEngine;
using System.Collections;
using static WA2Data;

public class GameData : MonoBehaviour {
    public const int FavorableLevelMax = 4;

    /// <summary>
    /// Prefab cloned for every sound effect or voice; it must carry a OneShot component.
    /// </summary>
    public GameObject OneShot;
    /// <summary>
    /// The most recent asynchronous load; it stays null until the first SceneChange, and
    /// IsSceneLoadComplite reads it.
    /// </summary>
    static AsyncOperation mSceneLoadObject = null;
    static public SceneType nextSceneType;

    /// <summary>
    /// Number of the BGM last started through BGM_Play or BGM_FadeIn; 0 means none is tracked.
    /// </summary>
    private int m_LastPlayNum;

    public static int Bgm_Fade_No = 0;

    /// <summary>
    /// Size of the slot table; it is read when the static array below is created, so changing it
    /// later does not resize that array.
    /// </summary>
    public static int sSEMAX = 16;  // 重複できる最大
    static GameObject[] sSEList = new GameObject[sSEMAX];

    // シングルトン用の実態(かならず１つ)
    static GameData mInstance = null;

    //---------------------------------------
    // インスタンス取得
    public static GameData Instance
    {
        get
        {
            return mInstance;
        }
    }

    #region easy c#
    public static float deltaTime 
    {
        get { return Time.deltaTime; } 
    }

    public static System.DateTime DateTimeNow
    {
        get { return System.DateTime.Now; }
    }
    #endregion

    #region player character
    //PlayerCharacter
    public CharacterType PlayCharacter
    {
        get { return CoreData.Instance.GetSaveData.GetPayload.SaveSlot; }
    }
    #endregion

    #region Item
    public static bool IsHaveItem(StoreManager.ProductType _type, int _id, ref AcPurchaseData.InPurchaseData _ipd)
    {
        // SaleType 0 always counts as owned, and 2 counts as owned only while the April password
        // flag is set. Any other sale type is checked against the store by product type, and a
        // product type not listed below gives false.
        bool have_item = false;
        
        //WP
        if (_ipd.SaleType == 0)
        {
            have_item = true;
        }
        //エープリルバージョン
        else if (_ipd.SaleType == 2)
        {
            if (CoreData.Instance.GetSaveData.GetPayload.IsFlag(Payload.PayloadFlags.AprilPasswordItems))
                have_item = true;
        }
        else
        {
            switch (_type)
            {
                //和紗服購入情報取得
                case StoreManager.ProductType.ClothesKazusa:
                    have_item = StoreManager.Instance.IsClothesKazusa(_id);
                    break;
                //刹奈服購入情報取得
                case StoreManager.ProductType.ClothesSetuna:
                    have_item = StoreManager.Instance.IsClothesSetuna(_id);
                    break;
                //和紗髪飾り購入情報取得
                case StoreManager.ProductType.HeadAccessoryKazusa:
                    have_item = StoreManager.Instance.IsHeadAccessoryKazusa(_id);
                    break;
                //刹奈髪飾り購入情報取得
                case StoreManager.ProductType.HeadAccessorySetuna:
                    have_item = StoreManager.Instance.IsHeadAccessorySetuna(_id);
                    break;
                //和紗顔飾り購入情報取得
                case StoreManager.ProductType.FaceAccessoryKazusa:
                    have_item = StoreManager.Instance.IsFaceAccessoryKazusa(_id);
                    break;
                //刹奈顔飾り購入情報取得
                case StoreManager.ProductType.FaceAccessorySetuna:
                    have_item = StoreManager.Instance.IsFaceAccessorySetuna(_id);
                    break;
                //和紗プレゼント用服購入情報取得
                case StoreManager.ProductType.PVKazusa:
                    have_item = StoreManager.Instance.IsPVKazusa(_id);
                    break;
                //刹奈プレゼント用服購入情報取得
                case StoreManager.ProductType.PVSetuna:
                    have_item = StoreManager.Instance.IsPVSetuna(_id);
                    break;
                //2D背景購入情報取得
                case StoreManager.ProductType.BG2D:
                    have_item = StoreManager.Instance.IsBG2D(_id);
                    break;
                //3D背景購入情報取得
                case StoreManager.ProductType.BG3D:
                    have_item = StoreManager.Instance.IsBG3D(_id);
                    break;
                //エフェクト飾り購入情報取得
                case StoreManager.ProductType.Effect:
                    have_item = StoreManager.Instance.IsEffect(_id);
                    break;
                //PC情報取得
                case StoreManager.ProductType.PVEdit:
                    have_item = StoreManager.Instance.IsPVEdit(_id);
                    break;
                //SPT情報取得
                case StoreManager.ProductType.Spt:
                    have_item = StoreManager.Instance.IsSpt(_id);
                    break;
            }
        }
        return have_item;
    }

    /// <summary>
    /// Returns, in list order, the character's products that IsHaveItem reports as owned, using
    /// each entry's own ID.
    /// </summary>
    public static System.Collections.ArrayList GetHaveItems(StoreManager.ProductType product_type, CharacterType chara_type, AcPurchaseData purchase)
    {
        System.Collections.ArrayList vec = new System.Collections.ArrayList();
        System.Collections.ArrayList tmp = purchase.ProductList(chara_type);
        for (int i = 0; i < tmp.Count; ++i)
        {
            // The ArrayList holds boxed entries, so this cast gives a local copy that IsHaveItem
            // receives by ref.
            var ipd = (AcPurchaseData.InPurchaseData)tmp[i];
            if (IsHaveItem(product_type, ipd.ID, ref ipd))
                vec.Add(ipd);
        }
        return vec;
    }
    #endregion

    #region Event
    public static void SetEventDeliveryItems(Payload.PayloadFlags _flag)
    {
        CoreData.Instance.GetSaveData.GetPayload.SetFlag(_flag);
    }

    public static bool IsEventDelivery(Payload.PayloadFlags _flag)
    {
        return CoreData.Instance.GetSaveData.GetPayload.IsFlag(_flag);
    }
    #endregion

    #region WP
    public float CalcWP(int _WP_offset)
    {
        // Adds the offset directly to the saved WP, which may be negative, and then returns the
        // value CoreData reports.
        CoreData.Instance.GetSaveData.GetPayload.WP += _WP_offset;
        return CoreData.Instance.WP;
    }
    #endregion

    #region Favorable
    //-----------------------------------------------
    //! 好感度
    //-----------------------------------------------
    public int Favorable 
    {
        get { return CoreData.Instance.GetSaveData.GetPayload.GetPlayData().Favorable; }
    }

    public void SetFavorable(int _favorable)
    {
        PlayData pd = CoreData.Instance.GetSaveData.GetPayload.GetPlayData();
        pd.Favorable = _favorable;
    }

    //! 好感度変更
    public int CalcFavorable(int _favorable_offset)
    {
        PlayData pd = CoreData.Instance.GetSaveData.GetPayload.GetPlayData(); 
        int favorable = pd.Favorable;

        favorable = favorable + _favorable_offset;
        
        // Clamps the result to 0..4000; for example, 3900 plus 300 stores 4000, and 200 minus 500
        // stores 0.
        if (favorable < 0)
            favorable = 0;
        else if (favorable > 4000)
            favorable = 4000;

        pd.Favorable = favorable;
          
        return favorable;
    }

    //-----------------------------------------------
    //! 好感度ランクを返す
    //-----------------------------------------------
    public int FavorableLevel 
    {
        get {
            PlayData pd = CoreData.Instance.GetSaveData.GetPayload.GetPlayData(); 
            // Maps favorability in steps of 1000 onto levels 1 to 4 (FavorableLevelMax); for
            // example, 2500 gives level 3, and 3000 or more gives level 4.
            if (pd.Favorable >= 3000)     return 4;
            if (pd.Favorable >= 2000)     return 3;
            if (pd.Favorable >= 1000)     return 2;
            return 1;
        }
    }
    #endregion

    #region ill
    //--------------------------------------
    // しおり閲覧可否
    //--------------------------------------
    private int[] GetIllustViewCheckWPList()
    {
        // WP thresholds in ascending order; entry n is the WP needed to view illustration n, and
        // there are 27 entries.
        int[] iIllustViewCheckWPList = new int[]{ 
            1000, 
            3000, 
            5000, 
            8000, 
            11000, 
            15000, 
            19000, 
            24000, 
            28000, 
            33000, 
            38000, 
            44000, 
            50000, 
            57000, 
            64000, 
            72000, 
            80000, 
            90000, 
            100000, 
            115000, 
            130000, 
            150000, 
            170000, 
            200000, 
            230000, 
            260000, 

            300000 
        };
        return iIllustViewCheckWPList;
    }

    public int ViewableIllustWP(int no)
    {
        // A negative number needs no WP. The number must be below the table length of 27, because
        // no upper check is made.
        if (no < 0) return 0;
        int[] iIllustViewCheckWPList = GetIllustViewCheckWPList();
        int wp = iIllustViewCheckWPList[no];
        iIllustViewCheckWPList = null;
        return wp;
    }
    
    //! wpから閲覧可能な枚数を返す
    public int ViewableIllust
    {
        get
        {
            int idx = 0;
            int wp = CoreData.Instance.WP;

            int[] iIllustViewCheckWPList = GetIllustViewCheckWPList();

            // Counts how many thresholds, starting at the first, are met; the table ascends, so
            // the first miss ends the count. For example, 12000 WP meets 1000 through 11000 and
            // gives 5, and the result can be at most 27.
            for (int i = 0; i < iIllustViewCheckWPList.Length; ++i){
                if (wp >= iIllustViewCheckWPList[i])
                    ++idx;
                else
                    break;
            }

            iIllustViewCheckWPList = null;

            return idx;
        }
    }
    #endregion

    //---------------------------------------

    private void Awake()
    {
        mInstance = this;
    }

    //! 表示側から呼び出されるデストラクタ的何か
    void OnDestroy()
    {
    }

    //---------------------------------------

    public static void SceneChange(SceneType scene_type, BaseScene scene)
    {
        // Lets the BGM manager react to the scene change before the next scene starts loading.
        SoundManager BGMManager = BGMController.Manager;
        if (BGMManager != null)
            BGMController.Manager.SceneChange(false);

        //次にロードするシーンのタイプを保存しておく
        CoreData.Instance.beforeSceneType = scene.sceneType;
        nextSceneType = scene_type;
        SceneChange(nextSceneType);
    }

    static void SceneChange(SceneType scene)
    {
        // The enum name is used as the scene name. The top scene loads "Title", and an iPhone5
        // build adds "5"; for example, SceneTypeTop on an iPhone5 build loads "Title5".
        string str = scene.ToString();

        //出だしだけタイトルからきてしまう
        if (scene == SceneType.SceneTypeTop)
        {
            str = "Title";
        }

        // ゲームシーン
        if (CoreData.BuildType == BaseScene.SceneBuildType.iPhone5)
        {
            str = str + "5";
        }
 
        if (Debug.isDebugBuild) Debug.Log("SceneChange = " + str);
        // The event manager is cleared before the new scene starts loading.
        EventManager.Instance.Clear();
        mSceneLoadObject = Application.LoadLevelAsync(str);
    }

    public bool IsSceneLoadComplite()
    {
        if (mSceneLoadObject != null)
        {
            return mSceneLoadObject.isDone;
        }
        // With no load ever started, this reports that loading is complete.
        return true;
    }

    //----------------------------------------------
    // 実際のセーブ処理
    public void GameSave()
    {
        // Stamps the play data with the current local time, in DateTime.ToBinary form, before
        // writing the save.
        CoreData.Instance.GetSaveData.GetPayload.GetPlayData().SaveDateTime = System.DateTime.Now.ToBinary();
        CoreData.Instance.GetSaveData.Save();
    }


    // 空いているSEスロットの取得
    // 空きが無い場合は-1が帰ってくる
    static private int BlankSEListIndex()
    {
        int index = -1;

        // Returns the lowest null slot; slots become null again only through the two
        // SEObjectMessage callbacks.
        for (int i = 0; i < sSEMAX; i++)
        {
            if (sSEList[i] == null)
            {
                return i;
            }
        }
        return index;
    }


    private OneShot _SE_Play(int se_num, int hdl)
    {
        // Only creates and configures the object; callers adjust fields and then call PlayStart
        // themselves.
        GameObject se_object = (GameObject)Instantiate(OneShot);
        OneShot oneshot = se_object.GetComponent<OneShot>();

        // 再生開始
        oneshot.iSeNo = se_num;
        // Defaults are no loop with volume and pitch at 0; the pitch and pan variants set volume
        // to 1 themselves.
        oneshot.iLoopF = 0;
        oneshot.fVolume = 0.0f;
        oneshot.fPitch = 0.0f;

        // 再生終了したかどうかを知るためにハンドラを伝える
        oneshot.hdl = hdl;

        // SE終了の何かをやるには必要
        oneshot.gameDataObject = gameObject;


        return oneshot;
    }

    private int lSE_Play(int se_num)
    {

        // 空いている部分を検索して空きがあれば場所を返す。無い場合は-1を返す
        int no = BlankSEListIndex();

        // When all 16 slots are busy, nothing is instantiated and -1 is returned, and each caller
        // then skips playback.
        if (no >= 0)
        {
            // Strugの作成
            GameObject oneshot = _SE_Play(se_num, no).gameObject;

            // スタックの操作
            sSEList[no] = oneshot;
        }
        return no;
    }

    //　SE専用の読み込みパターン
    public int SE_Play(int se_num)
    {
        int no = lSE_Play(se_num);

        if (no >= 0)
        {
            sSEList[no].GetComponent<OneShot>().PlayStart();
        }
        return no;
    }

    public int SE_PlayA(int se_num)
    {
        int no = lSE_Play(se_num);

        if (no >= 0)
        {
            // The A variants differ only in setting isResourceNoRelease before starting.
            sSEList[no].GetComponent<OneShot>().isResourceNoRelease = true;
            sSEList[no].GetComponent<OneShot>().PlayStart();
        }
        return no;
    }

    //　SE専用の読み込みパターン
    public int SE_Play(int se_num, float pitch)
    {
        int no = lSE_Play(se_num);

        if (no >= 0)
        {
            sSEList[no].GetComponent<OneShot>().fPitch = pitch;
            sSEList[no].GetComponent<OneShot>().fVolume = 1.0f;
            // The pitched variants use loop mode 2, so SE_Stop_Loop, which matches only mode 1,
            // does not stop them; SE_Stop by number does.
            sSEList[no].GetComponent<OneShot>().iLoopF = 2;
            sSEList[no].GetComponent<OneShot>().PlayStart();
        }

        return no;
    }

    //　SE専用の読み込みパターン
    public int SE_PlayA(int se_num, float pitch)
    {
        int no = lSE_Play(se_num);

        if (no >= 0)
        {
            sSEList[no].GetComponent<OneShot>().fPitch = pitch;
            sSEList[no].GetComponent<OneShot>().fVolume = 1.0f;
            sSEList[no].GetComponent<OneShot>().iLoopF = 2;
            sSEList[no].GetComponent<OneShot>().isResourceNoRelease = true;
            sSEList[no].GetComponent<OneShot>().PlayStart();
        }

        return no;
    }

    //　SE専用の読み込みパターン
    public int SE_PlayPan(int se_num, float pan)
    {
        int no = lSE_Play(se_num);

        if (no >= 0)
        {
            sSEList[no].GetComponent<OneShot>().fPan = pan;
            sSEList[no].GetComponent<OneShot>().fVolume = 1.0f;
            sSEList[no].GetComponent<OneShot>().PlayStart();
        }

        return no;
    }

    //　SE専用の読み込みパターン
    public int SE_PlayPanA(int se_num, float pan)
    {
        int no = lSE_Play(se_num);

        if (no >= 0)
        {
            sSEList[no].GetComponent<OneShot>().fPan = pan;
            sSEList[no].GetComponent<OneShot>().fVolume = 1.0f;
            sSEList[no].GetComponent<OneShot>().isResourceNoRelease = true;
            sSEList[no].GetComponent<OneShot>().PlayStart();
        }

        return no;
    }

    public OneShot lSE_Play_Loop(int se_num)
    {
        int no = lSE_Play(se_num);

        if (no >= 0)
        {
            OneShot oneshot = sSEList[no].GetComponent<OneShot>();
            // Marks the sound as looping without starting it; SE_Play_Loop and SE_Env_Play call
            // PlayStart after setting their own flags.
            oneshot.iLoopF = 1;
            return oneshot;
        }

        return null;
    }
    // ループで再生を始める
    public OneShot SE_Play_Loop(int se_num)
    {
        OneShot os = lSE_Play_Loop(se_num);
        if (os != null)
        {
            os.PlayStart();
            return os;
        }

        return null;
    }

    // 停止
    public void SE_Stop(int se_num)
    {
        // Requests a stop on every slot playing this number, voices included, because voices also
        // store their number in iSeNo; the slot itself stays occupied until a callback frees it.
        for (int i = 0; i < sSEMAX; i++)
        {
            if (sSEList[i] != null)
            {
                OneShot os = sSEList[i].GetComponent<OneShot>();
                if (os.iSeNo == se_num)
                {
                    os.reqSEStop = true;
                }
            }
        }
    }

    // ループ停止
    public void SE_Stop_Loop()
    {
        for (int i = 0; i < sSEMAX; i++)
        {
            if (sSEList[i] != null)
            {
                OneShot os = sSEList[i].GetComponent<OneShot>();
                if (os.iLoopF == 1)
                {
                    os.reqSEStop = true;
                }
            }
        }
    }

    // ループ停止
    public void SE_Stop_Loop(int se_num)
    {
        for (int i = 0; i < sSEMAX; i++)
        {
            if (sSEList[i] != null)
            {
                OneShot os = sSEList[i].GetComponent<OneShot>();
                if (os.iLoopF == 1 && os.iSeNo == se_num)
                {
                    os.reqSEStop = true;
                }
            }
        }
    }

    //　再生中かどうかの判定
    public bool SE_IsStop(int se_num)
    {
        // Returns true only when no occupied slot holds this number; a sound that has been asked
        // to stop still counts as playing until its slot is freed.
        for (int i = 0; i < sSEMAX; i++)
        {
            if (sSEList[i] != null)
            {
                OneShot os = sSEList[i].GetComponent<OneShot>();
                if (os.iSeNo == se_num)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public void SEObjectMessagePlayEnd(int hdl)
    {
        // Frees the slot without touching its clip.
        sSEList[hdl] = null;
    }
    
    public void SEObjectMessagePlayEndClipFree(int hdl)
    {
        if (sSEList[hdl] != null)
        {
            OneShot os = sSEList[hdl].GetComponent<OneShot>();
            if (os.audio.clip != null)
            {
                // The clip is unloaded only if no other occupied slot of the same kind (voice,
                // environment or plain sound) uses the same number. For example, with plain sound
                // 5 in slots 2 and 7, ending slot 2 keeps the clip for slot 7.
                bool release_flag = true;
                if (os.isVoice == true)
                {
                    for (int i = 0; i < sSEMAX; i++)
                    {
                        if (i != hdl && sSEList[i] != null)
                        {
                            OneShot check_os = sSEList[i].GetComponent<OneShot>();
                            if (check_os.isVoice == true)
                            {
                                if (check_os.iSeNo == os.iSeNo)
                                {
                                    release_flag = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (os.isSEEnvironment == true)
                {
                    for (int i = 0; i < sSEMAX; i++)
                    {
                        if (i != hdl && sSEList[i] != null)
                        {
                            OneShot check_os = sSEList[i].GetComponent<OneShot>();
                            if (check_os.isSEEnvironment == true)
                            {
                                if (check_os.iSeNo == os.iSeNo)
                                {
                                    release_flag = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < sSEMAX; i++)
                    {
                        if (i != hdl && sSEList[i] != null)
                        {
                            OneShot check_os = sSEList[i].GetComponent<OneShot>();
                            if (check_os.isSEEnvironment == false && check_os.isVoice == false)
                            {
                                if (check_os.iSeNo == os.iSeNo)
                                {
                                    release_flag = false;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (release_flag == true) Resources.UnloadAsset(os.audio.clip);
            }
            // The clip reference is cleared and the slot is freed whether or not the asset was
            // unloaded.
            os.audio.clip = null;

            sSEList[hdl] = null;

        }
    }

    public OneShot SE_Env_Play(int se_env_num)
    {
        OneShot os = lSE_Play_Loop(se_env_num);
        if (os != null)
        {
            // The environment flag makes SEObjectMessagePlayEndClipFree compare this sound only
            // against other environment sounds.
            os.isSEEnvironment = true;
            os.PlayStart();
        }

        return os;
    }

    public void SE_Env_Stop(int se_env_num)
    {
        SE_Stop_Loop(se_env_num);
    }

    public void VoicePlay(int voice_num,uint id)
    {
        int no = lSE_Play(voice_num);

        if (no >= 0)
        {
            // Runs after the slot is taken but before the new object is marked as a voice, so only
            // older voices with this id are asked to stop, and one voice per id keeps playing.
            // With no free slot, the old voice continues.
            VoiceStop(id);
            OneShot os = sSEList[no].GetComponent<OneShot>();
            os.VoiceID = id;
            os.isVoice = true;
            os.PlayStart();
        }
    }



    public void VoicePlayA(int voice_num, uint id)
    {
        int no = lSE_Play(voice_num);

        if (no >= 0)
        {
            VoiceStop(id);
            OneShot os = sSEList[no].GetComponent<OneShot>();
            os.VoiceID = id;
            os.isVoice = true;
            os.isResourceNoRelease = true;
            os.PlayStart();
        }
    }

    public void VoicePlayDirect(int voice_num, int res_type)
    {
        int no = lSE_Play(voice_num);

        if (no >= 0)
        {
            OneShot os = sSEList[no].GetComponent<OneShot>();
            // The resource type also serves as the voice id, and existing voices with that id are
            // not stopped first.
            os.VoiceID = (uint)res_type;
            os.isVoice = true;
            os.iVoiceResourceType = res_type;
            os.PlayStart();
        }
    }


    public bool IsVoiceStop(uint id)
    {
        for (int i = 0; i < sSEMAX; i++)
        {
            if (sSEList[i] != null)
            {
                OneShot os = sSEList[i].GetComponent<OneShot>();
                if (os.isVoice == true && os.VoiceID == id)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public bool IsVoiceStop(int voice_num, uint id)
    {
        for (int i = 0; i < sSEMAX; i++)
        {
            if (sSEList[i] != null)
            {
                OneShot os = sSEList[i].GetComponent<OneShot>();
                if (os.isVoice == true && os.VoiceID == id && os.iSeNo == voice_num)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Reports the first matching voice in slot order, or -1 and false when none is found.
    /// </summary>
    public bool GetPlayVoice(out int voice_num, uint id)
    {
        for (int i = 0; i < sSEMAX; i++)
        {
            if (sSEList[i] != null)
            {
                OneShot os = sSEList[i].GetComponent<OneShot>();
                if (os.isVoice == true && os.VoiceID == id)
                {
                    voice_num = os.iSeNo;
                    return true;
                }
            }
        }
        voice_num = -1;
        return false;
    }

    //-------------------------------------------------
    //! ボイス停止
    //-------------------------------------------------
    public void VoiceStop(uint id){
	    for (int i=0;i<sSEMAX;i++){
		    if (sSEList[i] != null){
                OneShot os = sSEList[i].GetComponent<OneShot>();
                if( os.isVoice == true && os.VoiceID == id ){
				    os.reqSEStop = true;
			    }
		    }
	    }
    }

    //-------------------------------------------------
    //! ボイス全停止
    //-------------------------------------------------
    public void VoiceAllStop(){
        for (int i = 0; i < sSEMAX; i++)
        {
		    if (sSEList[i] != null){
                OneShot os = sSEList[i].GetComponent<OneShot>();
                if( os.isVoice == true ){
				    os.reqSEStop = true;
			    }
		    }
	    }
    }

    //-------------------------------------------------
    //! BGM再生
    //-------------------------------------------------
    public void BGM_Play(int iNo){
		// CreateSound returns -1 on failure; in that case nothing is started and the tracked
		// number is kept.
		if(BGMController.Manager.CreateSound(iNo, false) != -1){
			BGMController.Manager.StartSound(iNo);
			m_LastPlayNum = iNo;
		}
    }

    //-------------------------------------------------
    //! BGMを繰り返して再生
    //-------------------------------------------------
    public void BGM_Play_Loop(int iNo){
        // Identical to BGM_Play; looping is not requested separately here.
        BGM_Play(iNo);
    }

    //-------------------------------------------------
    //! BGMをフェードインして再生
    //-------------------------------------------------
    public void BGM_FadeIn(int iNo, float max_time){
		if(BGMController.Manager.CreateSound(iNo, false) != -1){
        	BGMController.Manager.FadeStartSound(iNo,max_time);
			m_LastPlayNum = iNo;
		}
    }

    public void BGM_FadeOut(int iNo, float attenuation_time = 1.50f)
    {
        BGMController.Manager.FadeOutSound(iNo, attenuation_time);
        // Tracking is cleared whichever number was faded.
        m_LastPlayNum = 0;
    }

    //-------------------------------------------------
    //! BGM停止
    //-------------------------------------------------
    public void BGM_Stop(int iNo){
        BGMController.Manager.StopSound(iNo);
		// Stops and then destroys the sound, so the same number needs CreateSound again through
		// BGM_Play before it can restart.
		BGMController.Manager.DestroySound(iNo);
		m_LastPlayNum = 0;
    }
    //-------------------------------------------------
    //! 繰り返しBGM停止
    //-------------------------------------------------
    public void BGM_Stop_Loop(){
		// Because 0 means nothing is tracked, a BGM numbered 0 is never stopped through this
		// overload.
		if(m_LastPlayNum != 0){
        	BGM_Stop(m_LastPlayNum);
		}
    }
    //-------------------------------------------------
    //! 繰り返しBGM停止
    //-------------------------------------------------
    public void BGM_Stop_Loop(int iNo){
        BGM_Stop(iNo);
    }
}

/*
 * Runs a selection screen where the play character's clothes, head and face accessories,
 * background stage and music are chosen from owned purchase lists. Initialize fills one list per
 * CoordinateType from the parent PVSelectScene, picks a starting ID for each category, and sets
 * the menu and background textures. CallButton either switches the active category or steps
 * m_NowNo through that category's list with NextItem or PreItem. Each step writes the new ID into
 * m_CoordinateID and starts a transition that Update advances frame by frame: the carried 3D model
 * slides out and back in, or two background sprites scroll. Touch handlers only record targets,
 * and Update applies them; Save writes the chosen IDs back to the save data.
 */
using UnityEngine;
using System.Collections;
using System;

public class PVSelectController : MonoBehaviour
{
    /// <summary>
    /// The numeric values double as indexes into m_CoordinateID, m_PreCoordinateID and
    /// m_ItemArrays, so they must stay 0 to 4 with no gaps. A new member also needs a slot in both
    /// five-element ID arrays.
    /// </summary>
    enum CoordinateType
    {
        Clothes = 0,
        HeadAccessories = 1,
        FaceAccessories = 2,
        BackGrounds = 3,
        Music = 4,
    }

    /// <summary>
    /// None means no transition is running, and the per-category Update handlers and
    /// UpdatePageButton return early in that case. Pre and Next also choose which way the model or
    /// background slides.
    /// </summary>
    enum ChangeType
    {
        None = 0,
        Pre = 1,
        Next = 2,
    }

    /// <summary>
    /// Phases of a 3D model change. In ObjectOut, m_Carry slides off screen. In Loading, the parent
    /// scene is reloading the actor and nothing moves. In ObjectIn, set by EndLoad3DObject, the
    /// model slides back to x = 0.
    /// </summary>
    enum ObjectLoadState
    {
        ObjectOut = 0,
        Loading = 1,
        ObjectIn = 2,
    }

    public TouchSprite m_RootMenu;
    public TouchSprite m_RootBG1;
    public TouchSprite m_RootBG2;
    public SpriteText m_CoordinateName;
    public SpriteText m_CoordinateNum;

    /// <summary>
    /// A zero start means Clothes, None and ObjectOut.
    /// </summary>
    private CoordinateType m_NowType = 0;
    private ChangeType m_ChangeType = 0;
    private ObjectLoadState m_loadState = 0;

    /// <summary>
    /// Filled with the same starting IDs as m_CoordinateID in Initialize. Save does not read it.
    /// </summary>
    int[] m_PreCoordinateID = { 0, 0, 0, 0, 0 };
    /// <summary>
    /// The currently chosen item ID for each category. NextItem and PreItem write it, and Save
    /// persists it.
    /// </summary>
    int[] m_CoordinateID = { 0, 0, 0, 0, 0 };
    /// <summary>
    /// Holds one ArrayList of AcPurchaseData.InPurchaseData per category. It is sized from the enum
    /// so it keeps the same length, and its slots are null until Initialize runs.
    /// </summary>
    ArrayList[] m_ItemArrays = new ArrayList[Enum.GetValues(typeof(CoordinateType)).Length];
    /// <summary>
    /// Index into m_ItemArrays[m_NowType]. ChangeCoordinateInfo resets it to -1, and
    /// ChangeShowFrame sets it from the lookup of the current ID; it stays -1 when that ID is not
    /// in the list.
    /// </summary>
    int m_NowNo = -1; // 現在のコーディネートの所持品番号

    public GameObject m_3DObject;
    public GameObject m_Carry;

    /// <summary>
    /// When true, ContinueDrag skips the Y-axis spin but still moves the model vertically.
    /// </summary>
    private bool m_YRotLock = false;
    /// <summary>
    /// The last pointer position seen. ContinueDrag measures each frame's delta from it and then
    /// overwrites it.
    /// </summary>
    private Vector3 m_StartRotate = new Vector3();
    /// <summary>
    /// Scaled to a tenth of the requested power and decayed every frame by UpdateRotationCharacter.
    /// </summary>
    private float   m_RotationPower = 0.0f;
    private bool    m_isLeftRotation = true;
    private bool    m_isRotation = false; // キャラが回転処理中か
    private Vector3 m_FirstTouchPos = new Vector3(); // ムービングタッチ時の最初のタッチ位置
    /// <summary>
    /// Base value for SwipeBottomLimit before the actor offset and scale term are added.
    /// </summary>
    private float m_SwipeBottom = -100.0f; // 3Dキャラのスワイプ時の最小Y座標
    /// <summary>
    /// Target position written by ContinueDrag. UpdateMoveCharacter eases only its Y toward it
    /// while m_is3DMove is set.
    /// </summary>
    private Vector3 m_3DToMovePos = new Vector3(); // ムービングタッチ用目的地
    private bool m_is3DMove = false;

    private bool m_isPinch = false;
    /// <summary>
    /// Finger distance from the previous OnPinch call. Each call scales relative to it, so zoom
    /// builds up in small steps.
    /// </summary>
    private float m_PinchDistance = 0.0f;
    /// <summary>
    /// Target scale for UpdateScaleCharacter, already clamped to the pinch limits.
    /// </summary>
    private Vector3 m_3DToScale = new Vector3();

    /// <summary>
    /// Filled only for background changes with exactly two sprites: index 0 is the left one and
    /// index 1 the right one in the slide.
    /// </summary>
    ArrayList m_ScrollArray = new ArrayList();
    public float m_fScrollSpeed = 640.0f;
    public float m_f3DScrollSpeed = 200.0f;
    /// <summary>
    /// Horizontal distance from 0 at which the carried model counts as fully off screen, on either
    /// side.
    /// </summary>
    private float defaultOutPos = 100.0f;

    // 3Dキャラの回転スピード
    public float m_YRotOfs      = 1.0f;
    public float m_XRotOfs      = 1.0f;
    // 3Dキャラのスワイプ時の最大Y座標
    private float m_SwipeTop    = 95.0f;
    /// <summary>
    /// Fraction rate for easing toward the drag target (times 4) and back inside the limits (times
    /// 0.5).
    /// </summary>
    public float m_3DMovePower  = 5.0f;
    public float m_PinchMaxSize = 2.5f;
    public float m_PinchMinSize = 0.5f;
    /// <summary>
    /// Upper Y bound grows with model scale. With m_SwipeTop 95, an actor offset of 0 and scale 1
    /// it is 105; at scale 2.5 it is 120.
    /// </summary>
    private float            SwipeTopLimit
    {
        get
        {
            return m_SwipeTop + ParentScene.m_ActorYofs[(int)GameData.Instance.PlayCharacter] + m_3DObject.transform.localScale.x * 10.0f;
        }
    }
    /// <summary>
    /// Lower Y bound falls as the model grows. With offset 0, scale 1 gives -100, scale 0.5 gives 0
    /// and scale 2.5 gives -400. Over the pinch range 0.5 to 2.5 it always stays below
    /// SwipeTopLimit.
    /// </summary>
    private float            SwipeBottomLimit
    {
        get
        {
            return m_SwipeBottom + ParentScene.m_ActorYofs[(int)GameData.Instance.PlayCharacter] + (1.0f - m_3DObject.transform.localScale.x) * 200.0f;
        }
    }

    /// <summary>
    /// Damps each pinch step. Only this fraction of the finger distance ratio's distance from 1 is
    /// applied.
    /// </summary>
    public float m_PinchPower   = 0.3f;
    public Vector2 m_ArrowZoomSize1 = Vector2.one;
    public Vector2 m_ArrowZoomSize2 = Vector2.one;
    public float m_ArrowZoomSpeed   = 1.0f;
    /// <summary>
    /// Picks the direction of the arrow pulse. It flips each time m_ArrowZoomWait reaches 1.
    /// </summary>
    private bool m_ArrowZooming1    = true; // ２から１にズームしていくときはTrue
    /// <summary>
    /// Progress from 0 to 1 through the current half of the arrow pulse.
    /// </summary>
    private float m_ArrowZoomWait   = 0.0f;
    /// <summary>
    /// Cleared while an item change runs, so the arrows stop pulsing until EndChangeItem sets it
    /// again.
    /// </summary>
    public bool m_isArrowZoom       = true;
    public ButtonZoomAnimSprite m_ArrowLeft;
    public ButtonZoomAnimSprite m_ArrowRight;

    /// <summary>
    /// Set when a background resource had to be requested. UpdateChangeBackGround then waits for it
    /// before scrolling.
    /// </summary>
    private bool m_isLoadingImg     = false;


    public TouchSprite m_MusicFrame;
    public SpriteText m_MusicName;
    public TouchSprite m_Inote;

    /// <summary>
    /// Looks up the component on the parent object on every access. The controller must be a child
    /// of an object carrying PVSelectScene.
    /// </summary>
    PVSelectScene ParentScene
    {
        get
        {
            GameObject parent = transform.parent.gameObject;
            PVSelectScene tParentScene = parent.GetComponent<PVSelectScene>();
            return(tParentScene);
        }
    }

    public int Costume
    {
        get { return(m_CoordinateID[(int)CoordinateType.Clothes]); }
        set { m_CoordinateID[(int)CoordinateType.Clothes] = value; }
    }

    public int HeadAccesory
    {
        get { return(m_CoordinateID[(int)CoordinateType.HeadAccessories]); }
        set { m_CoordinateID[(int)CoordinateType.HeadAccessories] = value; }
    }

    public int FaceAccesory
    {
        get { return(m_CoordinateID[(int)CoordinateType.FaceAccessories]); }
        set { m_CoordinateID[(int)CoordinateType.FaceAccessories] = value; }
    }

    public int Music
    {
        get { return(m_CoordinateID[(int)CoordinateType.Music]); }
        set { m_CoordinateID[(int)CoordinateType.Music] = value; }
    }

    /// <summary>
    /// The owned backgrounds list. After Initialize it holds at least one entry, because an empty
    /// list receives the "なし" item.
    /// </summary>
    public ArrayList BGArray
    {
        get { return(m_ItemArrays[(int)CoordinateType.BackGrounds]); }
    }

    #region public functions----------------------------------------------

    /// ------------------------------------------------------
    /// <summary>
    /// PVSelectControllerの初期化
    /// </summary>
    /// <returns>true:成功 false:失敗</returns>
    /// ------------------------------------------------------
    public bool Initialize()
    {
        // 衣装などのリストの初期化
        for (int n = 0; n < Enum.GetValues(typeof(CoordinateType)).Length; ++n)
        {
            // Gives every slot a list before the calls below replace them.
            // InitializeHeadAccessories clears whatever list is already in its slot.
            m_ItemArrays[n] = new ArrayList();
        }

        m_ItemArrays[(int)CoordinateType.Clothes]               = ParentScene.HaveClothes(GameData.Instance.PlayCharacter);
        m_ItemArrays[(int)CoordinateType.BackGrounds]           = ParentScene.HaveBackground3D();
        m_ItemArrays[(int)CoordinateType.FaceAccessories]       = ParentScene.HaveFaceAccessories(GameData.Instance.PlayCharacter);
        // Every character gets the "なし" entry at index 0 of the face accessory list, so an
        // accessory-free choice always exists.
        AddNoItem(ref m_ItemArrays[(int)CoordinateType.FaceAccessories]); // なしの項目を0番目に追加
        InitializeHeadAccessories();
        m_ItemArrays[(int)CoordinateType.Music]                 = ParentScene.HavePV(GameData.Instance.PlayCharacter);

        // 現在のIDが所持品に存在しない場合は0番目のデータのIDにする
        int SelectStage = CoreData.Instance.GetSelectPVStg(GameData.Instance.PlayCharacter);
        // The saved stage is kept only if it is positive and owned. Otherwise the first owned
        // background is used; if none are owned, the saved value stays.
        int StgFindNo = -1;
        ArrayList bgs = BGArray;
        ParentScene.FindPurchaseData(bgs, SelectStage, ref StgFindNo);
        if (SelectStage <= 0 || StgFindNo < 0)
        {
            if (bgs.Count >= 1)
            {
                AcPurchaseData.InPurchaseData tInitData = (AcPurchaseData.InPurchaseData)bgs[0];
                SelectStage     = tInitData.ID;
            }
        }

        // The default of 1 is used only when the saved PV is not owned and the music list is
        // empty.
        int SelectPV = 1;
        ArrayList musics = m_ItemArrays[(int)CoordinateType.Music];
        int MusicFindNo = -1;
        // A negative found index is treated as "not owned", in which case the first list entry
        // replaces the saved PV.
        ParentScene.FindPurchaseData(musics, CoreData.Instance.GetSelectPVNum(GameData.Instance.PlayCharacter), ref MusicFindNo);
        if (MusicFindNo >= 0)
        {
            SelectPV = CoreData.Instance.GetSelectPVNum(GameData.Instance.PlayCharacter);
        }
        else if (musics.Count >= 1)
        {
            AcPurchaseData.InPurchaseData tInitData = (AcPurchaseData.InPurchaseData)musics[0];
            SelectPV        = tInitData.ID;
        }

        // コーディネートの初期化
        PlayData playdata = CoreData.Instance.GetSaveData.GetPayload.GetPlayData();
        // Costume and accessory IDs are copied from play data as they are. If one is not in its
        // list, ChangeShowFrame leaves m_NowNo at -1 and the invalid-ID text is shown.
        m_CoordinateID[(int)CoordinateType.Clothes]             = playdata.Costume;
        m_CoordinateID[(int)CoordinateType.BackGrounds]         = SelectStage;
        m_CoordinateID[(int)CoordinateType.HeadAccessories]     = playdata.HeadAccessory;
        m_CoordinateID[(int)CoordinateType.FaceAccessories]     = playdata.FaceAccessory;
		m_CoordinateID[(int)CoordinateType.Music]               = SelectPV;

        m_PreCoordinateID[(int)CoordinateType.Clothes]          = playdata.Costume;
        m_PreCoordinateID[(int)CoordinateType.BackGrounds]      = SelectStage;
        m_PreCoordinateID[(int)CoordinateType.HeadAccessories]  = playdata.HeadAccessory;
        m_PreCoordinateID[(int)CoordinateType.FaceAccessories]  = playdata.FaceAccessory;
		m_PreCoordinateID[(int)CoordinateType.Music]            = SelectPV;

        // UIの更新
        // 上のボタン
        ResourceObj res1 = ParentScene.MenuResource(PVSelectScene.ResourceType.COO2D);
        // The menu texture is fetched by name from the COO2D menu resource and set as the menu
        // material's main texture.
        string str1 = "2D_01A_clothes_menu";
        Texture texMenu = res1.GetTexture(ref str1);
        m_RootMenu.parentManager.material.SetTexture("_MainTex", texMenu);
        m_RootMenu.SetStart();

        // BG
        int stgID = m_CoordinateID[(int)CoordinateType.BackGrounds];
        ResourceObj res2 = ParentScene.BGResource(stgID);
        string str2 = string.Format("2D_01A_pv_stage_{0:D2}", stgID);
        Texture texBGNow = res2.GetTexture(ref str2);
        m_RootBG1.parentManager.material.SetTexture("_MainTex", texBGNow);
        texBGNow = null;

        // The second background sprite is preloaded with the first owned stage whose ID differs
        // from the current one. This happens only when at least two are owned.
        if (BGArray.Count >= 2)
        {
            int nextID = stgID;
            foreach (AcPurchaseData.InPurchaseData item in BGArray)
            {
                if (item.ID != stgID)
                {
                    nextID = item.ID;
                    break;
                }
            }
            ResourceObj res3 = ParentScene.BGResource(nextID);
            string str3 = string.Format("2D_01A_pv_stage_{0:D2}", nextID);
            Texture texBGNext = res3.GetTexture(ref str3);

            m_RootBG2.parentManager.material.SetTexture("_MainTex", texBGNext);
            texBGNext = null;
            
            m_RootBG2.SetStart();
        }
        m_RootBG1.SetStart();

        // なしの項目がない場合は0番目に追加
        if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Setuna)
        {
            if (m_ItemArrays[(int)CoordinateType.HeadAccessories].Count <= 0)
            {
                AddNoItem(ref m_ItemArrays[(int)CoordinateType.HeadAccessories]);
            }
        }

        // An empty background list gets the "なし" entry so NextItem and ChangeShowFrame have
        // something to index. The textures above were already chosen from SelectStage.
        if (m_ItemArrays[(int)CoordinateType.BackGrounds].Count <= 0)
        {
            AddNoItem(ref m_ItemArrays[(int)CoordinateType.BackGrounds]);
        }

        // Fills the music name panel from the starting PV ID.
        ShowMusicName();

        return true;
    }

    /// ------------------------------------------------------
    /// <summary>
    /// 配列の先頭に「なし」の要素を追加する
    /// </summary>
    /// <param name="_list">格納用リスト</param>
    /// ------------------------------------------------------
    private void AddNoItem(ref ArrayList _list)
    {
        // Inserting at 0 shifts every owned item up by one. UpdateShowItemInfo recognises this
        // entry by ID 0 together with the name "なし".
        _list.Insert(0, 
            new AcPurchaseData.InPurchaseData
            {
                ID = 0,
                ProductName = "なし",
                CharaType = -1,
                SaleType = 1,
                Price = 0,
                WPValue = 0
            }
        );
    }

    /// <summary>
    /// Must be the last call. Afterwards NextItem, PreItem, Save, ShowMusicName and anything else
    /// that indexes m_ItemArrays or m_CoordinateID would dereference the nulled arrays.
    /// </summary>
    public void DestroyController() 
    { 
        m_ScrollArray.Clear(); 
        m_ItemArrays[(int)CoordinateType.Clothes].Clear(); 
        m_ItemArrays[(int)CoordinateType.BackGrounds].Clear(); 
        m_ItemArrays[(int)CoordinateType.HeadAccessories].Clear(); 
        m_ItemArrays[(int)CoordinateType.FaceAccessories].Clear(); 
        m_ItemArrays[(int)CoordinateType.Music].Clear();
        m_ItemArrays = null;
        m_CoordinateID = null;
        m_PreCoordinateID = null;
    }

    /// <summary>
    /// UpdateChange3DObject and UpdateMoveCharacter tolerate a null model. The rotation, pinch and
    /// drag paths dereference it, so those must be idle afterwards.
    /// </summary>
    public void ClearControllObject()
    {
        m_3DObject = null;
    }

    /// ------------------------------------------------------
    /// <summary>
    /// 飾りの読み込み
    /// </summary>
    /// ------------------------------------------------------
    public void InitializeHeadAccessories()
    {
        // The previous list is emptied before the slot is replaced with a fresh lookup from the
        // parent scene.
        if (m_ItemArrays[(int)CoordinateType.HeadAccessories] != null)
        {
            m_ItemArrays[(int)CoordinateType.HeadAccessories].Clear();
        }

        m_ItemArrays[(int)CoordinateType.HeadAccessories] = ParentScene.HaveHeadAccessories(GameData.Instance.PlayCharacter);
        // Kazusa always gets "なし" at index 0. Setuna gets it only when she owns no head accessory.
        // Other characters get no extra entry.
        if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Kazusa)
        {
            AddNoItem(ref m_ItemArrays[(int)CoordinateType.HeadAccessories]);
        }
        else if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Setuna)
        {
            if (m_ItemArrays[(int)CoordinateType.HeadAccessories].Count <= 0)
            {
                AddNoItem(ref m_ItemArrays[(int)CoordinateType.HeadAccessories]);
            }
        }
    }

    /// ------------------------------------------------------
    /// <summary>
    /// 左下のボタンが押された時に呼び出す
    /// </summary>
    /// <param name="buttonName">押されたボタン名</param>
    /// <returns>true - ボタンの有効化に成功
    ///          false - ボタンの有効化に失敗</returns>
    /// ------------------------------------------------------
    public bool CallButton(string buttonName)
    {
        // The first switch performs the action. The second switch updates the highlight only for
        // category buttons, so arrow presses leave the highlight as it is. Unknown names do
        // nothing.
        bool result = false;

        switch (buttonName)
        {
            case "btn_clothes":
                ChangeCoordinateInfo(CoordinateType.Clothes);
                break;
            case "btn_headaccessories":
                ChangeCoordinateInfo(CoordinateType.HeadAccessories);
                break;
            case "btn_faceaccessories":
                ChangeCoordinateInfo(CoordinateType.FaceAccessories);
                break;
            case "btn_background":
                ChangeCoordinateInfo(CoordinateType.BackGrounds);
                break;
            case "btn_music":
                ChangeCoordinateInfo(CoordinateType.Music);
                break;
            case "btn_arrow_l":
                PreItem(); // 前の要素に
                break;
            case "btn_arrow_r":
                NextItem(); // 次の要素に
                break;
            default:
                break;
        }

        switch (buttonName)
        {
            case "btn_clothes":
            case "btn_headaccessories":
            case "btn_faceaccessories":
            case "btn_background":
            case "btn_music":
                ChangeButtonActive(buttonName);
                break;
            default:
                break;
        }
        return(result);
    }

    /// ------------------------------------------------------
    /// <summary>
    /// 左下のボタンの有効・無効を切り替える
    /// </summary>
    /// <param name="buttonName">押されたボタン名</param>
    /// ------------------------------------------------------
    private void ChangeButtonActive(string buttonName)
    {
        // The buttons are found by name under the menu's "frame_btn" sprite. Each must exist and
        // be a ButtonSprite, or the calls below dereference null.
        ButtonSprite btnClothes     = m_RootMenu.GetSprite("frame_btn").GetSprite("btn_clothes") as ButtonSprite;
        ButtonSprite btnHeadAcc     = m_RootMenu.GetSprite("frame_btn").GetSprite("btn_headaccessories") as ButtonSprite;
        ButtonSprite btnFaceAcc     = m_RootMenu.GetSprite("frame_btn").GetSprite("btn_faceaccessories") as ButtonSprite;
        ButtonSprite btnBackground  = m_RootMenu.GetSprite("frame_btn").GetSprite("btn_background") as ButtonSprite;
        ButtonSprite btnMusic       = m_RootMenu.GetSprite("frame_btn").GetSprite("btn_music") as ButtonSprite;

        // Every enabled category button is reset to UV frame 0 and made touchable. The clothes
        // button is reset without a Disable check.
        btnClothes.ChangeUVNo(0);       btnClothes.IsTouch = true;
        if (btnHeadAcc.m_btnState != ButtonSprite.ButtonState.Disable)
        {
            btnHeadAcc.ChangeUVNo(0);
            btnHeadAcc.IsTouch  = true;
        }
        if (btnFaceAcc.m_btnState != ButtonSprite.ButtonState.Disable)
        {
            btnFaceAcc.ChangeUVNo(0);
            btnFaceAcc.IsTouch  = true;
        }
        if (btnBackground.m_btnState != ButtonSprite.ButtonState.Disable)
        {
            btnBackground.ChangeUVNo(0);
            btnBackground.IsTouch = true;
        }
        if (btnMusic.m_btnState != ButtonSprite.ButtonState.Disable)
        {
            btnMusic.ChangeUVNo(0);
            btnMusic.IsTouch    = true;
        }

        // The pressed category's button shows UV frame 1 and becomes untouchable, so the active
        // category cannot be selected again.
        switch (buttonName)
        {
            case "btn_clothes":
                btnClothes.IsTouch  = false;
                btnClothes.ChangeUVNo(1);
                break;
            case "btn_headaccessories":
                btnHeadAcc.IsTouch  = false;
                btnHeadAcc.ChangeUVNo(1);
                break;
            case "btn_faceaccessories":
                btnFaceAcc.IsTouch  = false;
                btnFaceAcc.ChangeUVNo(1);
                break;
            case "btn_background":
                btnBackground.IsTouch = false;
                btnBackground.ChangeUVNo(1);
                break;
            case "btn_music":
                btnMusic.IsTouch    = false;
                btnMusic.ChangeUVNo(1);
                break;
            default:
                break;
        }
    }

    /// ------------------------------------------------
    /// <summary>
    /// ズームした時に呼ぶ
    /// </summary>
    /// <param name="pos1">一個目のタッチ座標</param>
    /// <param name="pos2">二個目のタッチ座標</param>
    /// ------------------------------------------------
    public void OnPinch(Vector3 pos1, Vector3 pos2)
    {
        pos1.z = 0;
        pos2.z = 0;
        float distance = Vector3.Distance(pos1, pos2);

        // The first call of a gesture only records the baseline distance and current scale. No
        // scaling happens until the next call.
        if (!m_isPinch)
        {
            m_PinchDistance = distance;
            m_3DToScale     = m_3DObject.transform.localScale;
            m_isPinch       = true;
            return;
        }

        Vector3 scale = m_3DObject.transform.localScale;
        // The ratio is taken against the previous call's distance, updated at the end, so each
        // call applies only the change since the last one.
        float rate = distance / m_PinchDistance;

        // 拡大と縮小の比率で倍率を調節する
        // 原寸で１なのでそこからの倍率なら相対値
        if (rate > 1.0f)
        {
            // For example, a 100 to 120 finger change gives a rate of 1.2, and with power 0.3 that
            // becomes 1.06. A 100 to 80 change gives 0.8, which becomes 0.94.
            rate = 1.0f + (rate - 1.0f) * m_PinchPower;
        }
        else if (rate < 1.0f)
        {
            rate = 1.0f - (1.0f - rate) * m_PinchPower;
        }
        // The step multiplies the model's current scale, not the previous target, so the target
        // follows the animated scale.
        Vector3 after_scale = scale * rate;
        // Only x is tested, and all three axes are set together to keep the scale uniform between
        // m_PinchMinSize and m_PinchMaxSize.
        if (after_scale.x >= m_PinchMaxSize)
        {
            after_scale.x = m_PinchMaxSize;
            after_scale.y = m_PinchMaxSize;
            after_scale.z = m_PinchMaxSize;
        }
        else if (after_scale.x <= m_PinchMinSize)
        {
            after_scale.x = m_PinchMinSize;
            after_scale.y = m_PinchMinSize;
            after_scale.z = m_PinchMinSize;
        }

        m_3DToScale     = after_scale;
        // Storing the new distance makes the next call measure from here.
        m_PinchDistance = distance;
    }

    /// ------------------------------------------------
    /// <summary>
    /// ズームが終わったら呼ぶ
    /// </summary>
    /// ------------------------------------------------
    public void OffPinch() { m_isPinch = false; }

    /// ------------------------------------------------
    /// <summary>
    /// ドラッグが始まったときに呼ぶ
    /// </summary>
    /// <param name="now_pos">新規ドラッグ座標</param>
    /// ------------------------------------------------
    public void OnDrag(Vector3 now_pos)
    {
        // Sets the baseline so the first ContinueDrag measures from where the finger went down.
        m_StartRotate = now_pos;
    }
    /// ------------------------------------------------
    /// <summary>
    /// ドラッグしている状態で呼ぶ
    /// </summary>
    /// <param name="now_pos">新規ドラッグ座標</param>
    /// ------------------------------------------------
    public void ContinueDrag(Vector3 now_pos)
    {
        Vector3 move_length = now_pos - m_StartRotate;

        // X,Y軸を入れ替え
        float temp  = move_length.x;
        move_length.x    = move_length.y;
        move_length.y    = temp;

        Quaternion spin = m_3DObject.transform.rotation;
        Quaternion rotation = Quaternion.identity;
        // Y軸回転
        if(m_YRotOfs > 0.0f && !m_YRotLock)
            rotation = Quaternion.AngleAxis(move_length.y / m_YRotOfs, Vector3.down);  

        // Multiplying on the right applies the spin in the model's own local frame.
        spin *= rotation;
        m_3DObject.transform.rotation = spin;

        // 姿勢保持
        Vector3 cur_pos = m_3DObject.transform.position;
        // The height target moves a tenth of the vertical delta, so a 50-unit drag raises it by 5.
        // It is clamped to the current swipe limits, and UpdateMoveCharacter does the actual
        // movement.
        cur_pos.y += move_length.x / 10.0f;
        if (cur_pos.y > SwipeTopLimit)
        {
            cur_pos.y = SwipeTopLimit;
        }
        else if (cur_pos.y < SwipeBottomLimit)
        {
            cur_pos.y = SwipeBottomLimit;
        }
        m_3DToMovePos = cur_pos;
        m_is3DMove = true;

        // 最後のタッチポジションを保持
        m_StartRotate   = now_pos;
    }

    /// ------------------------------------------------
    /// <summary>
    /// ドラッグが終了したときに呼ぶ
    /// </summary>
    /// <param name="now_pos">最後のドラッグ座標</param>
    /// ------------------------------------------------
    public void OffDrag(Vector3 now_pos) { m_StartRotate = now_pos; }

    /// <summary>
    /// Distance in the XY plane only; z is zeroed on the copies.
    /// </summary>
    private float GetDistance(Vector3 vOld, Vector3 vNew)
    {
        vOld.z = 0.0f;
        vNew.z = 0.0f;

        return(Vector3.Distance(vOld, vNew));
    }

    /// ------------------------------------------------------
    /// <summary>
    /// 変更された着せ替え情報をセーブする
    /// </summary>
    /// ------------------------------------------------------
    public void Save()
    {
        // Costume and accessories go into the play data object. Stage and PV go both to CoreData
        // per character and to the static PVBaseScene fields. GameSave runs last, after every
        // value is set.
        PlayData playdata       = CoreData.Instance.GetSaveData.GetPayload.GetPlayData();
        playdata.Costume        = m_CoordinateID[(int)CoordinateType.Clothes];
		CoreData.Instance.SetSelectPVStg(
			GameData.Instance.PlayCharacter, 
			m_CoordinateID[(int)CoordinateType.BackGrounds]);
        playdata.HeadAccessory  = m_CoordinateID[(int)CoordinateType.HeadAccessories];
        playdata.FaceAccessory  = m_CoordinateID[(int)CoordinateType.FaceAccessories];
		PVBaseScene.StageNum = m_CoordinateID[(int)CoordinateType.BackGrounds];
		PVBaseScene.PVNum    = m_CoordinateID[(int)CoordinateType.Music];

		CoreData.Instance.SetSelectPVNum(
			GameData.Instance.PlayCharacter, 
			m_CoordinateID[(int)CoordinateType.Music]);
        GameData.Instance.GameSave();
    }
    #endregion

    #region private functions---------------------------------------------

    /// ------------------------------------------------------
    /// <summary>
    /// 現在の要素を次の要素へ変更する
    /// </summary>
    /// ------------------------------------------------------
    public void NextItem()
    {
        // There is no wrap-around: at the last index nothing happens. From -1 (current ID not
        // found) the first press moves to index 0.
        if (m_NowNo < m_ItemArrays[(int)m_NowType].Count - 1)
        {
            m_NowNo++;
            m_CoordinateID[(int)m_NowType] = ((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]).ID;
            // For backgrounds the label update is deferred until the new texture is applied, so
            // the name and image change together.
            if (m_NowType != CoordinateType.BackGrounds)
            {
                UpdateShowItemInfo((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]);
            }
            StartChangeItems(ChangeType.Next);
        }
    }

    /// ------------------------------------------------------
    /// <summary>
    /// 現在の要素を前の要素へ変更する
    /// </summary>
    /// ------------------------------------------------------
    public void PreItem()
    {
        // Stops at index 0 and does nothing while m_NowNo is -1.
        if (m_NowNo > 0)
        {
            m_NowNo--;
            m_CoordinateID[(int)m_NowType] = ((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]).ID;
            if (m_NowType != CoordinateType.BackGrounds)
            {
                UpdateShowItemInfo((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]);
            }
			StartChangeItems(ChangeType.Pre);
        }
    }

    /// ------------------------------------------------------
    /// <summary>
    /// 表示するコーディネート情報の切り替え
    /// </summary>
    /// <param name="type">切り替えるコーディネートタイプ</param>
    /// ------------------------------------------------------
    private void ChangeCoordinateInfo(CoordinateType type)
    {
        // The -1 reset is replaced by ChangeShowFrame's lookup of the category's current ID.
        m_NowNo = -1;
        m_NowType = type;
        ChangeShowFrame();
    }

    /// ------------------------------------------------------
    /// <summary>
    /// 現在表示中の画像に変更する
    /// </summary>
    /// ------------------------------------------------------
    private void LoadBackgroundTexture(TouchSprite spr)
    {

        ResourceObj res = ParentScene.BGResource(m_CoordinateID[(int)CoordinateType.BackGrounds]);
        string str = string.Format("2D_01A_pv_stage_{0:D2}",m_CoordinateID[(int)CoordinateType.BackGrounds]);
        // The texture is replaced only when the material's current texture name differs from the
        // wanted one. The new texture is set before the old one is unloaded, so the material never
        // points at an unloaded asset.
        if (spr.parentManager.material.mainTexture.name != str)
        {
            Texture oldtex = spr.parentManager.material.mainTexture;
            Texture tex = res.GetTexture(ref str);
            spr.parentManager.material.SetTexture("_MainTex", tex);
            tex         = null;
            Resources.UnloadAsset(oldtex);
            oldtex      = null;
        }
        res         = null;
    }

    private void Load3DObject(GameObject go)
    {
        // The controller stays in Loading until EndLoad3DObject is called.
        ParentScene.ReLoadActer();
    }

    /// ------------------------------------------------------
    /// <summary>
    /// Loadが終了したので寄せてくる処理に移る
    /// </summary>
    /// ------------------------------------------------------
    public void EndLoad3DObject()
    {
        // Places the model on the side opposite to where it left. After Next it left at -100 and
        // re-enters from +100 moving left; after Pre the sides are mirrored.
        if (m_ChangeType == ChangeType.Next)
        {
            Vector3 pos = m_Carry.transform.position;
            pos.x   = defaultOutPos;
            m_Carry.transform.position  = pos;
        }
        else
        {
            Vector3 pos = m_Carry.transform.position;
            pos.x   = -defaultOutPos;
            m_Carry.transform.position  = pos;
        }
        m_loadState = ObjectLoadState.ObjectIn;
    }

    /// ------------------------------------------------------
    /// <summary>
    /// 回転シーケンス
    /// </summary>
    /// ------------------------------------------------------
    public void StartRotationCharacter(bool isLeft, float power)
    {
        // Power is cut to a tenth. For example, 100 becomes 10 degrees per second for the first
        // frame.
        m_isLeftRotation    = isLeft;
        m_RotationPower     = power * 0.1f;
        m_isRotation        = true;
    }

    /// ------------------------------------------------------
    /// <summary>
    /// 回転更新
    /// </summary>
    /// ------------------------------------------------------
    public void UpdateRotationCharacter()
    {
        if (!m_isRotation) 
        { 
            return;
        }
        Vector3 rotation;
        if (m_isLeftRotation)
        {
            rotation    = Vector3.down * m_RotationPower * GameData.deltaTime;
        }
        else
        {
            rotation    = Vector3.up * m_RotationPower * GameData.deltaTime;
        }
        m_3DObject.transform.Rotate(rotation);
        // Decay is per frame, not time-scaled. Starting from 10, it takes about 90 frames to fall
        // to 0.1 and stop.
        m_RotationPower *= 0.95f;
        if (m_RotationPower <= 0.1f)
        {
            m_isRotation = false;
        }
    }

    private void UpdateMoveCharacter()
    {
        // With no drag target, a model left outside the limits is eased back, for example after a
        // scale change moves them. It closes 0.5 × m_3DMovePower of the overshoot per second and
        // snaps within 0.001.
        if (!m_is3DMove)
        {
            if (m_3DObject != null)
            {
                Vector3 pos = m_3DObject.transform.position;
                if (pos.y > SwipeTopLimit)
                {
                    float temp = pos.y - SwipeTopLimit;
                    pos.y -= temp * m_3DMovePower * 0.5f * GameData.deltaTime;
                    if (pos.y <= SwipeTopLimit + 0.001f)
                    {
                        pos.y = SwipeTopLimit;
                    }
                    m_3DObject.transform.position = pos;
                }
                else if (pos.y < SwipeBottomLimit)
                {
                    float temp = SwipeBottomLimit - pos.y;
                    pos.y += temp * m_3DMovePower * 0.5f * GameData.deltaTime;
                    if (pos.y >= SwipeBottomLimit - 0.001f)
                    {
                        pos.y = SwipeBottomLimit;
                    }
                    m_3DObject.transform.position = pos;
                }
            }
            return;
        }

        // 近づいていく
        Vector3 now_position = m_3DObject.transform.position;
        float temp_value = m_3DToMovePos.y - now_position.y;
        now_position.y += temp_value * m_3DMovePower * 4.0f * GameData.deltaTime;
        m_3DObject.transform.position = now_position;

        // 目的地まできたか
        float distance = Vector3.Distance(m_3DObject.transform.position, m_3DToMovePos);
        // Within 1 unit the model snaps to the target and drag-following ends. The target's x and
        // z were the model's own values when the target was set.
        if (distance <= 1.0f)
        {
            m_3DObject.transform.position = m_3DToMovePos;
            m_is3DMove = false;
            return;
        }
    }

    private void UpdateScaleCharacter()
    {
        if (!m_isPinch)
        {
            return;
        }
        // Records where the model sits in the current limit range as a signed fraction from its
        // centre. After scaling, the model is put at the same fraction of the new range, so it
        // keeps its relative height.
        Vector3 pos = m_3DObject.transform.position;
        float longLength    = SwipeTopLimit - SwipeBottomLimit;
        float centerPos     = longLength / 2.0f;
        float centerYPos    = centerPos + SwipeBottomLimit;
        float nowPosDiff    = centerYPos - pos.y;
        float nowPosDiffRate = 0.0f;
        if (longLength != 0.0f)
        {
            nowPosDiffRate = nowPosDiff / longLength;
        }

        // 拡大してみる
        Vector3 scale = m_3DObject.transform.localScale;
        if (m_3DToScale.x > scale.x)
        {
            scale += m_3DToScale * 0.01f * GameData.deltaTime;
            if (m_3DToScale.x >= scale.x + 0.01f)
            {
                scale = m_3DToScale;
            }
        }
        else if (m_3DToScale.x < scale.x)
        {
            scale -= m_3DToScale * 0.01f * GameData.deltaTime;
            if (m_3DToScale.x <= scale.x - 0.01f)
            {
                scale = m_3DToScale;
            }
        }
        m_3DObject.transform.localScale = scale;
        // The option objects returned by the parent scene's main actor receive the same scale as
        // the model.
        if (m_3DObject.GetComponent<WA2Actress>().m_Options != null)
        {
            foreach (GameObject gobj in ParentScene.MainActor().m_Options)
            {
                gobj.transform.localScale = scale;
            }
        }

        float tempSwipeTopLimit = SwipeTopLimit;
        float tempSwipeBotLimit = SwipeBottomLimit;
        float newLength = tempSwipeTopLimit - tempSwipeBotLimit;
        centerPos   = newLength / 2.0f;
        centerYPos  = centerPos + tempSwipeBotLimit;

        pos.y = -(nowPosDiffRate * newLength) + centerYPos;
        // When the old range had zero length, the fraction could not be computed. The model is
        // then placed 5% of the new range below its centre.
        if (longLength == 0.0f && newLength != 0.0f)
        {
            pos.y   -= 0.05f * newLength;
        }
        m_3DObject.transform.position = pos;
    }

    public void SetActorScale(float _scale)
    {
        // Builds a uniform scale and sets it on the model and its options.
        Vector3 scale = new Vector3(_scale, _scale, _scale);
        SetActorScale(scale);
    }

    public void SetActorScale(Vector3 _scale)
    {
        m_3DObject.transform.localScale = _scale;
        if (m_3DObject.GetComponent<WA2Actress>().m_Options != null)
        {
            foreach (GameObject gobj in ParentScene.MainActor().m_Options)
            {
                gobj.transform.localScale = _scale;
            }
        }
    }

    /// <summary>
    /// Re-places the model by the same fraction-of-range mapping that UpdateScaleCharacter uses.
    /// </summary>
    public void AdjustActorPos()
    {
        Vector3 pos = m_3DObject.transform.position;
        float longLength    = SwipeTopLimit - SwipeBottomLimit;
        float centerPos     = longLength / 2.0f;
        float centerYPos    = centerPos + SwipeBottomLimit;
        float nowPosDiff    = centerYPos - pos.y;
        float nowPosDiffRate = 0.0f;
        if (longLength != 0.0f)
        {
            nowPosDiffRate = nowPosDiff / longLength;
        }

        float tempSwipeTopLimit = SwipeTopLimit;
        float tempSwipeBotLimit = SwipeBottomLimit;
        float newLength = tempSwipeTopLimit - tempSwipeBotLimit;
        centerPos   = newLength / 2.0f;
        centerYPos  = centerPos + tempSwipeBotLimit;

        pos.y = -(nowPosDiffRate * newLength) + centerYPos;
        if (longLength == 0.0f && newLength != 0.0f)
        {
            pos.y   -= 0.05f * newLength;
        }
        m_3DObject.transform.position = pos;
    }

    /// ------------------------------------------------------
    /// <summary>
    /// 更新
    /// </summary>
    /// ------------------------------------------------------
    public void Update()
    {
        // Only the active category's transition handler runs, so one change animates at a time.
        switch (m_NowType)
        {
            case CoordinateType.Clothes:
            case CoordinateType.HeadAccessories:
            case CoordinateType.FaceAccessories:
                UpdateChange3DObject();
                break;
            case CoordinateType.BackGrounds:
                UpdateChangeBackGround();
                break;
            case CoordinateType.Music:
                UpdateChangeMusic();
                break;
            default:
                break;
        }

        UpdatePageButton();
        UpdateRotationCharacter();

        // Scaling runs before movement, so the limit checks in UpdateMoveCharacter see the limits
        // for this frame's scale.
        UpdateScaleCharacter();
        UpdateMoveCharacter();
    }

    /// ------------------------------------------------------
    /// <summary>
    /// 選択要素の変更を開始する
    /// </summary>
    /// <param name="type">切替タイプ</param>
    /// ------------------------------------------------------
    private void StartChangeItems(ChangeType type)
    {
        // Parent touch input is turned off for the whole transition and restored by EndChangeItem.
        // This keeps NextItem or PreItem from starting a second change mid-slide.
        ParentScene.IsActiveTouch = false;
        m_ChangeType = type;
        // Only background changes refill the list.
        m_ScrollArray.Clear();

        switch (m_NowType)
        {
            case CoordinateType.Clothes:
            case CoordinateType.HeadAccessories:
            case CoordinateType.FaceAccessories:
                StartChange3DObject(type);
                break;
            case CoordinateType.BackGrounds:
                StartChangeBackGround(type);
                break;
            case CoordinateType.Music:
                StartChangeMusic(type);
                break;
            default:
                break;
        }

        // Stops the arrow pulse during the change.
        m_isArrowZoom = false;
    }

    /// ------------------------------------------------------
    /// <summary>
    /// 選択要素の変更を終了前の処理を行う
    /// </summary>
    /// ------------------------------------------------------
    private void EndChangeItem()
    {
        m_ChangeType            = ChangeType.None;
        ParentScene.IsActiveTouch = true;
        // Refreshes which arrows are visible for the new m_NowNo.
        ChangePageButton();
        m_isArrowZoom          = true;
    }

    /// <summary>
    /// 3Dオブジェクトの変更処理を開始する
    /// </summary>
    private void StartChange3DObject(ChangeType type)
    {
        // Only resets the phase. UpdateChange3DObject does the sliding on later frames.
        m_loadState = ObjectLoadState.ObjectOut;
    }

    /// <summary>
    /// 3Dオブジェクトの変更更新
    /// </summary>
    private void UpdateChange3DObject()
    {
        // A missing model leaves the change unfinished, so touch stays off until a model is
        // present.
        if (m_ChangeType == ChangeType.None || m_3DObject == null)
        {
            return;
        }

        // Next slides left (-1) and Pre slides right. With speed 200 and out position 100, leaving
        // and returning each take 0.5 seconds.
        int direction = 1;
        if(m_ChangeType == ChangeType.Next)
        {
            direction = -1;
        }

        GameObject obj = m_Carry;

        if (m_loadState == ObjectLoadState.ObjectOut)
        {
			// ロード中
            if (m_ChangeType == ChangeType.Next)
            {
                if (obj.transform.position.x <= -defaultOutPos)
                {
                    // Once fully off screen, movement stops while the parent scene reloads the
                    // actor.
                    m_loadState = ObjectLoadState.Loading;
                    Load3DObject(obj);
                    return;
                }
            }
            else
            {
                if (obj.transform.position.x >= defaultOutPos)
                {
                    m_loadState = ObjectLoadState.Loading;
                    Load3DObject(obj);
                    return;
                }
            }
        }
        else if(m_loadState == ObjectLoadState.ObjectIn)
        {
			// 引き寄せシーケンス
            if (m_ChangeType == ChangeType.Next)
            {
                // On reaching centre the model is snapped to exactly 0 before the change ends, so
                // overshoot from the last frame is removed.
                if (obj.transform.position.x <= 0)
                {
                    Vector3 pos = obj.transform.position;
                    pos.x = 0;
                    obj.transform.position = pos;
                    EndChangeItem();
                    return;
                }
            }
            else
            {
                if (obj.transform.position.x >= 0)
                {
                    Vector3 pos = obj.transform.position;
                    pos.x = 0;
                    obj.transform.position = pos;
                    EndChangeItem();
                    return;
                }
            }
        }
        
        // 処理途中ならスクロールさせる
        if (m_loadState == ObjectLoadState.ObjectOut || m_loadState == ObjectLoadState.ObjectIn)
        {
            Vector3 pos = obj.transform.position;

            pos.x += GameData.deltaTime * m_f3DScrollSpeed * direction;
            obj.transform.position = pos;
        }
    }

    /// <summary>
    /// 背景の変更処理を開始する
    /// </summary>
    private void StartChangeBackGround(ChangeType type)
    {
        // For Next, the sprite waiting at or past 640 (off screen right) becomes index 1 and
        // receives the new texture. For Pre, the off-screen sprite becomes index 0 and enters from
        // the left. An exact 640 takes the first branch.
        TouchSprite spr1 = m_RootBG1.GetSprite("BG");
        TouchSprite spr2 = m_RootBG2.GetSprite("BG");
        if ((type == ChangeType.Next && spr2.transform.position.x >= 640.0f) 
            || (type == ChangeType.Pre  && spr1.transform.position.x >= 640.0f))
        {
            m_ScrollArray.Add(spr1);
            m_ScrollArray.Add(spr2);
        }
        else if ((type == ChangeType.Next && spr2.transform.position.x <= 640.0f) 
                 || (type == ChangeType.Pre  && spr1.transform.position.x <= 640.0f))
        {
            m_ScrollArray.Add(spr2);
            m_ScrollArray.Add(spr1);
        }

        if (type == ChangeType.Next)
        {
            Vector3 tVec    = (m_ScrollArray[0] as TouchSprite).transform.position;
            tVec.x  = 320.0f;
            (m_ScrollArray[0] as TouchSprite).transform.position   = tVec;
            (m_ScrollArray[0] as TouchSprite).TransformSprite();

            tVec    = (m_ScrollArray[1] as TouchSprite).transform.position;
            tVec.x  = 960.0f;
            (m_ScrollArray[1] as TouchSprite).transform.position   = tVec;
            (m_ScrollArray[1] as TouchSprite).TransformSprite();

            // If the stage resource is not ready yet, a load is requested and the texture swap
            // waits for UpdateChangeBackGround.
            if (!ParentScene.IsBGResource(m_CoordinateID[(int)CoordinateType.BackGrounds]))
            {
                ParentScene.LoadBGResource(m_CoordinateID[(int)CoordinateType.BackGrounds]);
                m_isLoadingImg = true;
            }
            else
            {
                LoadBackgroundTexture(m_ScrollArray[1] as TouchSprite);
                UpdateShowItemInfo((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]);
            }
        }
        else if (type == ChangeType.Pre)
        {
            Vector3 tVec    = (m_ScrollArray[0] as TouchSprite).transform.position;
            // The incoming sprite is parked at -320, one screen left of the 320 centre, so it can
            // slide right into view.
            tVec.x  = -320.0f;
            (m_ScrollArray[0] as TouchSprite).transform.position   = tVec;
            (m_ScrollArray[0] as TouchSprite).TransformSprite();

            if (!ParentScene.IsBGResource(m_CoordinateID[(int)CoordinateType.BackGrounds]))
            {
                ParentScene.LoadBGResource(m_CoordinateID[(int)CoordinateType.BackGrounds]);
                m_isLoadingImg  = true;
            }
            else
            {
                LoadBackgroundTexture(m_ScrollArray[0] as TouchSprite);
                UpdateShowItemInfo((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]);
            }

            tVec    = (m_ScrollArray[1] as TouchSprite).transform.position;
            tVec.x  = 320.0f;
            (m_ScrollArray[1] as TouchSprite).transform.position   = tVec;
            (m_ScrollArray[1] as TouchSprite).TransformSprite();
        }
    }

    /// <summary>
    /// 背景の変更更新
    /// </summary>
    private void UpdateChangeBackGround()
    {
        if (m_ChangeType == ChangeType.None)
        {
            return;
        }

        // 画像の更新が必要ならスクロールしないで画像だけ更新
        if (m_isLoadingImg)
        {
            if (!ParentScene.IsBGResource(m_CoordinateID[(int)CoordinateType.BackGrounds]))
            {
                return;
            }

            if (m_ChangeType == ChangeType.Next)
            {
                LoadBackgroundTexture(m_ScrollArray[1] as TouchSprite);
            }
            else if (m_ChangeType == ChangeType.Pre)
            {
                LoadBackgroundTexture(m_ScrollArray[0] as TouchSprite);
            }
            m_isLoadingImg = false;
            UpdateShowItemInfo((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]);
            return;
        }

        int direction = 1;
        if (m_ChangeType == ChangeType.Next)
        {
            direction = -1;
        }

        TouchSprite sprite1 = m_ScrollArray[0] as TouchSprite;
        TouchSprite sprite2 = m_ScrollArray[1] as TouchSprite;

        // At 640 per second, a one-screen slide of 640 takes one second.
        float nowScrollSpeed = m_fScrollSpeed * direction * GameData.deltaTime;
        Vector3 tPos    = sprite1.transform.position;
        tPos.x  += nowScrollSpeed;
        sprite1.transform.position  = tPos;

        tPos    = sprite2.transform.position;
        tPos.x  += nowScrollSpeed;
        sprite2.transform.position  = tPos;

        if (m_ChangeType == ChangeType.Next)
        {
            // Ends on whichever sprite reaches its slot first. The old sprite is parked at 960 and
            // the new one at 320, which is the layout StartChangeBackGround expects next time.
            if (sprite1.transform.position.x <= -320.0f || sprite2.transform.position.x <= 320.0f)
            {
                tPos    = sprite1.transform.position;
                tPos.x  = 960.0f;
                sprite1.transform.position  = tPos;
                sprite1.TransformSprite();

                tPos    = sprite2.transform.position;
                tPos.x  = 320.0f;
                sprite2.transform.position  = tPos;
                sprite2.TransformSprite();
                EndChangeItem();
                return;
            }
        }
        else if (m_ChangeType == ChangeType.Pre)
        {
            // Mirror of the Next case. Index 0 ends at 320 on screen and index 1 at 960, ready for
            // the next change.
            if (sprite1.transform.position.x >= 320.0f || sprite2.transform.position.x >= 960.0f)
            {
                tPos    = sprite1.transform.position;
                tPos.x  = 320.0f;
                sprite1.transform.position  = tPos;
                sprite1.TransformSprite();

                tPos    = sprite2.transform.position;
                tPos.x  = 960.0f;
                sprite2.transform.position  = tPos;
                sprite2.TransformSprite();
                EndChangeItem();
                return;
            }
        }

        // Each position change is followed by TransformSprite on both sprites.
        sprite1.TransformSprite();
        sprite2.TransformSprite();
    }

    /// <summary>
    /// 音楽の変更を開始する
    /// </summary>
    private void StartChangeMusic(ChangeType type)
    {

    }

    /// <summary>
    /// 音楽の変更更新
    /// </summary>
    private void UpdateChangeMusic()
    {
        if (m_ChangeType == ChangeType.None)
        {
            return;
        }

        // Music has no animation, so the change ends on the first Update after it starts.
        EndChangeItem();
    }

    /// <summary>
    /// 表示用オブジェクトの更新
    /// </summary>
    private void ChangeShowFrame()
    {
        ButtonSprite btnArrowL = m_ArrowLeft;
        ButtonSprite btnArrowR = m_ArrowRight;
        TouchSprite  spr       = m_RootMenu.GetSprite("display_line");

        if (m_ItemArrays[(int)m_NowType] != null)
        {
            int tFindNo = -1;
            // Sets m_NowNo from the current ID's position in the list; it stays -1 when the ID is
            // not owned.
            AcPurchaseData.InPurchaseData tInitData = ParentScene.FindPurchaseData(m_ItemArrays[(int)m_NowType], m_CoordinateID[(int)m_NowType], ref tFindNo);
            m_NowNo = tFindNo;
            // With one item or none there is nothing to page through, so both arrows are disabled.
            if (m_ItemArrays[(int)m_NowType].Count <= 1)
            {
                btnArrowL.ButtonDisable();
                btnArrowR.ButtonDisable();
            }
            else
            {
                btnArrowL.ButtonEnable();
                btnArrowR.ButtonEnable();
            }
            ChangePageButton();
            UpdateShowItemInfo(tInitData);
        }
        else
        {
            // No list for this category, so both arrows are disabled and the labels cleared.
            btnArrowL.ButtonDisable();
            btnArrowR.ButtonDisable();

            m_CoordinateName.Text = string.Empty;
            m_CoordinateNum.Text  = string.Empty;
        }
        spr.DrawCtrl(true); // 遷移時の更新でTrueになりそうだから
    }

    /// <summary>
    /// ページ送りボタンの有効表示切替
    /// </summary>
    private void ChangePageButton()
    {
        ButtonSprite btnArrowL = m_ArrowLeft;
        ButtonSprite btnArrowR = m_ArrowRight;
        // Hides the left arrow at the first item (or at -1) and the right arrow at the last. For
        // example, with 3 items, index 0 shows only the right arrow and index 2 only the left; an
        // empty list hides both.
        if (m_NowNo <= 0)
        {
            btnArrowL.DrawCtrl(false);
        }
        else
        {
            btnArrowL.DrawCtrl(true);
        }
        if (m_NowNo >= m_ItemArrays[(int)m_NowType].Count - 1)
        {
            btnArrowR.DrawCtrl(false);
        }
        else
        {
            btnArrowR.DrawCtrl(true);
        }
    }

    /// <summary>
    /// ページ送りボタンの更新
    /// </summary>
    private void UpdatePageButton()
    {
        if (m_ChangeType != ChangeType.None)
        {
            return;
        }
        if (!m_isArrowZoom)
        {
            return;
        }
        // Pulses only while idle and while neither arrow is active and its animation has ended.
        if (m_ArrowLeft.IsActive == false && m_ArrowLeft.IsAnimEnd == true
            && m_ArrowRight.IsActive == false && m_ArrowRight.IsAnimEnd)
        {
            // Progress goes from 0 to 1 over 1 / m_ArrowZoomSpeed seconds. With speed 1, each half
            // of the pulse takes one second.
            m_ArrowZoomWait += m_ArrowZoomSpeed * GameData.deltaTime;
            Vector3 scale = m_ArrowLeft.transform.localScale;
            if (m_ArrowZooming1)
            {
                // Interpolates from m_ArrowZoomSize2 to Size1 during this half, and the opposite
                // way in the other half. z is taken from the left arrow's scale, and disabled
                // arrows keep their size.
                Vector2 zoomPow = m_ArrowZoomSize1 - m_ArrowZoomSize2;
                zoomPow = m_ArrowZoomSize2 + (zoomPow * m_ArrowZoomWait);
                scale.x = zoomPow.x;
                scale.y = zoomPow.y;

                if (m_ArrowLeft.m_btnState != ButtonSprite.ButtonState.Disable)
                {
                    m_ArrowLeft.transform.localScale = scale;
                    m_ArrowLeft.TransformSprite();
                }
                if (m_ArrowRight.m_btnState != ButtonSprite.ButtonState.Disable)
                {
                    m_ArrowRight.transform.localScale = scale;
                    m_ArrowRight.TransformSprite();
                }
            }
            else
            {
                Vector2 zoomPow = m_ArrowZoomSize2 - m_ArrowZoomSize1;
                zoomPow = m_ArrowZoomSize1 + (zoomPow * m_ArrowZoomWait);
                scale.x = zoomPow.x;
                scale.y = zoomPow.y;

                if (m_ArrowLeft.m_btnState != ButtonSprite.ButtonState.Disable)
                {
                    m_ArrowLeft.transform.localScale = scale;
                    m_ArrowLeft.TransformSprite();
                }
                if (m_ArrowRight.m_btnState != ButtonSprite.ButtonState.Disable)
                {
                    m_ArrowRight.transform.localScale = scale;
                    m_ArrowRight.TransformSprite();
                }
            }

            // Progress is reset to exactly 0, not carried over, and the direction flips.
            if (m_ArrowZoomWait >= 1.0f)
            {
                m_ArrowZoomWait     = 0.0f;
                m_ArrowZooming1     = !m_ArrowZooming1;
            }
        }
    }

    /// <summary>
    /// ページ送りに関する情報の更新
    /// </summary>
    private void UpdateShowItemInfo(AcPurchaseData.InPurchaseData data)
    {
        // Builds a 1-based "position / count" label from the list and m_NowNo.
        int tBufNum     = m_ItemArrays[(int)m_NowType].Count;
        int tBufNowNum  = m_NowNo + 1;
        // Accessory lists that start with "なし" show it as 0 and do not count it. For example, [なし,
        // A, B] shows "2 / 2" on B and "0 / 2" on なし.
        if (m_NowType == CoordinateType.HeadAccessories || m_NowType == CoordinateType.FaceAccessories)
        {
            if (tBufNum >= 2)
            {
                // Setuna's head list gets "なし" only when it was empty, so with two or more items
                // the count is used unchanged.
                if (m_NowType == CoordinateType.HeadAccessories && GameData.Instance.PlayCharacter == WA2Data.CharacterType.Setuna)
                {
                    // 美咲はなしの項目を追加していないのでカウントをそのまま使う
                }
                else
                {
                    tBufNum--;
                    tBufNowNum--;
                }
            }
            else if (tBufNum == 1)
            {
                // 1個の場合はNULLかチェック
                var tmp_item = (AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][0];
                // A single-item list that is only the "なし" entry shows "0 / 0".
                if (tmp_item.ID == 0 && tmp_item.ProductName == "なし")
                {
                    tBufNum--;
                    tBufNowNum--;
                }
            }
        }
        if (m_NowNo >= 0)
        {
            m_CoordinateName.Text = data.ProductName;
            m_CoordinateNum.Text  = tBufNowNum + " / " + tBufNum;
        }
        else
        {
            // When the current ID was not found, the data argument is not read; the unfound ID is
            // shown with a -1 position instead.
            m_CoordinateName.Text = "現在のIDは不正です(" + m_CoordinateID[(int)m_NowType].ToString() + ")";
            m_CoordinateNum.Text = "-1" + " / " + tBufNum;
        }
        m_CoordinateName.Hide(hideFlag: false);
        m_CoordinateNum.Hide(hideFlag: false);
        // The music panel is refreshed together with every item label.
        ShowMusicName(); // 遷移時に表示がされないからだろうな・・・
    }


    private void ShowMusicName()
    {
        int tNum    = -1;
        // The name text changes only when the current music ID is found. An unowned ID leaves the
        // previous name shown, while the frame and icon are still made visible.
        AcPurchaseData.InPurchaseData data = ParentScene.FindPurchaseData(m_ItemArrays[(int)CoordinateType.Music], m_CoordinateID[(int)CoordinateType.Music], ref tNum);
        if (tNum >= 0)
        {
            m_MusicName.Text    = data.ProductName;
        }
        m_MusicFrame.DrawCtrl(true);
        m_MusicName.Hide(hideFlag: false);
        m_Inote.DrawCtrl(true);
    }
    #endregion

    /// <summary>
    /// タッチ制御
    /// </summary>
    /// <param name="_enable">タッチ可能かフラグ</param>
    public void SetTouchCtrl(bool _enable)
    {
        // Locates the same five category buttons by name under "frame_btn" as ChangeButtonActive.
        ButtonSprite btnClothes = m_RootMenu.GetSprite("frame_btn").GetSprite("btn_clothes") as ButtonSprite;
        ButtonSprite btnHeadAcc = m_RootMenu.GetSprite("frame_btn").GetSprite("btn_headaccessories") as ButtonSprite;
        ButtonSprite btnFaceAcc = m_RootMenu.GetSprite("frame_btn").GetSprite("btn_faceaccessories") as ButtonSprite;
        ButtonSprite btnBackgd  = m_RootMenu.GetSprite("frame_btn").GetSprite("btn_background") as ButtonSprite;
        ButtonSprite btnMusic   = m_RootMenu.GetSprite("frame_btn").GetSprite("btn_music") as ButtonSprite;

        if (btnClothes.m_btnState != ButtonSprite.ButtonState.Disable)
        {
            // The active category's button keeps the untouchable state set by ChangeButtonActive,
            // unless m_NowNo is -1. Disabled buttons are never touched here.
            if (m_NowType != CoordinateType.Clothes || m_NowNo == -1)
            {
                btnClothes.IsTouch = _enable;
            }
        }
        if (btnHeadAcc.m_btnState != ButtonSprite.ButtonState.Disable)
        {
            if (m_NowType != CoordinateType.HeadAccessories || m_NowNo == -1)
            {
                btnHeadAcc.IsTouch = _enable;
            }
        }
        if (btnFaceAcc.m_btnState != ButtonSprite.ButtonState.Disable)
        {
            if (m_NowType != CoordinateType.FaceAccessories || m_NowNo == -1)
            {
                btnFaceAcc.IsTouch = _enable;
            }
        }
        if (btnBackgd.m_btnState != ButtonSprite.ButtonState.Disable)
        {
            if (m_NowType != CoordinateType.BackGrounds || m_NowNo == -1)
            {
                btnBackgd.IsTouch = _enable;
            }
        }
        if (btnMusic.m_btnState != ButtonSprite.ButtonState.Disable)
        {
            if (m_NowType != CoordinateType.Music || m_NowNo == -1)
            {
                btnMusic.IsTouch = _enable;
            }
        }
        // The arrows follow the flag whenever they are not disabled, whatever their visibility.
        if (m_ArrowLeft.m_btnState != ButtonSprite.ButtonState.Disable)
        {
            m_ArrowLeft.IsTouch = _enable;
        }
        if (m_ArrowRight.m_btnState != ButtonSprite.ButtonState.Disable)
        {
            m_ArrowRight.IsTouch = _enable;
        }
    }

}

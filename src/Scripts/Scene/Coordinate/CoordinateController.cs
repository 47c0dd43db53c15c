/*
 * Runs a dress-up screen with four categories: costume, head accessory, face accessory and
 * background. The saved ID for each category is loaded into m_CoordinateID, and the parent scene
 * supplies a list of owned items for each category. The arrow buttons step through the list of the
 * selected category and start a transition that Update plays one frame at a time. For the three 3D
 * categories the carrier slides out, the parent scene reloads the actor, and the carrier slides
 * back in; for backgrounds two sprites scroll past each other. Touch input stays off from
 * StartChangeItems until EndChangeItem. Drag, pinch and auto-rotation calls only set targets;
 * Update eases the model toward them, and Save or SavePre writes IDs back to play data.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// The GameObject must be a child of one that carries a CoordinateScene component, because
/// ParentScene looks the scene up through transform.parent every time it is read.
/// </summary>
public class CoordinateController : MonoBehaviour
{
    // 衣装の種類
    enum CoordinateType
    {
        /// <summary>
        /// The enum values serve as indices into m_CoordinateID, m_PreCoordinateID and
        /// m_ItemArrays, whose lengths come from Enum.GetValues, so the order and count of these
        /// values set the layout of all three arrays.
        /// </summary>
        Clothes,
        HeadAccessories,
        FaceAccessories,
        BackGrounds,
    }

    // 3Dモデルの切り替え状態
    enum ObjectLoadState
    {
        /// <summary>
        /// ObjectOut means the carrier is sliding off screen, Loading means the actor reload is
        /// under way and nothing moves, and ObjectIn means EndLoad3DObject has run and the carrier
        /// is sliding back toward x 0.
        /// </summary>
        ObjectOut,
        Loading,
        ObjectIn,
    }

    enum ChangeType
    {
        /// <summary>
        /// None means no transition is running, and the per-frame transition and arrow-pulse
        /// methods all do nothing in that state. Next moves content toward negative x and Pre moves
        /// it toward positive x.
        /// </summary>
        None,
        Pre,
        Next,
    }

    //-------------------------------------------------------------------

    // メニュー用画像
    public TouchSprite m_RootMenu;

    // 背景用画像
    public TouchSprite m_RootBG1;
    /// <summary>
    /// The two background roots swap roles. Between transitions one of them sits on screen at x 320
    /// and the other waits off screen at x 960.
    /// </summary>
    public TouchSprite m_RootBG2;

    // 衣装スケールラベルのスプライト
    public SpriteText m_CoordinateName;
    /// <summary>
    /// Shows the position text "n / max", formatted in UpdateShowItemInfo.
    /// </summary>
    public SpriteText m_CoordinateNum;

    // 現在のコーディネイト
    private CoordinateType m_NowType;
    /// <summary>
    /// A snapshot of the four IDs taken in Initialize. SavePre writes these back, which undoes
    /// every change made on this screen.
    /// </summary>
    private int[] m_PreCoordinateID = new int[System.Enum.GetValues(typeof(CoordinateType)).Length];
    /// <summary>
    /// The live IDs, changed by NextItem and PreItem and written out by Save.
    /// </summary>
    private int[] m_CoordinateID = new int[System.Enum.GetValues(typeof(CoordinateType)).Length];
    /// <summary>
    /// The index of the shown item in the current category's list. A value of -1 means the current
    /// ID was not found, and UpdateShowItemInfo then shows the raw ID instead of a name.
    /// </summary>
    private int m_NowNo;
    private ChangeType m_ChangeType;

    // コーディネイトのリストデータ
    private ArrayList[] m_ItemArrays = new ArrayList[System.Enum.GetValues(typeof(CoordinateType)).Length];

    // ロードや読み込み状態
    private ObjectLoadState m_loadState;

    // 衣装変更時に操作するオブジェクト
    public GameObject m_3DObject;
    /// <summary>
    /// m_Carry is the object the 3D transition slides along x, while m_3DObject is the one that
    /// gets rotation, height and scale.
    /// </summary>
    public GameObject m_Carry;

    // 背景用スクロールスピード
    public float m_fScrollSpeed = 640.0f;

    // 3D用スクロールスピード
    public float m_f3DScrollSpeed = 200.0f;
    /// <summary>
    /// The x distance at which the carrier counts as fully off screen: +100 on the right and -100
    /// on the left.
    /// </summary>
    float defaultOutPos = 100.0f;

    // 回転率変更用
    public float m_YRotOfs = 1.0f;
    public float m_XRotOfs = 1.0f;
    /// <summary>
    /// When this is true, ContinueDrag skips the yaw rotation and only moves the model vertically.
    /// </summary>
    bool m_YRotLock;

    // ドラッグ関連
    Vector3 m_StartRotate;

    // オート回転用
    float m_RotationPower;
    /// <summary>
    /// Holds the direction for the decaying spin that StartRotationCharacter begins and
    /// UpdateRotationCharacter plays.
    /// </summary>
    bool m_isLeftRotation;
    bool m_isRotation;

    // 3D移動回数
    Vector3 m_FirstTouchPos;

    // 切り替え時のスクロール用配列
    private ArrayList m_ScrollArray = new ArrayList();

    /// <summary>
    /// These are base values. SwipeTopLimit and SwipeBottomLimit add the actor's Y offset and a
    /// term that depends on scale.
    /// </summary>
    float m_SwipeTop = 95.0f;
    float m_SwipeBottom = 0.0f;

    // 3D移動用
    Vector3 m_3DToMovePos;
    public float m_3DMovePower = 5.0f;
    /// <summary>
    /// True while UpdateMoveCharacter is easing toward m_3DToMovePos. While it is false, the model
    /// is instead pulled back inside the limits.
    /// </summary>
    bool m_is3DMove;

    // 3Dピンチイン・アウト
    bool m_isPinch;
    /// <summary>
    /// m_PinchDistance is the finger distance from the previous OnPinch call, and m_3DToScale is
    /// the scale that UpdateScaleCharacter eases toward.
    /// </summary>
    float m_PinchDistance;
    Vector3 m_3DToScale;
    public float m_PinchMaxSize = 2.5f;
    public float m_PinchMinSize = 0.5f;
    public float m_PinchPower = 0.3f;
    float SwipeTopLimit
    {
        get
        {
            // The top limit rises by 10 for each unit of scale. With a top of 95 and an actor
            // offset of 0, scale 1 gives 105 and scale 2.5 gives 120.
            return m_SwipeTop + ParentScene.m_ActorYofs[(int)GameData.Instance.PlayCharacter] + (m_3DObject.transform.localScale.x * 10.0f);
        }
    }
    float SwipeBottomLimit
    {
        get
        {
            // The bottom limit moves by 200 for each unit of scale away from 1. With an offset of
            // 0, scale 1 gives 0, scale 0.5 gives 100 and scale 2.5 gives -300. At scale 0.5 both
            // limits are 100, so the allowed range shrinks to zero.
            return m_SwipeBottom + ParentScene.m_ActorYofs[(int)GameData.Instance.PlayCharacter] + (1.0f - m_3DObject.transform.localScale.x) * 200.0f;
        }
    }

    // ページ切り替え矢印
    public ButtonZoomAnimSprite m_ArrowLeft;
    public ButtonZoomAnimSprite m_ArrowRight;

    // コスチューム情報用
    public Vector2 m_ArrowZoomSize1 = Vector2.one;
    public Vector2 m_ArrowZoomSize2 = Vector2.one;
    public float m_ArrowZoomSpeed = 1.0f;
    /// <summary>
    /// This is the progress, from 0 to 1, of the current half of the arrow pulse. m_ArrowZooming1
    /// chooses which size the pulse moves toward.
    /// </summary>
    private float m_ArrowZoomWait = 0.0f;
    private bool m_ArrowZooming1 = true;
    public bool m_isArrowZoom = true;

    // 背景リソース読み込み用
    private bool m_isLoadingImg;

    // 現在の親シーンを取得
    CoordinateScene ParentScene
    {
        get
        {
            // A GetComponent runs on every access, and the property returns null if the parent
            // lacks CoordinateScene, so every caller needs that component in place.
            var obj = transform.parent.gameObject;
            CoordinateScene scene = obj.GetComponent<CoordinateScene>();
            return scene;
        }
    }

    // 現在の衣装
    public int Costume
    {
        // These properties read and write the live ID array directly, so a value set here is what
        // Save later writes out.
        get { return m_CoordinateID[(int)CoordinateType.Clothes]; }
        set { m_CoordinateID[(int)CoordinateType.Clothes] = value; }
    }

    // 現在の頭飾り
    public int HeadAccesory
    {
        get { return m_CoordinateID[(int)CoordinateType.HeadAccessories]; }
        set { m_CoordinateID[(int)CoordinateType.HeadAccessories] = value; }
    }

    // 現在の顔飾り
    public int FaceAccesory
    {
        get { return m_CoordinateID[(int)CoordinateType.FaceAccessories]; }
        set { m_CoordinateID[(int)CoordinateType.FaceAccessories] = value; }
    }

    // 現在の背景
    public int BackGround
    {
        get { return m_CoordinateID[(int)CoordinateType.BackGrounds]; }
        set { m_CoordinateID[(int)CoordinateType.BackGrounds] = value; }
    }

    // 背景のリストデータ
    public ArrayList BGArray
    {
        // This returns the list object itself rather than a copy, so DestroyController's Clear
        // also empties what callers got from here.
        get { return m_ItemArrays[(int)CoordinateType.BackGrounds]; }
    }

    //-------------------------------------------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns></returns>
    public bool Initialize()
    {
        // The play data is read twice: once into the live IDs and once into the snapshot that
        // SavePre restores.
        var payload = CoreData.Instance.GetSaveData.GetPayload;

        var data = payload.GetPlayData();
        m_CoordinateID[(int)CoordinateType.Clothes] = data.Costume;
        m_CoordinateID[(int)CoordinateType.BackGrounds] = data.BGPicture;
        m_CoordinateID[(int)CoordinateType.HeadAccessories] = data.HeadAccessory;
        m_CoordinateID[(int)CoordinateType.FaceAccessories] = data.FaceAccessory;

        m_PreCoordinateID[(int)CoordinateType.Clothes] = data.Costume;
        m_PreCoordinateID[(int)CoordinateType.BackGrounds] = data.BGPicture;
        m_PreCoordinateID[(int)CoordinateType.HeadAccessories] = data.HeadAccessory;
        m_PreCoordinateID[(int)CoordinateType.FaceAccessories] = data.FaceAccessory;

        // Every category gets an empty list so none is null. Three lists are then replaced with
        // the parent scene's lists, and the head list is filled by InitializeHeadAccessories.
        for (int i = 0; i < System.Enum.GetValues(typeof(CoordinateType)).Length; ++i)
        {
            m_ItemArrays[i] = new ArrayList();
        }


        m_ItemArrays[(int)CoordinateType.Clothes] = ParentScene.HaveClothes(GameData.Instance.PlayCharacter);
        m_ItemArrays[(int)CoordinateType.BackGrounds] = ParentScene.HaveBackground2D();
        m_ItemArrays[(int)CoordinateType.FaceAccessories] = ParentScene.HaveFaceAccessories(GameData.Instance.PlayCharacter);

        // FaceAccessories(表情小物)に「なし」の項目を挿入(House080)
        AddNoItem(ref m_ItemArrays[(int)CoordinateType.FaceAccessories]);

        // This must run after the face list is built. It clears the empty head list, loads the
        // owned head accessories, and adds a "なし" entry according to the character.
        InitializeHeadAccessories();

        // メニュー用画像を読み込む
        ResourceObj menu_tex_obj = ParentScene.MenuResource(CoordinateScene.ResourceType.COO2D);
        // The menu texture replaces _MainTex on the menu's shared material before SetStart is
        // called.
        var textureName = "2D_01A_clothes_menu";
        Texture menu_tex = menu_tex_obj.GetTexture(ref textureName);
        m_RootMenu.parentManager.material.SetTexture("_MainTex", menu_tex);
        m_RootMenu.SetStart();

        // ルートの背景画像を更新
        ResourceObj root_bg_obj1 = ParentScene.BGResource(m_CoordinateID[(int)CoordinateType.BackGrounds]);
        // The D2 format pads the ID to two digits, so background ID 7 loads the texture named
        // 2D_01A_communication_bg_07.
        string name1 = string.Format("2D_01A_communication_bg_{0:D2}" , m_CoordinateID[(int)CoordinateType.BackGrounds]);
        Texture tex1 = root_bg_obj1.GetTexture(ref name1);
        m_RootBG1.parentManager.material.SetTexture("_MainTex", tex1);
        tex1 = null;

        // The second root gets a different background than the first: ID 1 pairs with 2, and every
        // other ID pairs with 1. That root starts off screen, and its texture is replaced before
        // it scrolls in.
        int no = 1;
        if (m_CoordinateID[(int)CoordinateType.BackGrounds] == 1)
        {
            no = 2;
        }
        ResourceObj root_bg_obj2 = ParentScene.BGResource(no);
        string name2 = string.Format("2D_01A_communication_bg_{0:D2}", no);
        Texture tex2 = root_bg_obj2.GetTexture(ref name2);
        m_RootBG2.parentManager.material.SetTexture("_MainTex", tex2);
        tex2 = null;

        m_RootBG1.SetStart();
        m_RootBG2.SetStart();

        if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Setuna)
        {
            if (m_ItemArrays[(int)CoordinateType.HeadAccessories].Count <= 0)
            {
                AddNoItem(ref m_ItemArrays[(int)CoordinateType.HeadAccessories]);
            }
        }

        // Always returns true; failures in the resource calls are not turned into a false result.
        return true;
    }

    /// <summary>
    /// アイテム配列にブランクアイテムを挿入する
    /// </summary>
    /// <param name="_list"></param>
    void AddNoItem(ref ArrayList _list)
    {
        // The placeholder has ID 0 and the name "なし". It is inserted at index 0 so it becomes the
        // first page, and UpdateShowItemInfo recognises it by these two values and leaves it out
        // of the count.
        AcPurchaseData.InPurchaseData item = new AcPurchaseData.InPurchaseData();
        item.ID = 0;
        item.ProductName = "なし";
        item.CharaType = -1;
        item.SaleType = 1;
        item.Price = 0;
        item.WPValue = 0;
        _list.Insert(0, item);
    }

    /// <summary>
    /// コントローラーがシーンから切り離される時
    /// </summary>
    public void DestroyController()
    {
        // After this call the three arrays are null, so Update, Save, SavePre and the
        // item-stepping methods must not run on this controller again.
        m_ScrollArray.Clear();
        m_ItemArrays[(int)CoordinateType.Clothes].Clear();
        m_ItemArrays[(int)CoordinateType.BackGrounds].Clear();
        m_ItemArrays[(int)CoordinateType.HeadAccessories].Clear();
        m_ItemArrays[(int)CoordinateType.FaceAccessories].Clear();
    
        m_ItemArrays = null;
        m_CoordinateID = null;
        m_PreCoordinateID = null;
    }

    /// <summary>
    /// 3D関連のオブジェクトを削除する
    /// </summary>
    public void ClearControllObject()
    {
        // 3Dオブジェクト削除
        m_3DObject = null;
    }

    /// <summary>
    /// 頭飾りのリストを更新する
    /// </summary>
    public void InitializeHeadAccessories()
    {
        // Any previous head list is cleared before it is replaced, which lets this method run
        // again when the character or the owned items change.
        if (m_ItemArrays[(int)CoordinateType.HeadAccessories] != null)
        {
            m_ItemArrays[(int)CoordinateType.HeadAccessories].Clear();
        }
        m_ItemArrays[(int)CoordinateType.HeadAccessories] = ParentScene.HaveHeadAccessories(GameData.Instance.PlayCharacter);

        // Kazusa always gets a "なし" entry at the front. Setuna gets one only when she owns no head
        // accessory, so her list is never empty.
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

    /// <summary>
    /// ボタンの入力
    /// </summary>
    /// <param name="buttonName">ボタンの名前</param>
    /// <returns></returns>
    public bool CallButton(string buttonName)
    {
        bool result = false;
        // The first switch performs the action. The second updates tab highlighting only for the
        // four category buttons, so pressing an arrow does not change the highlighted tab.
        switch (buttonName)
        {
            // 服切り替え
            case "btn_clothes":
                ChangeCoordinateInfo(CoordinateType.Clothes);
                break;

            // 頭切り替え
            case "btn_headaccessories":
                ChangeCoordinateInfo(CoordinateType.HeadAccessories);
                break;

            // 顔切り替え
            case "btn_faceaccessories":
                ChangeCoordinateInfo(CoordinateType.FaceAccessories);
                break;

            // 背景切り替え
            case "btn_background":
                ChangeCoordinateInfo(CoordinateType.BackGrounds);
                break;

            case "btn_arrow_l":
                PreItem();
                break;

            case "btn_arrow_r":
                NextItem();
                break;
        }
        switch (buttonName)
        {
            // 服切り替え
            case "btn_clothes":
            case "btn_headaccessories":
            case "btn_faceaccessories":
            case "btn_background":
                ChangeButtonActive(buttonName);
                break;
        }

        return result;
    }

    /// <summary>
    /// ボタンのアクティブ状態を変更する
    /// </summary>
    /// <param name="buttonName">ボタンの名前</param>
    private void ChangeButtonActive(string buttonName)
    {
        // Each button is found by name on the menu and cast to ButtonSprite. A name that is
        // missing, or a sprite of another type, gives null here.
        ButtonSprite  clothSprite = m_RootMenu.GetSprite("btn_clothes")             as ButtonSprite;
        ButtonSprite  heSprite    = m_RootMenu.GetSprite("btn_headaccessories")     as ButtonSprite;
        ButtonSprite  faceSprite  = m_RootMenu.GetSprite("btn_faceaccessories")     as ButtonSprite;
        ButtonSprite  bgSprite    = m_RootMenu.GetSprite("btn_background")          as ButtonSprite;

        // Every tab is reset to UV 0 and made touchable. The pressed tab then gets UV 1 and
        // becomes untouchable, so the active tab cannot be pressed again.
        clothSprite.ChangeUVNo(0);  clothSprite.IsTouch = true;

        // Head and face buttons that are in the Disable state are left alone, so this reset does
        // not turn them back on.
        if (heSprite.m_btnState != ButtonSprite.ButtonState.Disable)
        {
            heSprite.ChangeUVNo(0);   heSprite.IsTouch = true;
        }

        if (faceSprite.m_btnState != ButtonSprite.ButtonState.Disable)
        {
            faceSprite.ChangeUVNo(0); faceSprite.IsTouch = true;
        }

        bgSprite.ChangeUVNo(0);     bgSprite.IsTouch = true;

        switch (buttonName)
        {
            case "btn_clothes":
                clothSprite.IsTouch = false;
                clothSprite.ChangeUVNo(1);
                break;

            case "btn_headaccessories":
                heSprite.IsTouch = false;
                heSprite.ChangeUVNo(1);
                break;

            case "btn_faceaccessories":
                faceSprite.IsTouch = false;
                faceSprite.ChangeUVNo(1);
                break;

            case "btn_background":
                bgSprite.IsTouch = false;
                bgSprite.ChangeUVNo(1);
                break;
        }

    }

    /// <summary>
    /// 3D用オブジェクトをピンチイン、ピンチアウトで大きさを変える
    /// </summary>
    /// <param name="pos1"></param>
    /// <param name="pos2"></param>
    public void OnPinch(Vector3 pos1, Vector3 pos2)
    {
        // Setting z to zero means only the distance in the screen plane counts.
        pos1.z = 0.0f;
        pos2.z = 0.0f;
        var distance = Vector3.Distance(pos1, pos2);
        // The first call after OffPinch only records the starting distance and scale. Scaling
        // begins on the second call.
        if (m_isPinch == false)
        {
            m_PinchDistance = distance;
            m_3DToScale = m_3DObject.transform.localScale;
            m_isPinch = true;
            return;
        }
        Vector3 local = m_3DObject.transform.localScale;
        // The change in the ratio is damped by m_PinchPower. With a power of 0.3, fingers going
        // from 100 to 120 apart give 1.2, which becomes 1.06; going from 100 to 80 gives 0.8,
        // which becomes 0.94.
        float power = distance / m_PinchDistance;
        if (power > 1.0f)
        {
            power = 1.0f + (power - 1.0f) * m_PinchPower;
        }
        else if (power < 1.0f)
        {
            power = 1.0f - (1.0f - power) * m_PinchPower;
        }
        // Only x is compared, and a clamped result is set on all three axes, so the clamp keeps
        // the scale uniform. For example, 2.4 × 1.06 = 2.544 is clamped to 2.5.
        Vector3 to_scale = local * power;
        if (to_scale.x >= m_PinchMaxSize)
        {
            to_scale.x = m_PinchMaxSize;
            to_scale.y = m_PinchMaxSize;
            to_scale.z = m_PinchMaxSize;
        }
        else if (to_scale.x <= m_PinchMinSize)
        {
            to_scale.x = m_PinchMinSize;
            to_scale.y = m_PinchMinSize;
            to_scale.z = m_PinchMinSize;
        }
        m_3DToScale = to_scale;
        // The baseline distance is updated on every call, so each ratio is measured from the
        // previous call and successive changes compound.
        m_PinchDistance = distance;
    }

    /// <summary>
    /// 3Dのピンチイン、ピンチアウト状態を解除する
    /// </summary>
    public void OffPinch()
    {
        m_isPinch = false;
    }

    /// <summary>
    /// 3D用オブジェクトを指定した場所に移動する
    /// </summary>
    /// <param name="now_pos"></param>
    public void OnDrag(Vector3 now_pos)
    {
        // This only records the anchor point. ContinueDrag measures each delta from here.
        m_StartRotate = now_pos;
    }

    /// <summary>
    /// 3D用オブジェクトを回転させる
    /// </summary>
    /// <param name="now_pos"></param>
    public void ContinueDrag(Vector3 now_pos)
    {
        // The x and y components are swapped, so horizontal finger motion turns the model and
        // vertical motion moves it up or down.
        Vector3 add = now_pos - m_StartRotate;
        float temp = add.x;
        add.x = add.y;
        add.y = temp;
    
        Quaternion spin = m_3DObject.transform.rotation;
        Quaternion rotation = Quaternion.identity;

        if (m_YRotOfs > 0 && !m_YRotLock)
        {
            // The model turns about the down axis by the horizontal delta divided by m_YRotOfs
            // degrees, so 30 units of motion with an offset of 1 gives 30 degrees. Because the
            // rotation is multiplied on the right, it is applied about the model's own axis.
            rotation = Quaternion.AngleAxis(add.y / m_YRotOfs, Vector3.down);
        }
        spin = spin * rotation;
        m_3DObject.transform.rotation = spin;

        Vector3 pos = m_3DObject.transform.position;

        // The vertical delta is divided by 10, so 50 units of motion moves the model 5 units. The
        // result is clamped to the current limits and stored as a target for UpdateMoveCharacter.
        pos.y += add.x / 10.0f;
        if (pos.y > SwipeTopLimit)
        {
            pos.y = SwipeTopLimit;
        }
        else if (pos.y < SwipeBottomLimit)
        {
            pos.y = SwipeBottomLimit;
        }
        m_3DToMovePos = pos;
        m_is3DMove = true;

        // Resetting the anchor makes the next call's delta count only the motion since this call.
        m_StartRotate = now_pos;
    }

    /// <summary>
    /// 3D用オブジェクトの回転状態を解除する
    /// </summary>
    /// <param name="now_pos"></param>
    public void OffDrag(Vector3 now_pos)
    {
        // The anchor is updated here too, so a later ContinueDrag without a new OnDrag still
        // measures from the release point.
        m_StartRotate = now_pos;
    }

    /// <summary>
    /// 記録した座標の距離を取得する
    /// </summary>
    /// <param name="vOld"></param>
    /// <param name="vNew"></param>
    /// <returns></returns>
    float GetDistance(Vector3 vOld, Vector3 vNew)
    {
        // Both z values are zeroed so that only the distance in the screen plane is returned.
        vOld.z = 0;
        vNew.z = 0;
        return (Vector3.Distance(vOld, vNew));
    }

    /// <summary>
    /// 入力などによるデータを保存
    /// </summary>
    public void Save()
    {
        // The live IDs are written into the PlayData object that GetPlayData returns.
        var payload = CoreData.Instance.GetSaveData.GetPayload;
        PlayData data = payload.GetPlayData();
        data.Costume = m_CoordinateID[(int)CoordinateType.Clothes];
        data.BGPicture = m_CoordinateID[(int)CoordinateType.BackGrounds];
        data.HeadAccessory = m_CoordinateID[(int)CoordinateType.HeadAccessories];
        data.FaceAccessory = m_CoordinateID[(int)CoordinateType.FaceAccessories];
    }

    /// <summary>
    /// 記録用データを保存
    /// </summary>
    public void SavePre()
    {
        // The IDs captured in Initialize are written back, replacing every choice made since the
        // screen opened.
        var payload = CoreData.Instance.GetSaveData.GetPayload;
        PlayData data = payload.GetPlayData();
        data.Costume = m_PreCoordinateID[(int)CoordinateType.Clothes];
        data.BGPicture = m_PreCoordinateID[(int)CoordinateType.BackGrounds];
        data.HeadAccessory = m_PreCoordinateID[(int)CoordinateType.HeadAccessories];
        data.FaceAccessory = m_PreCoordinateID[(int)CoordinateType.FaceAccessories];
    }

    /// <summary>
    /// 次の項目に変更
    /// </summary>
    public void NextItem()
    {
        // 表示位置が最後じゃなかったらページ切り替え用ボタン有効
        if (m_NowNo < (m_ItemArrays[(int)m_NowType].Count - 1))
        {
            // The new ID is stored before the transition starts. Backgrounds skip the label update
            // here because StartChangeBackGround or UpdateChangeBackGround shows it once the
            // texture is in place.
            m_NowNo += 1;
            m_CoordinateID[(int)m_NowType] = ((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]).ID;
            if (m_NowType != CoordinateType.BackGrounds)
            {
                UpdateShowItemInfo(((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]));
            }
            // Nothing happens at the last index, and pressing the arrow then does not start a
            // transition.
            StartChangeItems(ChangeType.Next);
        }
    }

    /// <summary>
    /// 前の項目に変更
    /// </summary>
    public void PreItem()
    {
        // 表示位置が最初じゃなかったらページ切り替え用ボタン有効
        if (m_NowNo > 0)
        {
            // This mirrors NextItem: nothing happens at index 0, and the ID and label change
            // before the Pre transition starts.
            m_NowNo -= 1;
            m_CoordinateID[(int)m_NowType] = ((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]).ID;
            if (m_NowType != CoordinateType.BackGrounds)
            {
                UpdateShowItemInfo(((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]));
            }
            StartChangeItems(ChangeType.Pre);
        }
    }

    /// <summary>
    /// 現在の情報を変更
    /// </summary>
    /// <param name="type">どのタイプのコーディネートか</param>
    private void ChangeCoordinateInfo(CoordinateType type)
    {
        // The -1 is a temporary value that ChangeShowFrame replaces with the index
        // FindPurchaseData returns for the current ID.
        m_NowNo = -1;
        m_NowType = type;
        ChangeShowFrame();
    }

    /// <summary>
    /// 背景用画像を変更
    /// </summary>
    /// <param name="spr">適応するスプライト</param>
    private void LoadBackgroundTexture(TouchSprite spr)
    {
        // The texture name is built from the current background ID so it can be compared with the
        // name of the sprite's current texture.
        ResourceObj temp_res = ParentScene.BGResource(m_CoordinateID[(int)CoordinateType.BackGrounds]);
        string name = string.Format("2D_01A_communication_bg_{0:D2}", (m_CoordinateID[(int)CoordinateType.BackGrounds]));
        // When the names already match, nothing is loaded or unloaded.
        if (spr.parentManager.material.mainTexture.name != name)
        {
            Texture tempTex = spr.parentManager.material.mainTexture;
            Texture tex = temp_res.GetTexture(ref name);
            spr.parentManager.material.SetTexture("_MainTex", tex);
            tex = null;

            // The old texture is unloaded only after the new one is set on the material, so the
            // material never refers to an unloaded texture.
            Resources.UnloadAsset(tempTex);
            tempTex = null;
        }
        temp_res = null;
    }

    /// <summary>
    /// 3Dオブジェクトを読み込む
    /// </summary>
    /// <param name="go">表示オブジェクト</param>
    private void Load3DObject(GameObject go)
    {
        // Starts the parent scene's actor reload. The load state stays at Loading until
        // EndLoad3DObject is called.
        ParentScene.ReLoadActer();
    }

    /// <summary>
    /// 3Dオブジェクトが入ってきたときの終了処理
    /// </summary>
    public void EndLoad3DObject()
    {
        // The carrier left on one side and now re-enters from the other. After Next it left past
        // -100 and comes back from +100; after Pre it does the reverse.
        if (m_ChangeType == ChangeType.Next)
        {
            Vector3 pos = m_Carry.transform.position;
            pos.x = defaultOutPos;
            m_Carry.transform.position = pos;
        }
        else
        {
            Vector3 pos = m_Carry.transform.position;
            pos.x = -defaultOutPos;
            m_Carry.transform.position = pos;
        }
        // Setting ObjectIn lets UpdateChange3DObject slide the carrier back to x 0 and finish the
        // change.
        m_loadState = ObjectLoadState.ObjectIn;
    }

    /// <summary>
    /// キャラクターの自動回転開始
    /// </summary>
    /// <param name="isLeft">左回転か</param>
    /// <param name="power">パワー</param>
    public void StartRotationCharacter(bool isLeft,float power)
    {
        m_isLeftRotation = isLeft;
        // The power is scaled by 0.1 and then shrinks by 5% on each update call. A power of 100
        // becomes 10, which falls to 0.1 or below after about 90 calls, so the length of the spin
        // depends on the frame rate.
        m_RotationPower = power * 0.1f;
        m_isRotation = true;
    }

    /// <summary>
    /// キャラクター自動回転
    /// </summary>
    public void UpdateRotationCharacter()
    {
        if(m_isRotation == false)
        {
            return;
        }
        Vector3 rot;
        if(m_isLeftRotation)
        {
            // This is the turning speed in degrees per second about the Y axis, in the chosen
            // direction.
            rot = Vector3.down * m_RotationPower * GameData.deltaTime;
        }
        else
        {
            rot = Vector3.up * m_RotationPower * GameData.deltaTime;
        }
        m_3DObject.transform.Rotate(rot);
        m_RotationPower *= 0.95f;
        if(m_RotationPower <= 0.1f)
        {
            m_isRotation = false;
        }
    }

    /// <summary>
    /// 3D用オブジェクトの移動処理
    /// </summary>
    private void UpdateMoveCharacter()
    {
        // When there is no drag target, a model left outside the limits, for example because
        // scaling moved them, is pulled back by a step that is proportional to how far it is past
        // the limit. With power 5, an overshoot of 10 and a frame of 0.016 s, the step is 0.4.
        if (m_is3DMove == false)
        {
            if (m_3DObject != null)
            {
                Vector3 pos = m_3DObject.transform.position;
                if (pos.y > SwipeTopLimit)
                {
                    float add = (pos.y - SwipeTopLimit);
                    pos.y -= (add * m_3DMovePower * 0.5f * GameData.deltaTime);
                    // The model snaps onto the limit once it is within 0.001, so the approach ends
                    // instead of creeping forever.
                    if (pos.y <= SwipeTopLimit + 0.001f)
                    {
                        pos.y = SwipeTopLimit;
                    }
                    m_3DObject.transform.position = pos;
                }
                else if (pos.y < SwipeBottomLimit)
                {
                    float add = (SwipeBottomLimit - pos.y);
                    pos.y += (add * m_3DMovePower * 0.5f * GameData.deltaTime);
                    if (pos.y >= SwipeBottomLimit - 0.001f)
                    {
                        pos.y = SwipeBottomLimit;
                    }
                    m_3DObject.transform.position = pos;
                }
            }
            return;
        }
        Vector3 new_pos = m_3DObject.transform.position;
        float now = (m_3DToMovePos.y - new_pos.y);
        // The model moves toward the drag target at four times the spring-back rate. With power 5,
        // each second covers a factor of 20 times the gap, scaled by frame time.
        new_pos.y += (now * m_3DMovePower * 4.0f * GameData.deltaTime);
        m_3DObject.transform.position = new_pos;
        float dis = Vector3.Distance(m_3DObject.transform.position,m_3DToMovePos);
        // The move ends once the full 3D distance to the target is 1 or less, and the model snaps
        // to the target.
        if(dis <= 1.0f)
        {
            m_3DObject.transform.position = m_3DToMovePos;
            m_is3DMove = false;
        }
    }

    /// <summary>
    /// キャラクターとピンチイン、ピンチアウト
    /// </summary>
    private void UpdateScaleCharacter()
    {
        if(m_isPinch == false)
        {
            return;
        }
        Vector3 pos = m_3DObject.transform.position;
        // This keeps the model at the same relative height while the scale changes. rate is the
        // distance from the center of the allowed range as a fraction of its size; after scaling,
        // the range is recomputed and the model is placed at the same fraction.
        float full = SwipeTopLimit - SwipeBottomLimit;
        float half = full / 2.0f;
        float center_y = half + SwipeBottomLimit;
        float now = (center_y - pos.y);
        float rate = 0.0f;
        if (full != 0.0f)
        {
            rate = now / full;
        }
        // The scale moves toward m_3DToScale by a step that is proportional to the target and to
        // frame time. It is set to the target exactly when the condition on the next line holds.
        Vector3 scale = m_3DObject.transform.localScale;
        if (m_3DToScale.x > scale.x)
        {
            scale += (m_3DToScale) * 0.01f * GameData.deltaTime;
            if (m_3DToScale.x >= scale.x + 0.01f)
            {
                scale = m_3DToScale;
            }
        }
        else if (m_3DToScale.x < scale.x)
        {
            scale -= (m_3DToScale) * 0.01f * GameData.deltaTime;
            if (m_3DToScale.x <= scale.x - 0.01f)
            {
                scale = m_3DToScale;
            }
        }
        m_3DObject.transform.localScale = scale;

        // When the model's WA2Actress has options, every option object of the parent scene's main
        // actor gets the same scale as the model.
        var wa2Actress = m_3DObject.GetComponent<WA2Actress>();
        if (wa2Actress.m_Options != null)
        {
            GameObject[] objs = ParentScene.MainActor().m_Options;
            foreach (var obj in objs)
            {
                obj.transform.localScale = scale;
            }
        }

        float new_full = SwipeTopLimit - SwipeBottomLimit;
        float new_half = new_full / 2.0f;
        float new_center_y = new_half + SwipeBottomLimit;
		pos.y = - ( rate * new_full) + new_center_y;
        // When the old range was zero, for example scale 0.5 with base limits of 95 and 0, rate
        // was forced to 0 and the model sits at the new center. It is then lowered by 5% of the
        // new range.
        if (full == 0f && new_full != 0)
        {
            pos.y -= (new_full * 0.05f);
        }
        m_3DObject.transform.position = pos;
    }

    /// <summary>
    /// 3Dオブジェクトの切り替え
    /// </summary>
    private void StartChange3DObject(ChangeType type)
    {
        m_loadState = ObjectLoadState.ObjectOut;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        // Runs once per frame. The category transition comes first, then the arrow pulse, rotation
        // and scale. Movement runs last so its spring-back sees the limits that this frame's
        // scaling just changed.
        switch (m_NowType)
        {
            case CoordinateType.Clothes:
                UpdateChange3DObject();
                break;

            case CoordinateType.HeadAccessories:
                UpdateChange3DObject();
                break;

            case CoordinateType.FaceAccessories:
                UpdateChange3DObject();
                break;

            case CoordinateType.BackGrounds:
                UpdateChangeBackGround();
                break;
        }
        UpdatePageButton();
        UpdateRotationCharacter();
        UpdateScaleCharacter();
        UpdateMoveCharacter();
    }

    /// <summary>
    /// ページ切り替え時の処理を開始
    /// </summary>
    /// <param name="type">どんな切り替えか</param>
    private void StartChangeItems(ChangeType type)
    {
        // Touch input stays off until EndChangeItem. The scroll array is cleared so
        // StartChangeBackGround can fill it again in a fresh order.
        ParentScene.IsActiveTouch = false;
        m_ChangeType = type;
        m_ScrollArray.Clear();

        switch (m_NowType)
        {
            case CoordinateType.Clothes:
                StartChange3DObject(type);
                break;

            case CoordinateType.HeadAccessories:
                StartChange3DObject(type);
                break;

            case CoordinateType.FaceAccessories:
                StartChange3DObject(type);
                break;

            case CoordinateType.BackGrounds:
                StartChangeBackGround(type);
                break;
        }
        // The arrow pulse is paused during the transition and resumed by EndChangeItem.
        m_isArrowZoom = false;
    }

    /// <summary>
    /// ページ切り替え時の終了処理
    /// </summary>
    private void EndChangeItem()
    {
        // Resetting to None stops the per-frame transition methods, and ChangePageButton then
        // shows or hides the arrows for the new index.
        m_ChangeType = ChangeType.None;
        ParentScene.IsActiveTouch = true;
        ChangePageButton();
        m_isArrowZoom = true;
    }

    /// <summary>
    /// コーディネートを変更するときに設定するメソッド
    /// </summary>
    private void UpdateChange3DObject()
    {
        // The method also does nothing when there is no model, so a change started after
        // ClearControllObject never moves the carrier.
        if (m_ChangeType == ChangeType.None || m_3DObject == null)
        {
            return;
        }

        // For Next the carrier moves toward negative x. At 200 units per second, going from 0 to
        // -100 takes half a second.
        int dir = 1;
        if (m_ChangeType == ChangeType.Next)
        {
            dir = -1;
        }

        GameObject go = m_Carry;

        // The carrier switches from ObjectOut to Loading once it passes ±100 in the direction of
        // travel. No movement happens in Loading, because the move step below only runs for
        // ObjectOut and ObjectIn.
        if (m_loadState == ObjectLoadState.ObjectOut)
        {
            if (m_ChangeType == ChangeType.Next)
            {
                if (go.transform.position.x <= -defaultOutPos)
                {
                    m_loadState = ObjectLoadState.Loading;
                    Load3DObject(go);
                    return;
                }
            }
            else
            {
                if (go.transform.position.x >= defaultOutPos)
                {
                    m_loadState = ObjectLoadState.Loading;
                    Load3DObject(go);
                    return;
                }
            }
        }
        else if (m_loadState == ObjectLoadState.ObjectIn)
        {
            // 移動終了
            if (m_ChangeType == ChangeType.Next)
            {
                // The change finishes when the carrier crosses x 0 coming back; it is snapped to
                // exactly 0 so small overshoots do not build up.
                if ((go.transform.position.x) <= 0.0f)
                {
                    Vector3 pos = go.transform.position;
                    pos.x = 0.0f;
                    go.transform.position = pos;
                    EndChangeItem();
                    return;
                }
            }
            else
            {
                if ((go.transform.position.x) >= 0.0f)
                {
                    Vector3 pos = go.transform.position;
                    pos.x = 0.0f;
                    go.transform.position = pos;
                    EndChangeItem();
                    return;
                }
            }
        }

        // 移動処理
        if (m_loadState == ObjectLoadState.ObjectOut || m_loadState == ObjectLoadState.ObjectIn)
        {
            Vector3 pos = go.transform.position;
            pos.x += ((GameData.deltaTime * m_f3DScrollSpeed) * dir);
            go.transform.position = pos;
        }
    }

    /// <summary>
    ///　背景を切り替える前処理
    /// </summary>
    /// <param name="type">切り替えのタイプ</param>
    private void StartChangeBackGround(ChangeType type)
    {
        // The sprite that sits at x 640 or beyond is the one that scrolls in. After the swap it is
        // m_ScrollArray[1] for Next and m_ScrollArray[0] for Pre, and the other sprite is the one
        // currently on screen. When both comparisons could match at exactly 640, the first branch
        // wins.
        TouchSprite spr1 = m_RootBG1.GetSprite("BG");
        TouchSprite spr2 = m_RootBG2.GetSprite("BG");

        if ((type == ChangeType.Next && (spr2.transform.position.x >= 640.0f)) ||
            (type == ChangeType.Pre && (spr1.transform.position.x >= 640.0f)))
        {
            m_ScrollArray.Add(spr1);
            m_ScrollArray.Add(spr2);
        }
        else if ((type == ChangeType.Next && (spr2.transform.position.x <= 640.0f)) ||
               (type == ChangeType.Pre && (spr1.transform.position.x <= 640.0f)))
        {
            m_ScrollArray.Add(spr2);
            m_ScrollArray.Add(spr1);
        }

        // For Next, the on-screen sprite is set to 320 and the incoming one waits at 960. For Pre,
        // the incoming one is moved to -320 and the on-screen one stays at 320.
        Vector3 pos;
        if (type == ChangeType.Next)
        {
            pos = ((TouchSprite)m_ScrollArray[0]).transform.position;
            pos.x = 320.0f;
            ((TouchSprite)m_ScrollArray[0]).transform.position = pos;
            ((TouchSprite)m_ScrollArray[0]).TransformSprite();

            pos = ((TouchSprite)m_ScrollArray[1]).transform.position;
            pos.x = 960.0f;
            ((TouchSprite)m_ScrollArray[1]).transform.position = pos;
            ((TouchSprite)m_ScrollArray[1]).TransformSprite();
            // If the background resource is not loaded yet, its load starts and the scroll waits.
            // UpdateChangeBackGround applies the texture and the label when the resource is ready.
            if (!ParentScene.IsBGResource(m_CoordinateID[(int)CoordinateType.BackGrounds]))
            {
                ParentScene.LoadBGResource(m_CoordinateID[(int)CoordinateType.BackGrounds]);
                m_isLoadingImg = true;
            }
            else
            {
                LoadBackgroundTexture((TouchSprite)m_ScrollArray[1]);
                UpdateShowItemInfo(((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]));
            }
        }
        else if (type == ChangeType.Pre)
        {
            // The incoming sprite is moved from its parking spot at 960 to -320, so it can scroll
            // in from the left.
            pos = ((TouchSprite)m_ScrollArray[0]).transform.position;
            pos.x = -320.0f;
            ((TouchSprite)m_ScrollArray[0]).transform.position = pos;
            ((TouchSprite)m_ScrollArray[0]).TransformSprite();
            if (!ParentScene.IsBGResource(m_CoordinateID[(int)CoordinateType.BackGrounds]))
            {
                ParentScene.LoadBGResource(m_CoordinateID[(int)CoordinateType.BackGrounds]);
                m_isLoadingImg = true;
            }
            else
            {
                LoadBackgroundTexture((TouchSprite)m_ScrollArray[0]);
                UpdateShowItemInfo(((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]));
            }

            pos = ((TouchSprite)m_ScrollArray[1]).transform.position;
            pos.x = 320.0f;
            ((TouchSprite)m_ScrollArray[1]).transform.position = pos;
            ((TouchSprite)m_ScrollArray[1]).TransformSprite();
        }
    }

    /// <summary>
    /// 背景切り替え情報更新
    /// </summary>
    void UpdateChangeBackGround()
    {
        if (m_ChangeType == ChangeType.None)
        {
            return;
        }
        // While the image is loading, nothing scrolls. The frame that finds the resource ready
        // applies the texture and the label and then returns, so scrolling starts on the next
        // frame.
        if (m_isLoadingImg)
        {
            if (!ParentScene.IsBGResource(m_CoordinateID[(int)CoordinateType.BackGrounds]))
            {
                return;
            }
            if (m_ChangeType == ChangeType.Next)
            {
                LoadBackgroundTexture((TouchSprite)m_ScrollArray[1]);
            }
            else if (m_ChangeType == ChangeType.Pre)
            {
                LoadBackgroundTexture((TouchSprite)m_ScrollArray[0]);
            }
            m_isLoadingImg = false;
            UpdateShowItemInfo(((AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][m_NowNo]));
            return;
        }

        int dir = 1;
        if (m_ChangeType == ChangeType.Next)
        {
            dir = -1;
        }
        TouchSprite spr = m_ScrollArray[0] as TouchSprite;
        TouchSprite new_spr = m_ScrollArray[1] as TouchSprite;

        // Both sprites move by the same amount, 640 units per second. The 640-unit swap therefore
        // takes about one second.
        float moveTemp = m_fScrollSpeed * dir * GameData.deltaTime;

        Vector3 pos = spr.transform.position;
        pos.x += moveTemp;
        spr.transform.position = pos;

        pos = new_spr.transform.position;
        pos.x += moveTemp;
        new_spr.transform.position = pos;

        // 移動終了
        if (m_ChangeType == ChangeType.Next)
        {
            // For Next, the scroll ends when either sprite reaches its end point. The outgoing
            // sprite is parked at 960 and the new one is placed at 320, which keeps one sprite on
            // screen and one at 960 after every change.
            if (spr.transform.position.x <= -320.0f ||
                (new_spr.transform.position.x <= 320.0f))
            {
                pos = spr.transform.position;
                pos.x = 960.0f;
                spr.transform.position = pos;
                spr.TransformSprite();

                pos = new_spr.transform.position;
                pos.x = 320.0f;
                new_spr.transform.position = pos;
                new_spr.TransformSprite();

                EndChangeItem();
                return;
            }
        }
        else if (m_ChangeType == ChangeType.Pre)
        {
            // For Pre, the end test mirrors the Next case. The incoming sprite ends at 320 and the
            // outgoing one is parked at 960 again, so the parking spot is the same after both
            // directions.
            if (spr.transform.position.x >= 320.0f ||
                new_spr.transform.position.x >= 960.0f)
            {
                pos = spr.transform.position;
                pos.x = 320.0f;
                spr.transform.position = pos;
                spr.TransformSprite();

                pos = new_spr.transform.position;
                pos.x = 960.0f;
                new_spr.transform.position = pos;
                new_spr.TransformSprite();

                EndChangeItem();
                return;
            }
        }
        spr.TransformSprite();
        new_spr.TransformSprite();
    }

    /// <summary>
    /// 次のページに切り替わるときにページをめくるエフェクトを変更する
    /// </summary>
    void ChangeShowFrame()
    {
        ButtonSprite buttonLeft = m_ArrowLeft;
        ButtonSprite buttonRight = m_ArrowRight;
        TouchSprite show_frame = m_RootMenu.GetSprite("display_line");

        if (m_ItemArrays[(int)m_NowType] != null)
        {
            // findNo starts at -1 and is passed by reference so FindPurchaseData can fill in the
            // index of the current ID.
            int findNo = -1;
            var data = ParentScene.FindPurchaseData(m_ItemArrays[(int)m_NowType], m_CoordinateID[(int)m_NowType], ref findNo);
            m_NowNo = findNo;
            // With zero or one item there is nothing to step through, so both arrows are disabled.
            if (m_ItemArrays[(int)m_NowType].Count <= 1)
            {
                buttonLeft.ButtonDisable();
                buttonRight.ButtonDisable();
            }
            else
            {
                buttonLeft.ButtonEnable();
                buttonRight.ButtonEnable();
            }

            ChangePageButton();

            UpdateShowItemInfo(data);
        }
        else
        {
            buttonLeft.ButtonDisable();
            buttonRight.ButtonDisable();
            m_CoordinateName.Text = string.Empty;
            m_CoordinateNum.Text = string.Empty;
        }

        show_frame.DrawCtrl(true);
    }

    /// <summary>
    /// 次のページ切り替え時にボタンのアクティブ状態切り替え
    /// </summary>
    void ChangePageButton()
    {
        ButtonSprite buttonLeft = m_ArrowLeft;
        ButtonSprite buttonRight = m_ArrowRight;

        // The left arrow is hidden at the first item and when the ID was not found. The right
        // arrow is hidden at the last item; with an empty list, Count minus 1 is -1, so it is
        // hidden as well.
        if (m_NowNo <= 0)
        {
            buttonLeft.DrawCtrl(false);
        }
        else
        {
            buttonLeft.DrawCtrl(true);
        }

        if (m_NowNo >= m_ItemArrays[(int)m_NowType].Count - 1)
        {
            buttonRight.DrawCtrl(false);
        }
        else
        {
            buttonRight.DrawCtrl(true);
        }
    }

    /// <summary>
    /// ページ切り替え用ボタンの点滅処理を更新
    /// </summary>
    void UpdatePageButton()
    {
        // The arrows pulse only when no transition is running, the pulse is enabled, and both
        // arrows are inactive with their own animations finished.
        if (m_ChangeType != ChangeType.None)
        {
            return;
        }

        if (!m_isArrowZoom)
        {
            return;
        }

        if (!m_ArrowLeft.IsActive && m_ArrowLeft.IsAnimEnd &&
            !m_ArrowRight.IsActive && m_ArrowRight.IsAnimEnd)
        {
            // With a speed of 1, each half of the pulse lasts about one second. The first half
            // goes from Size2 to Size1 and the second half goes back. Only x and y are set, so z
            // keeps its value.
            m_ArrowZoomWait += (m_ArrowZoomSpeed * GameData.deltaTime);
            Vector3 scale = m_ArrowLeft.transform.localScale;
            if (m_ArrowZooming1)
            {
                Vector2 temp = (m_ArrowZoomSize1 - m_ArrowZoomSize2);
                temp = m_ArrowZoomSize2 + (temp * m_ArrowZoomWait);
                scale.x = temp.x;
                scale.y = temp.y;
                m_ArrowLeft.transform.localScale = scale;
                m_ArrowRight.transform.localScale = scale;
                m_ArrowLeft.TransformSprite();
                m_ArrowRight.TransformSprite();
            }
            else
            {
                Vector2 temp = (m_ArrowZoomSize2 - m_ArrowZoomSize1);
                temp = m_ArrowZoomSize1 + (temp * m_ArrowZoomWait);
                scale.x = temp.x;
                scale.y = temp.y;
                m_ArrowLeft.transform.localScale = scale;
                m_ArrowRight.transform.localScale = scale;
                m_ArrowLeft.TransformSprite();
                m_ArrowRight.TransformSprite();
            }

            // The progress drops back to 0 and the direction flips; any amount past 1 is discarded
            // rather than carried into the next half.
            if (m_ArrowZoomWait >= 1.0f)
            {
                m_ArrowZoomWait = 0.0f;
                m_ArrowZooming1 = !m_ArrowZooming1;
            }
        }
    }

    /// <summary>
    /// 表示されているアイテムのインフォメーションを更新
    /// </summary>
    /// <param name="data">購入データ</param>
    private void UpdateShowItemInfo(AcPurchaseData.InPurchaseData data)
    {
        // no is the 1-based position and max is the list length, before the "なし" adjustments
        // below.
        int max = m_ItemArrays[(int)m_NowType].Count;
        int no = m_NowNo + 1;

        // For the head and face lists, the "なし" entry is left out of the count. A Kazusa head list
        // of [なし, A, B] shows "0 / 2" for なし and "1 / 2" for A. Setuna's head list keeps its full
        // count when it holds two or more items.
        if (m_NowType == CoordinateType.HeadAccessories || m_NowType == CoordinateType.FaceAccessories)
        {
            if (max >= 2)
            {
                if (!(m_NowType == CoordinateType.HeadAccessories && GameData.Instance.PlayCharacter == WA2Data.CharacterType.Setuna))
                {
                    --max;
                    --no;
                }
            }
            else if (max == 1)
            {
                // A list that holds only the "なし" entry shows "0 / 0".
                AcPurchaseData.InPurchaseData temp_data = (AcPurchaseData.InPurchaseData)m_ItemArrays[(int)m_NowType][0];
                if (temp_data.ID == 0 && temp_data.ProductName == "なし") 
                {
                    --max;
                    --no;
                }
            }
        }

        // A negative index means the current ID is not in the list, so the raw ID is shown
        // together with "-1 / max".
        if (m_NowNo >= 0)
        {
            m_CoordinateName.Text = data.ProductName;
            m_CoordinateNum.Text = no + " / " + max;
        }
        else
        {
            m_CoordinateName.Text = "現在のIDは不正です(" + m_CoordinateID[(int)m_NowType] + ")";
            m_CoordinateNum.Text = "-1" + " / " + max;
        }

        // Both labels are made visible on every call, including the call for the not-found case.
        m_CoordinateName.Hide(false);
        m_CoordinateNum.Hide(false);
    }
}

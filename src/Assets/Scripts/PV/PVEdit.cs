/*
 * Drives the camera-edit menu for PV playback and parses PV event sequences. PVEdit is set up by
 * Initialize, which records the PV component and builds a per-item unlock list from purchase data.
 * ResourceLoad is then called repeatedly until it returns true; it loads the menu asset bundle,
 * starts the button sprites and registers extension camera animations for unlocked items. SetMenu
 * switches which button group is drawn, and static helpers convert between button names, camera
 * IDs and the Near/Middle/Far fixed-camera bands held in the shared NowEditCamera. PVSeq reads a
 * binary TextAsset into PVSeqItems and hands them out in file order as playback time passes them.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// PV用編集オブジェクト
/// </summary>

public class PVEdit : MonoBehaviour
{	
    /// <summary>
    /// Near, Middle and Far select the band used by EditCameraModesFixCamID and its reverse (offset
    /// 0, 9 or 18); the other values leave fixed-camera IDs unshifted.
    /// </summary>
    public  enum EditCameraMode : int
    {
        None    =0,
        Near,
        Middle,
        Far,
        Move,
        ZoomIn,
        ZoomOut
    }

	/*
	** カメラ用ボタンIDの列挙型
	*/
	public enum PVECameraMode	: int
	{
		None		= 0,			//!< カメラなし
		ForOrders					//!< 今のボタン状態でのカメラ操作
			,
		Fix,						//!< 固定カメラでボタン押下待ち
		FixWait,					//!< 固定カメラ操作中
		Move,						//!< 移動カメラでボタン押下待ち
		MoveWait,					//!< 移動カメラ操作中
		ZoomIn,						//!< ズームインカメラでボタン押下待ち
		ZoomInWait,					//!< ズームインカメラ操作中
		ZoomOut,					//!< ズームアウトカメラでボタン押下待ち
		ZoomOutWait,				//!< ズームアウトカメラ操作中
	}
	
	// 追加操作アイテムの一覧
	//  コマンドに指定する値はEnumが増えても同一値になるように、値を固定する。
	public enum PVEditItemID
	{
		// カメラ移動
		PVECAM101		= 0,	//!< カメラ移動
		/// <summary>
		/// Adding 101 to a value gives its button or clip ID: PVECAM103 is 2 and maps to 103,
		/// PVEZCAM107 is 6 and maps to 107, so both ranges line up with the move and zoom button
		/// offsets.
		/// </summary>
		PVECAM102		= 1,	//!< カメラ移動
		PVECAM103		= 2,	//!< カメラ移動
		PVECAM104		= 3,	//!< カメラ移動
		PVECAM105		= 4,	//!< カメラ移動
		PVECAM106		= 5,	//!< カメラ移動
		// ズーム
		PVEZCAM107		= 6,	//!< カメラズーム
		PVEZCAM108		= 7,	//!< カメラズーム
		PVEZCAM109		= 8,	//!< カメラズーム
		PVEZCAM110		= 9,	//!< カメラズーム
		PVEZCAM111		= 10,	//!< カメラズーム
		PVEZCAM112		= 11,	//!< カメラズーム
		PVEZCAM113		= 12,	//!< カメラズーム
		PVEZCAM114		= 13,	//!< カメラズーム
		PVEZCAM115		= 14,	//!< カメラズーム
		PVEZCAM116		= 15,	//!< カメラズーム
		PVEZCAM117		= 16,	//!< カメラズーム
		PVEZCAM118		= 17,	//!< カメラズーム
		PVEZCAM119		= 18,	//!< カメラズーム
		PVEZCAM120		= 19,	//!< カメラズーム
		PVEZCAM121		= 20,	//!< カメラズーム
		PVEZCAM122		= 21,	//!< カメラズーム
		PVEZCAM123		= 22,	//!< カメラズーム
		PVEZCAM124		= 23,	//!< カメラズーム
	};

    /// <summary>
    /// SetMenu shows one button group per mode (none for Free) and the cancel button in every mode
    /// except Free.
    /// </summary>
    public enum PVEditMode : int
    {
	    Free		= 0,
	    CamFix,
	    CamMove,
	    CamZoomIn,
	    CamZoomOut,
    }


	/// <summary>
	/// Applied to every enabled button that is not selected; the same value also marks the selected
	/// slot in the alpha lists, and _DrawButtonSprite makes that slot flash instead.
	/// </summary>
	private const float fBtnAlpha = 0.5f;		// 透明度(0.0f〜1.0f(1.0f以上)不透明

	public const string strBTNCancel = "BtnCancel"; // キャンセルボタンのスプライト名称


	// 追加操作のアイテムとカメラIDおよび移動カメラと固定カメラのマッピング
	//  割り当てカメラの更新、
	//
	public static int[] InPurchasePVEditItemID = new int[] { 1,1,2,2,3,3,4,4,4,4,4,4,4,4,4,4,4,4,4,4,4,4,4,4 };


	/// <summary>
	/// Compared with the first six characters of a PVEditItemID name in SetDrawMoveMenu; zoom item
	/// names start with PVEZCA and so never match.
	/// </summary>
	private const string PVEditItemMoveCameraPrefixWord = "PVECAM";
	private const string PVEditItemZoomCameraPrefixWord = "PVEZCAM";

	/// <summary>
	/// Move button IDs start at 101; subtracting this turns a move or clip ID back into an item
	/// index, e.g. 104 gives 3.
	/// </summary>
	private const int iPVMoveCamBtnIDOfs = 101;
	/// <summary>
	/// Zoom button IDs start at 107; BtnZoomInCam107 (enum 0) becomes 107 in ZoomCamBtnName2ID and
	/// index 0 again in SetDrawZoomMenu.
	/// </summary>
	private const int iPVZoomCamBtnIDOfs = 107;
    // 固定カメラボタン
    private enum PVFixCamBtnID
	{
		/// <summary>
		/// FixCamBtnName2ID only accepts these 8-character names and returns the value plus one, so
		/// BtnCam01 is fixed ID 1 and BtnCam09 is 9; the member count of nine also sets the band
		/// width in FixCamID2EditCameraMode.
		/// </summary>
		BtnCam01	= 0,	// 刀（固定カメラ）
		BtnCam02    = 1,	// 部分（固定カメラ）
		BtnCam03	= 2,	// 正面（固定カメラ）
		BtnCam04    = 3,	// 右前（固定カメラ）
		BtnCam05    = 4,	// 左前（固定カメラ）
		BtnCam06    = 5,	// 右（固定カメラ）
		BtnCam07    = 6,	// 左（固定カメラ）
		BtnCam08    = 7,	// 後ろ（固定カメラ）
		BtnCam09    = 8,	// 顔（固定カメラ）
	}
    // 移動カメラボタン
    private enum PVMoveCamBtnID
	{
		/// <summary>
		/// MoveCamBtnName2ID only accepts 6-character names; Btn101 (value 0) becomes 101.
		/// </summary>
		Btn101=0,
		Btn102,
		Btn103,
		Btn104,
		Btn105,
		Btn106,
	}
    // ズームカメラボタン
    private enum PVZoomCamBtnID
	{
		/// <summary>
		/// Names are 15 characters, as ZoomCamBtnName2ID requires; SetDrawZoomMenu draws entries
		/// 0–8 for zoom in and 9–17 for zoom out.
		/// </summary>
		BtnZoomInCam107	= 0,
		BtnZoomInCam108 ,
		BtnZoomInCam109	,
		BtnZoomInCam110	,
		BtnZoomInCam111 ,
		BtnZoomInCam112 ,
		BtnZoomInCam113 ,
		BtnZoomInCam114 ,
		BtnZoomInCam115 ,
		BtnZoomInCam116 ,
		BtnZoomInCam117 ,
		BtnZoomInCam118 ,
		BtnZoomInCam119	,
		BtnZoomInCam120	,
		BtnZoomInCam121	,
		BtnZoomInCam122	,
		BtnZoomInCam123	,
		BtnZoomInCam124	,
	}

    /// <summary>
    /// Indexed by move camera ID minus 101 in MoveCamID2FixCamID; it holds 24 entries, one per
    /// PVEditItemID.
    /// </summary>
    private static int[] InPurchasePVEditCameraID = new int[]{ 13,15,11,17,18,16,
                    					    			19,20,21,22,23,24,25,26,27,
														 1, 2, 3, 4, 5, 6, 7, 8, 9};
	// 固定カメラからカメラモードへの換算テーブルを
	// InPurchasePVEditCameraIDで、InPurchasePVEditCameraID[固定カメラ]を
	// 更新するだけでクリアにする。
	// ただし、更新するときは必ずカメラモードの分すべて更新すること。	

	private enum	SceneResourceType : int	// [リソース化]未割り当てのリソースを使用するシーン固有のリソース
	{
		/// <summary>
		/// The member name doubles as the asset bundle name prefix in ResourceLoad, and its value
		/// indexes m_ResourceObjs.
		/// </summary>
		PVSPE=0,
	};

	/// <summary>
	/// ResourceLoad advances this with ++, so the members must stay in load order.
	/// </summary>
	private enum ResReadSeq // リソースの読み込みシーケンス
	{
		MenuEffect			=0,		// メニューのエフェクト
		MenuEffectWait,				// メニューのエフェクトウェイト
		CameraExtensionAnime,		// 拡張カメラアニメ
		Over,						// リソースの読み込み終わり
	};

	/// <summary>
	/// Starts at MenuEffect (the enum default) and only moves forward; once it reaches Over,
	/// ResourceLoad keeps returning true without loading again.
	/// </summary>
	private ResReadSeq m_ResReadSeq;
	/// <summary>
	/// One slot per SceneResourceType; ResourceLoad fills it and ResourceFree empties it.
	/// </summary>
	private GameObject[] m_ResourceObjs=new GameObject[Enum.GetValues(typeof(SceneResourceType)).Length];

    /// <summary>
    /// Set to ForOrders only after the menu texture is applied and the sprites are started.
    /// </summary>
    public PVECameraMode m_PVECameraMode;
	private PVEditMode m_PVEditMode;
	/// <summary>
	/// Indexed by PVEditItemID value; entries whose product is not found keep their default of
	/// false.
	/// </summary>
	private bool[] m_UnLockItemList = new bool[Enum.GetValues(typeof(PVEditItemID)).Length];
	/// <summary>
	/// Held from Initialize until the CameraExtensionAnime step of ResourceLoad, which uses it and
	/// then drops it, so Initialize must run first.
	/// </summary>
	private PVComponent m_pvComponentTmp;
	
    //----------------------------------------------------
    // Public Properties
    //----------------------------------------------------
	public TouchSprite m_SpriteRoot;			// ボタンのスプライト編集用シリアライズ

	/// <summary>
	/// SetDrawFixMenu reads this as a band-shifted fixed ID; 0 means no selection, and then nothing
	/// is highlighted.
	/// </summary>
	public int FixCameraID{get;set;}			// 今のテストに使用している固定カメラのID
	/// <summary>
	/// Move button ID (101 upward), or 0 for no selection; SetDrawMoveMenu subtracts 101 to find
	/// the highlighted slot.
	/// </summary>
	public int MoveCameraID{get;set;}			// 今のテストに使用している移動カメラのID
	/// <summary>
	/// Zoom button ID (107 upward), or 0 for no selection; SetDrawZoomMenu subtracts 107 to find
	/// the highlighted slot.
	/// </summary>
	public int ZoomCameraID{get;set;}			// 今のテストに使用しているズームカメラのID

    /// <summary>
    /// 編集中のカメラの種類。
    /// 変動することもあるのでstaticにしている
    /// </summary>
    public static EditCameraMode NowEditCamera{get;set;}

    public static EditCameraMode SetEditCameraMode{get;set;}	// スプライトのレイアウトが切り替わったかチェックするための変数

    //----------------------------------------------------
    // Public Methods
    //----------------------------------------------------
    /// <summary>
    /// PV再生システム初期化
    /// </summary>
    /// <param name="_pvComponent"></param>
    public void Initialize(PVComponent _pvComponent)
	{
		// NowEditCamera is static, so this resets the band for every PVEdit instance.
		NowEditCamera = EditCameraMode.None;
        m_PVECameraMode = PVECameraMode.None;
		m_pvComponentTmp = _pvComponent;
		
		// Must run before ResourceLoad reaches CameraExtensionAnime, which reads the unlock list.
		MakeItemUnLockList();
	}

	/// <summary>
	/// 解放可能アイテムかチェック
	/// </summary>
	private void MakeItemUnLockList()
	{
		// Requires an AcPVEdit component on the same GameObject.
		AcPVEdit	_ptPVEdit = GetComponent<AcPVEdit>();
		
		System.Collections.ArrayList _ProductList =	_ptPVEdit.ProductList();
		
		// Several item IDs share one SKU value in InPurchasePVEditItemID, so they are found and
		// unlocked together; an item whose SKU is missing from the product list keeps its previous
		// value.
		foreach(int iPVEditItemID in Enum.GetValues(typeof(PVEditItemID)))
		{
			// プロダクトを検索
			int _itemSKUno = InPurchasePVEditItemID[iPVEditItemID];

			int _index=AcPurchaseData.FindItem(_itemSKUno,ref _ProductList);
			if(_index<0)
			{// 表示情報を取得できなかった場合
			}
			else
			{
				AcPurchaseData.InPurchaseData	_Data=(AcPurchaseData.InPurchaseData)_ProductList[_index];
				// The item unlocks only when GameData confirms ownership of that SKU for the found
				// product data.
				if(true==GameData.IsHaveItem(StoreManager.ProductType.PVEdit, _itemSKUno, ref _Data))
				{// 期限切れチェック
					m_UnLockItemList[iPVEditItemID]=true;
				}
				else
				{
					m_UnLockItemList[iPVEditItemID]=false;
				}
			}
		}
		
		_ProductList.Clear();
		_ProductList=null;
	}

    /// <summary>
    /// リソース破棄
    /// </summary>
    public void ResourceFree()
    {
        for(int i=0;i<m_ResourceObjs.Length;i++)
        {
			GameObject _root = m_ResourceObjs[i];

            if(_root==null)
            {
                continue;
            }

            // The slot is nulled before the bundle is destroyed, so a second call skips it.
            m_ResourceObjs[i] = null;

			ResourceMan.Instance.DestroyAssetBundle(ref _root);
        }
   }

    /// <summary>
    /// リソース読み込み
    /// </summary>
    /// <returns>true:読み込み完了 , false:読み込み中</returns>
    public bool ResourceLoad()
	{
		// Each call performs one step and returns false until the sequence has reached Over.
		bool _isComplete=false;
		string _strPath;

		// [リソース化]リソースの非同期での読み込み
		switch(m_ResReadSeq)
		{
		case ResReadSeq.MenuEffect:
			// The bundle name is the resource type name followed by the version string.
			_strPath = string.Format("{0}{1}", SceneResourceType.PVSPE.ToString(),ResourceMan.VersionName());
			m_ResourceObjs[(int)SceneResourceType.PVSPE] = ResourceMan.Instance.ReadAssetBundle(ref _strPath);
			++m_ResReadSeq;
			break;
		case ResReadSeq.MenuEffectWait:
			// [リソース化]リソースの読み込み終了チェックと同期状態の遷移
			ResourceObj _resource=ResourceMan.Resource(ref m_ResourceObjs[(int)SceneResourceType.PVSPE]);
			// Stays in this step until the resource reports OK; no other result advances it.
			if(ResourceObj.ResultType.OK==_resource.Result)
			{
				string _SpriteName=string.Format("2D{0}cameraangle_freme",ResourceMan.VersionNameUB());
				PVBaseScene.SetMenuTexture(ref m_SpriteRoot,_resource.GetTexture(ref _SpriteName));
				m_SpriteRoot.SetStart();				// スプライト開始
				m_PVECameraMode = PVECameraMode.ForOrders;	// スプライトを表示したので、カメラモードを変更
				++m_ResReadSeq;
			}
			break;
		case ResReadSeq.CameraExtensionAnime:
			// 解禁済みPVEdit商品のバトルモーション拡張カメラアニメを登録する
			int[] _BtnIDlist = new int[Enum.GetValues(typeof(PVEditItemID)).Length];
			int _BtnLoopNum = 0;

			// 拡張カメラ解禁情報リストから解禁済みのリストを作る
			foreach(PVEditItemID _ItemID in Enum.GetValues(typeof(PVEditItemID)))
			{
				if(m_UnLockItemList[(int)_ItemID] == true)
				{
					// Unlocked item IDs become button IDs by adding 101, so move items land on
					// 101–106 and zoom items on 107–124.
					_BtnIDlist[_BtnLoopNum] = (int)_ItemID + iPVMoveCamBtnIDOfs;
					_BtnLoopNum++;
				}
			}
			
			// バトルモーション拡張カメラアニメを登録する
			if(_BtnLoopNum>0)
			{
				// Copied into an exactly sized array so only the filled entries are passed on;
				// with nothing unlocked, no animations are registered.
				int[] _UnLockBtn = new int[_BtnLoopNum];
				
				// BtnIDリストを要素数で切り出し
				for(int cnt = 0; cnt < _BtnLoopNum; cnt++)
				{
					_UnLockBtn[cnt] = _BtnIDlist[cnt];
				}
				
				// BtnIDリストを拡張アニメIDに変換、登録と署名行程を行う
				m_pvComponentTmp.m_LookCamera.LoadExtensionAnimations(_UnLockBtn);
			}
			
			// The component reference is dropped here, so this step can't run twice.
			m_pvComponentTmp = null;
			_BtnIDlist = null;
			++m_ResReadSeq;
			break;
		case ResReadSeq.Over:
			_isComplete=true;
			break;
		}
		return _isComplete;
	}
	
	/// <summary>
	/// ボタンのスプライト描画番号の作成
	/// </summary>
	/// <param name="_prefix">本体名</param>
	/// <param name="_suffix">付加ネーム</param>
	private void _DrawButtonSprite(string _prefix,string _suffix,bool _enable,float _alpha)
	{
		// Joins prefix and suffix into the sprite name, e.g. Btn plus 103 gives Btn103.
		_DrawButtonSprite(_prefix + _suffix,_enable,_alpha);
	}

	private void _DrawButtonSprite(string _name,bool _enable,float _alpha)
	{
		// A missing sprite, or one that is not an FATouchSprite, is silently ignored.
		FATouchSprite buttonsp = m_SpriteRoot.GetSprite(_name) as FATouchSprite;
		if(buttonsp != null)
		{
			if(_enable)
			{
				// An alpha of 1 marks an unselected button, which is drawn still at half alpha;
				// any lower value marks the selected one, which flashes. Disabled buttons are only
				// hidden, so their flashing and alpha stay as they were.
				if(_alpha >= 1.0f)
				{
					buttonsp.Flashing = false;
					buttonsp.SetAlpha(fBtnAlpha);			// 半透明(0.0f〜1.0f(1.0f以上)不透明)
				}else
				{
					buttonsp.Flashing = true;
				}
			}
			buttonsp.DrawCtrl(_enable);
		}
	}
	
	/// <summary>
	/// 確認表示情報をセット
	/// </summary>
	private void SetDrawZoomInMenu(bool _enable)
	{
		SetDrawZoomMenu(PVEditMode.CamZoomIn, _enable);
	}
	
	/// <summary>
	/// 確認表示情報をセット
	/// </summary>
	private void SetDrawZoomOutMenu(bool _enable)
	{
		SetDrawZoomMenu(PVEditMode.CamZoomOut, _enable);
	}
	
	/// <summary>
	/// 確認表示情報をセット
	/// </summary>
	private void SetDrawZoomMenu(PVEditMode _pvEditMode, bool _enable)
	{
		// Does nothing until the sprite root is initialized.
		if(m_SpriteRoot.IsInitialized)
		{// 初期化されていなければ見送り
			float[] _btnAlphaList = new float[Enum.GetValues(typeof(PVZoomCamBtnID)).Length];
			foreach(int _ID in Enum.GetValues(typeof(PVZoomCamBtnID)))
			{
				_btnAlphaList[_ID] = 1.0f;
			}
			
			// With ZoomCameraID 110, slot 110 − 107 = 3 is marked, so BtnZoomInCam110 flashes
			// while zoom-in is shown.
			if((_enable)&&(ZoomCameraID != 0))
			{
				int _tmpBtnIdx = ZoomCameraID - iPVZoomCamBtnIDOfs;
				_btnAlphaList[_tmpBtnIdx] = fBtnAlpha;
			}
			
			// 最初と最後のIDを取得
			PVZoomCamBtnID _firstBtnID = PVZoomCamBtnID.BtnZoomInCam107;
			
			if(_pvEditMode == PVEditMode.CamZoomOut)
			{
				_firstBtnID = PVZoomCamBtnID.BtnZoomInCam116;
			}
			
			// Nine buttons per direction: zoom out draws indices 9–17, BtnZoomInCam116 to
			// BtnZoomInCam124.
			int _endIdx = (int)_firstBtnID + 9;
			
			// ボタンのスプライト表示。
			for(int _BtnID=(int)_firstBtnID;_BtnID<_endIdx;_BtnID++)
			{
				PVZoomCamBtnID _buttonName = (PVZoomCamBtnID)_BtnID;
				_DrawButtonSprite(_buttonName.ToString(),_enable,_btnAlphaList[_BtnID]);
			}
		}
	}
	
	/// <summary>
	/// 確認表示情報をセット
	/// </summary>
	private void SetDrawMoveMenu(bool _enable)
	{
		if(m_SpriteRoot.IsInitialized)
		{// 初期化されていなければ見送り
			float[] _btnAlphaList = new float[Enum.GetValues(typeof(PVEditItemID)).Length];
			foreach(int _ID in Enum.GetValues(typeof(PVEditItemID)))
			{
				_btnAlphaList[_ID] = 1.0f;
			}
			
			// The slot is MoveCameraID − 101, e.g. 104 gives 3.
			if((_enable)&&(MoveCameraID != 0))
			{
				int _tmpBtnIdx = MoveCameraID - iPVMoveCamBtnIDOfs;
				_btnAlphaList[_tmpBtnIdx] = fBtnAlpha;
			}
			
			// ボタンのスプライト表示。
			foreach(PVEditItemID _ItemID in Enum.GetValues(typeof(PVEditItemID)))
			{// _BtnIDは--ずっと固定
				// カメラ移動の分だけ
				if(true==m_UnLockItemList[(int)_ItemID])
				{// 購入済みだったケース
					// Only unlocked items are drawn; the first six characters separate move items
					// from zoom items.
					string tmpButtonNo = _ItemID.ToString().Substring(0,6);
					
					if(tmpButtonNo == PVEditItemMoveCameraPrefixWord)
					{// ざっくりカメラ移動だったらのスプライト表示
						// Characters 6–8 of the name are the button number, so PVECAM105 draws
						// sprite Btn105.
						_DrawButtonSprite("Btn",_ItemID.ToString().Substring(6,3),_enable,_btnAlphaList[(int)_ItemID]);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 確認表示情報をセット
	/// </summary>
	private void SetDrawFixMenu(bool _enable)
	{
		if(m_SpriteRoot.IsInitialized)
		{// 初期化されていなければ見送り
			float[] _btnAlphaList = new float[Enum.GetValues(typeof(PVFixCamBtnID)).Length];
			foreach(int _ID in Enum.GetValues(typeof(PVFixCamBtnID)))
			{
				_btnAlphaList[_ID] = 1.0f;
			}
			
			// The highlight is shown only when FixCameraID falls in the band that NowEditCamera is
			// currently showing.
			EditCameraMode _fixCameraMode = FixCamID2EditCameraMode(FixCameraID);
			// スプライトを半透明表示
			if((_enable)&&(FixCameraID!=0)&&
              (_fixCameraMode == NowEditCamera))
			{// 編集用カメラIDが対象の編集中カメラIDと合致したら
				// Removes the band offset, then subtracts one more for the zero-based slot:
				// FixCameraID 13 with NowEditCamera Middle gives 13 − 9 − 1 = 3, which is
				// BtnCam04.
				int _tmpBtnIdx = EditCameraModesFixCamIDRev(FixCameraID) - 1;
				_btnAlphaList[_tmpBtnIdx] = fBtnAlpha;
			}			
			// ボタンのスプライト表示。
			foreach(PVFixCamBtnID _BtnID in Enum.GetValues(typeof(PVFixCamBtnID)))
			{// _BtnIDは--ずっと固定
				_DrawButtonSprite(_BtnID.ToString(),_enable,_btnAlphaList[(int)_BtnID]);
			}
		}
	}

	/// <summary>
	/// キャンセルボタンの表示切替
	/// </summary>
	private void SetBTNCancel(bool _enable)
	{
		TouchSprite _sp = m_SpriteRoot.GetSprite(strBTNCancel);
		_sp.DrawCtrl(_enable);
	}
	
	/// <summary>
	/// メニューの表示・非表示を要求する。
	/// あらかじめ設定したEnumの範囲を超えた場合は、モードにざくっと対応したメニュー状態にする。
	/// </summary>
	/// <param name='_mode'>
	/// モード名
	/// </param>
	public bool SetMenu(PVEditMode _mode)
	{
		// Stored before drawing so that GetMenu reflects the request; all four groups are set on
		// every call, so switching modes hides the previous group.
		m_PVEditMode=_mode;	//.. 個別に関数出さないと出てくるところは絞れないっす
		switch(_mode)
		{
		case PVEditMode.Free:
			SetDrawZoomInMenu(false);
			SetDrawZoomOutMenu(false);
			SetDrawMoveMenu(false);
			SetDrawFixMenu(false);
			// スプライト表示場所切り替え
			SetBTNCancel(false);
			break;
		case PVEditMode.CamFix:
			SetDrawZoomInMenu(false);
			SetDrawZoomOutMenu(false);
			SetDrawMoveMenu(false);
			SetDrawFixMenu(true);
			// スプライト表示場所切り替え
			SetBTNCancel(true);
			break;
		case PVEditMode.CamMove:
			SetDrawZoomInMenu(false);
			SetDrawZoomOutMenu(false);
			SetDrawMoveMenu(true);
			SetDrawFixMenu(false);
			// スプライト表示場所切り替え
			SetBTNCancel(true);
			break;
		case PVEditMode.CamZoomIn:
			SetDrawZoomInMenu(true);
			SetDrawZoomOutMenu(false);
			SetDrawMoveMenu(false);
			SetDrawFixMenu(false);
			// スプライト表示場所切り替え
			SetBTNCancel(true);
			break;
		case PVEditMode.CamZoomOut:
			SetDrawZoomInMenu(false);
			SetDrawZoomOutMenu(true);
			SetDrawMoveMenu(false);
			SetDrawFixMenu(false);
			// スプライト表示場所切り替え
			SetBTNCancel(true);
			break;
		}
		
		return true;
	}
	
	/// <summary>
	/// メニューの表示状態を取得。
	/// </summary>
	/// <returns>
	/// メニューの状態
	/// </returns>
	public PVEditMode GetMenu()
	{
		return m_PVEditMode;
	}

	/// <summary>
	/// ズームボタンの名称とカメラIDの相互変換。
	/// 変換できない場合は-1を返す
	/// </summary>
	/// <param name='_buttonName'>
	/// ボタン名
	/// </param>
	public static int ZoomCamBtnName2ID(string _buttonName)
	{
		// Returns 0 for names of the wrong length and -1 for a 15-character string that is not a
		// member; e.g. BtnZoomInCam112 gives 5 + 107 = 112.
		if(_buttonName.Length==15)
		{// 指定された文字数以外は変換できないので返す
			try
			{
				PVZoomCamBtnID _buttonID = (PVZoomCamBtnID)Enum.Parse(typeof(PVZoomCamBtnID),_buttonName);
				return (int)_buttonID + iPVZoomCamBtnIDOfs;
			}
			catch(ArgumentException)
			{// エラー
				return -1;
			}
		}
		return 0;	// 正しく指定できないケース		
	}

	/// <summary>
	/// 固定カメラボタンの名称とカメラIDの相互変換。
	/// 変換できない場合は-1を返す
	/// </summary>
	/// <param name='_buttonName'>
	/// ボタン名
	/// </param>
	public static int FixCamBtnName2ID(string _buttonName)
	{
		// BtnCam05 gives 4 + 1 = 5; a wrong length gives 0, and an unknown 8-character name gives
		// -1.
		if(_buttonName.Length==8)
		{// 指定された文字数以外は変換できないので返す
			try
			{
				PVFixCamBtnID _buttonID = (PVFixCamBtnID)Enum.Parse(typeof(PVFixCamBtnID),_buttonName);
				return (int)_buttonID + 1;
			}
			catch(ArgumentException)
			{// エラー
				return -1;
			}
		}
		return 0;	// 正しく指定できないケース
	}

	/// <summary>
	/// 移動カメラボタンの名称とカメラIDの相互変換。
	/// 変換できない場合は-1を返す
	/// </summary>
	/// <param name='_buttonName'>
	/// ボタン名
	/// </param>
	public static int MoveCamBtnName2ID(string _buttonName)
	{
		// Btn106 gives 5 + 101 = 106; a wrong length gives 0, and an unknown 6-character name
		// gives -1.
		if(_buttonName.Length==6)
		{// 指定された文字数以外は変換できないので返す
			try
			{
				PVMoveCamBtnID _buttonID = (PVMoveCamBtnID)Enum.Parse(typeof(PVMoveCamBtnID),_buttonName);
				return (int)_buttonID + iPVMoveCamBtnIDOfs;
			}
			catch(ArgumentException)
			{// エラー
				return -1;
			}
		}
		return 0;	// 正しく指定できないケース
	}

	/// <summary>
	/// 移動カメラのIDから対応する固定カメラIDに変換。
	/// 移動カメラのIDはボタン名称から変換したIDを渡す。
	/// テーブルを更新すると変換結果も変更される。
	/// </summary>
	/// <param name='_moveCamID'>
	/// 移動カメラID
	/// </param>
	public static int MoveCamID2FixCamID(int _moveCamID)
	{
		// テーブルを引っ張るのでオフセット値を除く
		int _iPVMoveCamTMP = _moveCamID - iPVMoveCamBtnIDOfs;
		// The ID must lie in 101–124 for the index to fall inside the 24-entry table; e.g. 103
		// reads index 2.
		return InPurchasePVEditCameraID[_iPVMoveCamTMP];
	}

	/// <summary>
	/// カメラの基本IDから編集中のカメラIDを返す。
	/// テーブルを更新すると、モードによって返される値も変更される。
	/// </summary>
	public int EditCameraModesFixCamID(int _base_fix_cam_id)
	{
		int _ret=_base_fix_cam_id;
		
		// Near and the non-band modes leave the ID unchanged; Middle adds 9 and Far adds 18, one
		// per fixed button, so base 4 becomes 13 or 22.
		switch(NowEditCamera)
		{
		case EditCameraMode.Middle:
			_ret += 9;
			break;
		case EditCameraMode.Far:
			_ret += 18;
			break;
		}
	
		return _ret;
	}

	/// <summary>
	/// 編集中のカメラ固定IDから基本カメラIDを返す。
	/// テーブルを更新すると、モードによって返される値も変更される。
	/// </summary>
	public int EditCameraModesFixCamIDRev(int _fix_cam_id)
	{
		int _ret=_fix_cam_id;
		
		// Undoes EditCameraModesFixCamID for the same NowEditCamera, e.g. 22 under Far gives 4.
		switch(NowEditCamera)
		{
		case EditCameraMode.Middle:
			_ret -= 9;
			break;
		case EditCameraMode.Far:
			_ret -= 18;
			break;
		}
	
		return _ret;
	}

	/// <summary>
	/// 固定カメラID→編集中のカメラモードへの切り分け。
	/// 実際のテーブルに応じた切り出しを行わないとならないので、編集時に再度算出してもらう等をすること。
	/// 範囲外は切り出し方が適切でないので、0を返す
	/// </summary>
	public static EditCameraMode FixCamID2EditCameraMode(int _fix_cam_id)
	{
		if(_fix_cam_id==0){return EditCameraMode.None;}	// IDが始まってないので、何もない状態でお茶を濁す

		// これは固定カメラボタンの個数に応じて切り出さないとならない:ボタン名称が0値目の0に依存するのでこの仕様になっている。
		int _enumlast = Enum.GetValues(typeof(PVFixCamBtnID)).Length;
		
		// With nine fixed buttons, IDs 1–9 are Near, 10–18 are Middle and anything higher is Far;
		// negative values also land in Near.
		if(_enumlast>=_fix_cam_id)
		{// ボタンの個数未満なら手前の切り出し
			return EditCameraMode.Near;
		}
		if(_enumlast*2>=_fix_cam_id)
		{// ボタンの個数*2未満なら真ん中の切り出し
			return EditCameraMode.Middle;
		}

		// なければ一番後ろ
		return EditCameraMode.Far;
	}

	/// <summary>
	/// ボタンを離した時の処理に使用。ズームアウトしたときはボタンの状態をNoneにする。
	/// ブラーとかを入れてみたら当たり処理が微妙（バトルエディットはここを消せばできるかも）
	/// </summary>
	public static bool IsZoomOutMotionClip(int _clipNum)
	{
		// Clip numbers use the 101 offset, so the accepted range 15–23 covers clips 116–124, the
		// PVEZCAM116 to PVEZCAM124 items.
		int _checkClipNum = _clipNum - iPVMoveCamBtnIDOfs;

		int _zoomoutstart = 15;		// ズームアウトの開始位置(列挙してもいいけど、少し減らしたところが平和的に思えて）
		int _zoomoutend   = 23;		// ズームアウトの終了位置
		
		if(_checkClipNum>=_zoomoutstart && _checkClipNum<=_zoomoutend)
		{
			return true;
		}

		return false;
	}
	
	void Update()
    {
		switch(m_PVECameraMode)
		{
		case PVECameraMode.FixWait:
			break;
		case PVECameraMode.MoveWait:
			break;

		}
	}
	

	/// <summary>
	/// Uiの更新を停止する
	/// </summary>
	public void StopUpdate()
	{
		// ボタンスプライト出力を停止する
		m_SpriteRoot.SetIsDrawSprite(false);
	}
}

/// <summary>
/// 1秒間に1個になる楽曲のテンポデータ
/// </summary>
public class PVSeq : MonoBehaviour
{
	/// <summary>
	/// Read from the file header; PickItem uses it as the bound on m_SeqIndex.
	/// </summary>
	protected short	m_TotalItemCount;
	protected System.Collections.ArrayList m_EvItem;

	/// <summary>
	/// Index of the next item to hand out; PickItem advances it and ResetPV rewinds it.
	/// </summary>
	private int	 	m_SeqIndex;

	void Start()
	{
		// The list is created here, so Initalize must be called after Start.
		m_EvItem = new System.Collections.ArrayList();
	}
	
	public void Initalize(TextAsset _TextAsset)
	{
		byte[] bin = _TextAsset.bytes;

		// Layout: 2 skipped bytes, an Int16 item count, 4 skipped bytes, then 8 bytes per item
		// (Single time, Int16 cmd, Int16 value), so item i starts at byte 8 + 8·i. BitConverter
		// reads in the platform's byte order.
		int offset = 0;

		// 使われてない未来で始まる部分（アクション終了時間とかあるかも）
		offset += 2;

		// アイテム総数
		m_TotalItemCount = System.BitConverter.ToInt16(bin, offset);
		offset += 2;		// アイテム総数2バイト分進める

		// 使われてない未来で始まる部分（アクション終了時間とかあるかも）
		offset += 4;

		// アイテム数分の情報を取得しEvItemリストを生成する
		for(int i = 0; i < m_TotalItemCount; i++)
		{
			PVSeqItems EvTmp = new PVSeqItems();
			
			// 小節データ　＝　小節番　＊　拍子
			EvTmp.m_time = System.BitConverter.ToSingle(bin,offset);
			// 小節データ分の4バイト分ずらす（実バイナリを見ると切り捨てて1の場合もあるので、偶数ごとに増え無いから別変数で定義し直してる）
			offset += 4;
			
			// 絶対値テーブル参照コマンド
			EvTmp.m_cmd = System.BitConverter.ToInt16(bin,offset);
			// 絶対値テーブル参照コマンド分の2バイト分ずらす
			offset += 2;

			// 絶対値テーブル参照値
			EvTmp.m_value = System.BitConverter.ToInt16(bin,offset);
			// 絶対値テーブル参照値分の2バイト分ずらす
			offset += 2;
			
			m_EvItem.Add(EvTmp);
		}
	}

	public void ResetPV()
	{
		// Only rewinds the read position; the parsed items are kept.
		m_SeqIndex=0;		// 再度最初から再生するので始点位置に戻す
	}

	void OnDestroy()
	{
		m_TotalItemCount = 0;
		m_EvItem.Clear();
		m_EvItem = null;
	}

	/// <summary>
	/// runeイベントのlenを使用してアイテム番号を配列数の範囲内でざっくり決める
	/// </summary>
	public PVSeqItems PickItem(float _time)
	{
		// Returns null once every item has been handed out.
		if(m_TotalItemCount<=m_SeqIndex)
		{// 参照失敗だな、あるはず
			return null;
		}

		PVSeqItems EvCheck = (PVSeqItems)m_EvItem[m_SeqIndex];
		// Items are taken in file order, at most one per call: with times 0.5 and 2.0,
		// PickItem(1.0) returns the first item, and a second PickItem(1.0) returns null until the
		// time reaches 2.0.
		if(EvCheck.m_time>_time)
		{// 発生時間ではなかった
			return null;
		}
		m_SeqIndex++;
    	return EvCheck;
	}

}

/// <summary>
/// PV用イベントのデータ
/// </summary>
public class PVSeqItems
{
	// I(byte)値域：0〜255
	public enum PVSeqCMD
	{
		WAIT					= 0,	// 無処理
		END						= 1,	// シーケンスエンド
		SCAM					= 2,	// 固定カメラ変更
		ACAM					= 3,	// 拡張カメラモーション再生
		LCAM					= 4,	// Unity側で処理
		// SND
		BGMPLAY					= 5,	// BGM再生
		BGMSTOP					= 6,	// BGM停止
		SE_ON					= 7,	// SE発生
		SE_OFF					= 8,	// SE終了
		// EFE
		EFE_ON					= 9,	// エフェクト発動
		EFE_OFF					= 10,	// エフェクト終了
		// MOT
		MOTION					= 11,	// モーション変更（エレメントとかフラメンコとかのモーション番号「002」の部分に相当）
		// FCL
		FACIAL_EYE				= 12,	// フェイシャル目パチ＆目パチ解除
		FACIAL_MOUTH			= 13,	// フェイシャル口パチ＆口パチ解除
		FACIAL_TALK				= 14,	// フェイシャル会話＆会話解除
		FACIAL_SET_EYE			= 15,	// フェイシャル目パチパタン
		FACIAL_SET_MOUTH		= 16,	// フェイシャル口パチパタン
		// UI
		TITLE_ON				= 17,	// タイトル表示
		TITLE_OFF				= 18,	// タイトル非表示
		FADE_IN					= 19,	// フェードイン
		FADE_OUT				= 20,	// フェードアウト
		// 追加
		SE_LOOP_ON				= 21,	// SE発生ただしループ有り
	}

	/// <summary>
	/// PickItem hands the item out once the playback time it is given reaches this value.
	/// </summary>
	public float 	m_time;						// このitem_time秒間はこのPVイベント（m_cmd）が継続
	public short	m_cmd;						// PVEv2_cmd参照
	public short	m_value;					// PVEv2_list参照
}

/*
 * Runs the character-select screen and its in-app item shop as a mode machine that SelfUpdate
 * advances once per frame through a switch on m_Mode. Initialize registers events, sets up the BGM
 * and starts loading the menu asset bundles. SelfUpdate then polls ResourceLoad until the textures
 * can be applied, and CallCompleteFadeIn moves the scene into CharaSelect. Button and dialog
 * callbacks change m_Mode directly. Store callbacks can arrive outside their expected wait mode;
 * when they do, they record m_NoNormal and m_NextMode, and NoNormalChangeScene resumes the
 * interrupted mode once the result dialog closes. Shop items for the current character sit in the
 * EZGUI scroll list, and items detached while the other character is shown are parked in
 * m_BufscrollProductItemList.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CharaSelectScene : BaseScene
{
	/// <summary>
	/// SelfUpdate switches on these values each frame. The block from ItemShopPaymentCheck to
	/// ItemShopRestoreFailed, plus ItemShopMain, is also matched by SelfUpdate's second switch,
	/// which keeps the restore button in step with the store.
	/// </summary>
	public enum CharaSelectSceneMode {
		Initalize = 0,
		ShiftingCharaSelect,
		CharaSelect,
		ProductItemView,
		ShiftingNextScene,
		ApplicationExitDialog,
		ItemShopPaymentCheck,
		ItemShopPaymentON,
		ItemShopPaymentOFF,
		ItemShopProductListCheck,
		ItemShopProductListWait,
		ItemShopProductListOK,
		ItemShopProductListFailed,
		ShiftingItemShop,
		ItemShopMain,
		ItemShopPurchaseStart,
		ItemShopPurchaseWait,
		ItemShopPurchaseOK,
		ItemShopPurchaseFailed,
		ItemShopRestoreStart,
		ItemShopRestoreWait,
		ItemShopRestoreOK,
		ItemShopRestoreFailed,
		ItemResourcesLoading,
		Max
	}
	/// <summary>
	/// Each name, followed by the version name, forms one asset bundle path in Initialize.
	/// m_ResourceGameObjs has one slot per value, and ResourceLoad waits until every slot has
	/// loaded.
	/// </summary>
	public enum ResourceType {
		CHSMN = 0,
	}
	/// <summary>
	/// ToString of these values starts the item-view bundle path in LoadItemViewResource. For
	/// example, CHSBG with id 3 gives "CHSBG03" followed by the version name.
	/// </summary>
	public enum ItemViewResourceType {
		CHSCLK = 0,
		CHSCLS,
		CHSBG,
		CHSHAK,
		CHSHAS,
		CHSPVK,
		CHSPVS,
		CHSFAK,
		CHSFAS,
		CHSSTG,
		CHSEDT
	}
	/// <summary>
	/// The values are used as indexes into m_TexPurchaseBtnList and m_TexDisplayBtnList.
	/// NonPurchase (5) only ever indexes the purchase texture array, so that array needs six
	/// entries while the display array is indexed up to Edit (4).
	/// </summary>
	public enum PurchaseItemColorType {
		Clothes = 0,
		Background,
		PV,
		Stage,
		Edit,
		NonPurchase
	}

	/// <summary>
	/// Messages shown in DlgMan dialogs during shop connection, purchase and restore.
	/// </summary>
	public const string MSGServerConnection = "サーバーと通信中です。";
	public const string MSGAppPaymentOFF = "App内での購入は\n許可されていません。";
	public const string MSGConnectionFailed = "接続に失敗しました。";
	public const string MSGCantPurchase = "現在購入できません。";
	public const string MSGPurchase = "を購入しました。";
	public const string MSGListTransaction = "復元完了しました。";
	/// <summary>
	/// Shown by PurchaseFailed only when the store's error message parses as the integer 7.
	/// </summary>
	private const string MSGPurchaseAlreadyOwNed = "以前に購入されています。";

	/// <summary>
	/// Written to m_SceneTextMsg by ChangeSceneModeToImage, depending on whether the
	/// character-select layout or the shop layout is shown.
	/// </summary>
	public const string MSGSceneCharaSelect = "キャラクターとモードを\n選択してください";
	public const string MSGSceneItemShop = "購入したいアイテムを\n選択してください";

	/// <summary>
	/// Current state. SelfUpdate, CallButton, CallDialogDelegate and the store callbacks all read
	/// and reassign it.
	/// </summary>
	protected	CharaSelectSceneMode	m_Mode;
	protected	CharaSelectEventListener	m_EventListener;

	/// <summary>
	/// Set by a store callback that arrives while m_Mode is not the matching wait mode. m_NextMode
	/// then holds the mode that was interrupted, and NoNormalChangeScene consumes both after the
	/// result dialog is answered.
	/// </summary>
	private	bool	m_NoNormal;
	private	CharaSelectSceneMode	m_NextMode;
	/// <summary>
	/// Mode to go back to after the exit dialog is refused, or after a purchase dialog is closed
	/// (set in PurchaseProductItem).
	/// </summary>
	private	CharaSelectSceneMode	m_PreMode;

	/// <summary>
	/// Set only when leaving for the communicate, minigame or PV scenes. It makes
	/// CallCompleteFadeOut initialise empty play data for the current character.
	/// </summary>
	private	bool	m_isNextGame	= false;


	private	SpriteText	m_SceneTextMsg;

	public	TouchSprite	m_RootSpriteButton;
	public	TouchSprite	m_RootSpriteChara;
	public	TouchSprite	m_RootSpriteFrame;
	public	TouchSprite	m_RootSpriteFrame2;
	public	TouchSprite	m_RootSpriteWindow;
	public	TouchSprite	m_RootSpriteBG;


	/// <summary>
	/// Blinking highlight frame. ChangeChara moves it over the selected character, and
	/// UpdateCharaFrameOnOff fades it in and out.
	/// </summary>
	public	TouchSprite	m_CharaFrame;
	private	bool	m_isFrameOn	= true;
	private	float	m_FrameOnOffTimer	= 0.0f;
	/// <summary>
	/// Seconds per half blink cycle. UpdateCharaFrameOnOff divides by it, so it is expected to be
	/// above zero.
	/// </summary>
	public	float	m_FrameOnOffSpeed	= 1.0f;
	private	float	m_FadeInWaitFrameOn	= 0.0f;


	public	SpriteManager01	m_SpriteManWindow;
	public	SpriteManager01	m_SpriteManChara;
	public	SpriteManager01	m_SpriteManButton;
	public	SpriteManager01	m_SpriteManFrame;
	public	SpriteManager01	m_SpriteManFrame2;
	public	SpriteManager01	m_SpriteManBG;


	/// <summary>
	/// Id of the most recently opened dialog, kept so that a waiting dialog can be force-closed
	/// before the result dialog replaces it.
	/// </summary>
	private	int	m_DlgId	= -1;

	/// <summary>
	/// Becomes true when ResourceLoad has applied the textures. Until then, UpdateCharaFrameOnOff
	/// does nothing.
	/// </summary>
	private	bool	m_IsLoadResource;

	/// <summary>
	/// Set when going back from the shop to character select. No fade runs on that path, so
	/// SelfUpdate's ShiftingCharaSelect case uses this flag to finish the transition instead of
	/// CallCompleteFadeIn.
	/// </summary>
	bool m_isFromItemShop;

	/// <summary>
	/// Last seen value of StoreManager's restore-enabled flag. SelfUpdate compares the two values
	/// each frame in shop modes and redraws the restore button only when they differ.
	/// </summary>
	private	bool	m_isPreRestoreTransaction;
	/// <summary>
	/// Indexed by (int) of a CharacterType for Kazusa and Setuna, so those two values must cast to
	/// 0 and 1. True means that character's items have already been instantiated, either in the
	/// scroll list or in the buffer.
	/// </summary>
	private	bool[]	m_isCreatedProductItemList	= new bool[2];

	/// <summary>
	/// Only one item-view bundle is held at a time. LoadItemViewResource does nothing while this is
	/// set, so DestroyItemViewResource must run before another item can be loaded.
	/// </summary>
	private	GameObject	m_ItemViewResourceGameObj = null;
	private	bool			m_isItemViewResourceLoading;
	/// <summary>
	/// One bundle handle per ResourceType value, in enum order, as loaded in Initialize.
	/// </summary>
	private	GameObject[]	m_ResourceGameObjs	= new GameObject[Enum.GetValues(typeof(ResourceType)).Length];

	private	BGM_Type		m_BGMNo;

	public	UIScrollList	m_scrollListEZGUI;					//<<EZGUI用スクロールリストオブジェクト

	public	GameObject	m_ProductItem = null;					//<<アイテム情報のプレハブオブジェクトへの参照

	/// <summary>
	/// Holds ProductItemInfo entries for both characters and for character-independent items. The
	/// scroll list shows only the subset that matches the current character.
	/// </summary>
	private	ArrayList		m_ProductItemList = null;			//<<アイテム情報のリスト
	/// <summary>
	/// Holds UIListItemContainer objects that GetScrollList detached from the scroll list. They are
	/// destroyed in DestroyBuffScrollItemList.
	/// </summary>
	private	ArrayList		m_BufscrollProductItemList = null;	//<<スクロールでアイテム情報のバッファリスト

	public	Texture[]		m_TexPurchaseBtnList = null;		//<<各種購入ボタンのテクスチャ
	public	Texture[]		m_TexDisplayBtnList = null;			//<<各種見るボタンのテクスチャ
	public	ItemShopController		m_ItemShopController = null;
	public	ItemViewController		m_ItemViewController = null;

	/// <summary>
	/// ChangeBtnPage shows the mode buttons only while this equals 1.
	/// </summary>
	private	int	m_BtnPageNo	= 1;

	/// <summary>
	/// Set on Android once a restore has finished. From then on, ChangeSceneModeToImage keeps the
	/// restore button disabled for the rest of the scene.
	/// </summary>
	private	bool	m_RestoreDisable = false;
	#region BaseScene
	//------------------------------------------------
	/*!
	 * @brief	初期化
	 */
	public override void Initialize()
	{
		// The base setup runs first, because mGameData and the event wiring below build on the
		// base scene.
		base.Initialize();

		// タッチ操作防止
		IsActiveTouch = false;
		
		mGameData = GameData.Instance;
		
		//
		// Event
		//
		m_EventListener	= gameObject.AddComponent<CharaSelectEventListener>();
		
		// The listener forwards the four event types registered below to this scene.
		m_EventListener.SetScene( this );
		
		EventManager	em	= EventManager.Instance;
		em.AddListener( m_EventListener, EventFadeInEnd.eventType );
		em.AddListener( m_EventListener, EventFadeOutEnd.eventType );
		em.AddListener( m_EventListener, EventCommonButton.eventType );
		em.AddListener( m_EventListener, EventMultiTouchCtrl.eventType );
		
		//
		// Sound
		//
		SetBGMResource(BGMRes_Type.BGM_Title);
		// The BGM is not forced to start here. SelfUpdate calls PlayBGM once resources have
		// loaded, and only if nothing is already playing.
		m_BGMNo = BGM_Type.Title;
		SetBGM(m_BGMNo, true);

		// Filled later by ItemShopController.AddReceivedProductList when the shop opens.
		m_ProductItemList	= new ArrayList();

		//
		// Resource
		//
		int	res_no	= 0;
		// Builds each path from the enum name plus the build's version suffix. ResourceLoad later
		// polls each returned handle until its Result is OK.
		foreach (	string	res_name in Enum.GetNames(typeof(ResourceType))) {
			string	path	= string.Format("{0}{1}", res_name, ResourceMan.VersionName(m_BuildType));
			m_ResourceGameObjs[res_no]	= ResourceMan.Instance.ReadAssetBundle(ref path);
			res_no++;
		}
		
		//
		// Fade
		//
		Fade.Instance.FadeIn(0.0f);
	}
	
	//------------------------------------------------
	/*!
	 * @brief	終了
	 */
	protected override void _OnDestroy() {
		// The controllers are torn down before the bundles they may draw from are released below.
		m_ItemViewController.DestroyController();
		m_ItemShopController.DestroyController();

		if (m_ProductItemList != null) {
			m_ProductItemList.Clear();
			m_ProductItemList = null;
		}

		// Detaches bundle textures from the sprite materials before the bundles that own them are
		// destroyed.
		m_SpriteManWindow.material.mainTexture	= null;
		m_SpriteManChara.material.mainTexture	= null;
		m_SpriteManButton.material.mainTexture	= null;
		m_SpriteManFrame.material.mainTexture	= null;
		m_SpriteManFrame2.material.mainTexture	= null;
		m_SpriteManBG.material.mainTexture	= null;

		DestroyItemViewResource();

		// Null slots (bundles never loaded) are skipped. Each slot is cleared before its bundle is
		// destroyed through a local copy, because DestroyAssetBundle takes a ref argument.
		for (int i = 0; i < m_ResourceGameObjs.Length; ++i)
		{
			GameObject	obj = m_ResourceGameObjs[i];
			if (obj == null) {
				continue;
			}

			m_ResourceGameObjs[i] = null;

			ResourceMan.Instance.DestroyAssetBundle(ref obj);
		}
		m_ResourceGameObjs = null;
	}
	#endregion BaseScene

	#region リソース	
	/// <summary>
	/// Returns the loaded resource wrapper for one menu bundle; _type is cast to an index into
	/// m_ResourceGameObjs.
	/// </summary>
	public ResourceObj MenuResource(ResourceType _type) {
		GameObject	obj		= m_ResourceGameObjs[(int)_type];
		return ResourceMan.Resource(ref obj);
	}

	/// <summary>
	/// Returns false until every bundle in m_ResourceGameObjs reports OK, so SelfUpdate retries it
	/// each frame while in Initalize mode. On the first frame where all bundles are OK, it pulls
	/// the textures from CHSMN, assigns them to the six sprite managers, starts the root sprites,
	/// places the character frame, finds the scene text and initialises both controllers.
	/// </summary>
	protected bool ResourceLoad() {
		int	n	= 0;
		foreach (GameObject go in m_ResourceGameObjs) {
			ResourceObj	obj	= ResourceMan.Resource(go);
			if (obj.Result == ResourceObj.ResultType.OK) {
				n++;
			}
		}
		// With only CHSMN in ResourceType, this requires that one bundle to be OK.
		if (n == Enum.GetNames(typeof(ResourceType)).Length) {
			//
			// 2D画像切り替え
			//
			ResourceObj	obj_msn	= MenuResource(ResourceType.CHSMN);

			string	ID_Window	= "2D_01A_window_0";
			Texture	Tex_Window	= obj_msn.GetTexture(ref ID_Window);
			m_SpriteManWindow.material.SetTexture("_MainTex", Tex_Window);

			string	ID_Chara	= "2D_01A_chara_window";
			Texture	Tex_Chara	= obj_msn.GetTexture(ref ID_Chara);
			m_SpriteManChara.material.SetTexture("_MainTex", Tex_Chara);

			string	ID_Btn1		= "2D_01A_mode_botton";
			Texture	Tex_Btn		= obj_msn.GetTexture(ref ID_Btn1);
			m_SpriteManButton.material.SetTexture("_MainTex", Tex_Btn);

			string	ID_Fra1		= "2D_01A_mode_bg_1";
			Texture	Tex_Fra1	= obj_msn.GetTexture(ref ID_Fra1);
			m_SpriteManFrame.material.SetTexture("_MainTex", Tex_Fra1);

			string	ID_Fra2		= "2D_01A_mode_bg_2";
			Texture	Tex_Fra2	= obj_msn.GetTexture(ref ID_Fra2);
			m_SpriteManFrame2.material.SetTexture("_MainTex", Tex_Fra2);

			m_RootSpriteButton.SetStart();
			m_RootSpriteChara.SetStart();
			m_RootSpriteFrame.SetStart();
			m_RootSpriteFrame2.SetStart();
			m_RootSpriteWindow.SetStart();

			string	ID_BG		= "2D_01A_mode_bg_0";
			Texture	Tex_BG		= obj_msn.GetTexture(ref ID_BG);
			m_SpriteManBG.material.SetTexture("_MainTex", Tex_BG);

			m_RootSpriteBG.SetStart();

			// m_Mode is still Initalize here, so ChangeChara only positions the frame and sets the
			// character sprites; it skips both the PV button update and the scroll list work.
			ChangeChara(GameData.Instance.PlayCharacter);

			//
			// text
			//
			GameObject		obj			= GameObject.Find("msg_text");
			// A GameObject named "msg_text" with a SpriteText must exist in the scene.
			// ChangeSceneModeToImage writes to it.
			m_SceneTextMsg = obj.GetComponent<SpriteText>();

			m_ItemShopController.Initialize();

			m_ItemViewController.Initialize();

			// Enables the frame blink in UpdateCharaFrameOnOff.
			m_IsLoadResource	= true;

			return true;
		}
		return false;
	}

	//------------------------------------------------
	/*!
	 * @brief	Destroy ItemView
	 */
	public void DestroyItemViewResource()
	{
		// If no item-view bundle is held, the method only resets the field.
		if ( m_ItemViewResourceGameObj != null ) {
			GameObject	go	= m_ItemViewResourceGameObj;
			ResourceMan.Instance.DestroyAssetBundle(ref go);
		}
		m_ItemViewResourceGameObj = null;
	}
	#endregion リソース	
	#region アイテムショップ処理
	/// <summary>
	/// Looks up the Ac* component that matches the view type on this GameObject, takes its IAP
	/// product list for the matching character, and returns the index of the entry whose ID equals
	/// _id. It returns -1 when nothing matches.
	/// </summary>
	private int GetPurchaseListNo(ItemViewResourceType _type, int _id) {
		ArrayList productList = new ArrayList();
		switch ( _type ) {
		case ItemViewResourceType.CHSCLK:
			AcClothes	come	= gameObject.GetComponent<AcClothes>();
			productList = come.IAP_ProductList(WA2Data.CharacterType.Kazusa);
			break;
		case ItemViewResourceType.CHSCLS:
			AcClothes	come_s	= gameObject.GetComponent<AcClothes>();
			productList = come_s.IAP_ProductList(WA2Data.CharacterType.Setuna);
			break;
		case ItemViewResourceType.CHSBG:
			AcBG2D	bg2	= gameObject.GetComponent<AcBG2D>();
			productList = bg2.IAP_ProductList(WA2Data.CharacterType.None);
			break;
		case ItemViewResourceType.CHSHAK:
			AcHeadAccessory	come_a	= gameObject.GetComponent<AcHeadAccessory>();
			productList = come_a.IAP_ProductList(WA2Data.CharacterType.Kazusa);
			break;
		case ItemViewResourceType.CHSHAS:
			AcHeadAccessory	come_as	= gameObject.GetComponent<AcHeadAccessory>();
			productList = come_as.IAP_ProductList(WA2Data.CharacterType.Setuna);
			break;
		case ItemViewResourceType.CHSPVK:
			AcPVData	pv	= gameObject.GetComponent<AcPVData>();
			productList = pv.IAP_ProductList(WA2Data.CharacterType.Kazusa);
			break;
		case ItemViewResourceType.CHSPVS:
			AcPVData	pv_s	= gameObject.GetComponent<AcPVData>();
			productList = pv_s.IAP_ProductList(WA2Data.CharacterType.Setuna);
			break;
		case ItemViewResourceType.CHSFAK:
			AcFaceAccessory	come_fa	= gameObject.GetComponent<AcFaceAccessory>();
			productList = come_fa.IAP_ProductList(WA2Data.CharacterType.Kazusa);
			break;
		case ItemViewResourceType.CHSFAS:
			AcFaceAccessory	come_fas	= gameObject.GetComponent<AcFaceAccessory>();
			productList = come_fas.IAP_ProductList(WA2Data.CharacterType.Setuna);
			break;
		case ItemViewResourceType.CHSSTG:
			AcBG3D	bg3	= gameObject.GetComponent<AcBG3D>();
			productList = bg3.IAP_ProductList(WA2Data.CharacterType.None);
			break;
		case ItemViewResourceType.CHSEDT:
			AcPVEdit	edt	= gameObject.GetComponent<AcPVEdit>();
			productList = edt.IAP_ProductList(WA2Data.CharacterType.None);
			break;
		}
		
		// Starts at -1 because FindPurchaseData leaves no untouched when no entry matches.
		int no	= -1;
		AcPurchaseData.InPurchaseData find = FindPurchaseData(productList, _id, ref no);
		
		return no;
		
	}
	//------------------------------------------------
	/*!
	 * @brief
	 */
	public bool IsItemViewResource(ItemViewResourceType _type, int _id)
	{
		// The result depends only on the single held bundle reaching OK; _type and _id are not
		// consulted. SelfUpdate and DisplayProductItems use it to decide whether loading is still
		// pending.
		bool isLoad = false;
		if ( m_ItemViewResourceGameObj != null ) {
			if (ResourceMan.Resource(m_ItemViewResourceGameObj).Result == ResourceObj.ResultType.OK) {
				isLoad = true;
			}
		}
		return isLoad;
	}
	//------------------------------------------------
	/*!
	 * @brief
	 */
	public void LoadItemViewResource(ItemViewResourceType _type, int _id)
	{
		if ( m_ItemViewResourceGameObj == null ) {
			// Formats the id to at least two digits: _type CHSCLK with _id 5 gives "CHSCLK05" plus
			// the version name, and ids of 100 or more give three digits.
			string path = string.Format("{0}{1:D2}{2}", _type.ToString(), _id, ResourceMan.VersionName(m_BuildType));
			m_ItemViewResourceGameObj = ResourceMan.Instance.ReadAssetBundle(ref path);
		}
	}
	//------------------------------------------------
	/*!
	 * @brief
	 */
	public ResourceObj ItemViewResource( ItemViewResourceType _type, int _id )
	{
		// Returns the wrapper for whichever item-view bundle is currently held, regardless of the
		// arguments.
		return ResourceMan.Resource(m_ItemViewResourceGameObj);
	}
	//------------------------------------------------
	/*!
	 * @brief
	 */
	public ItemViewResourceType GetItemViewResourceType(StoreManager.ProductType product_type)
	{
		// Product types not listed in the switch fall back to CHSCLK.
		ItemViewResourceType type = ItemViewResourceType.CHSCLK;

		switch ( product_type )
		{
		case StoreManager.ProductType.ClothesKazusa:

			type = ItemViewResourceType.CHSCLK;

			break;

		case StoreManager.ProductType.ClothesSetuna:

			type = ItemViewResourceType.CHSCLS;

			break;

		case StoreManager.ProductType.BG2D:

			type = ItemViewResourceType.CHSBG;

			break;

		case StoreManager.ProductType.HeadAccessoryKazusa:
			
			type = ItemViewResourceType.CHSHAK;
			
			break;

		case StoreManager.ProductType.HeadAccessorySetuna:
			
			type = ItemViewResourceType.CHSHAS;
			
			break;

		case StoreManager.ProductType.PVKazusa:
			
			type = ItemViewResourceType.CHSPVK;
			
			break;

		case StoreManager.ProductType.PVSetuna:
			
			type = ItemViewResourceType.CHSPVS;
			
			break;
		
		case StoreManager.ProductType.FaceAccessoryKazusa:
			
			type = ItemViewResourceType.CHSFAK;
			
			break;

		case StoreManager.ProductType.FaceAccessorySetuna:
			
			type = ItemViewResourceType.CHSFAS;
			
			break;

		case StoreManager.ProductType.BG3D:
			
			type = ItemViewResourceType.CHSSTG;
			
			break;

		case StoreManager.ProductType.PVEdit:
			
			type = ItemViewResourceType.CHSEDT;
			
			break;
		}

		return type;
	}
	//------------------------------------------------
	/*!
	 * @brief
	 */
	public AcPurchaseData.InPurchaseData FindPurchaseData(ArrayList arr, int _id, ref int no)
	{
		// Scans in order and returns the first entry whose ID equals _id, setting no to its index.
		// On a miss it returns a fresh default InPurchaseData and leaves no unchanged. Every
		// element must be an InPurchaseData, or the cast throws.
		AcPurchaseData.InPurchaseData buff = new AcPurchaseData.InPurchaseData();
		
		for (int i = 0; i < arr.Count; ++i)
		{
			if ( ((AcPurchaseData.InPurchaseData)arr[i]).ID == _id ) {
				buff	= ((AcPurchaseData.InPurchaseData)arr[i]);
				no		= i;
				break;
			}
		}
		return buff;
	}
	#endregion
	#region	自己実行
	public override void SelfUpdate()
	{
		// Base per-frame work runs before this scene's mode handling.
		base.SelfUpdate();

		switch ( m_Mode )
		{
		case CharaSelectSceneMode.Initalize://<<	初期化モード

			// Initalize: polls ResourceLoad each frame until it succeeds, then lays out character
			// select and starts the visible fade-in.
			if (ResourceLoad()) {
				if (!IsPlayBGM()){
					PlayBGM();
				}

				// The layout is switched before the fade-in so the first visible frame already
				// shows the character-select buttons.
				ChangeSceneModeToImage(CharaSelectSceneMode.CharaSelect);

				// Completion moves on to CharaSelect in CallCompleteFadeIn, which also re-enables
				// touch.
				m_Mode = CharaSelectSceneMode.ShiftingCharaSelect;

				Fade.Instance.FadeIn(Fade.DefaultTime());

			}

			break;
			
		case CharaSelectSceneMode.ShiftingCharaSelect://<<	表示モード
			
			// Reached from the shop's back button or a failed product-list dialog, where no fade
			// runs, so this flag finishes the move to CharaSelect on the next frame.
			if(m_isFromItemShop){
				m_isFromItemShop = false;

				m_Mode = CharaSelectSceneMode.CharaSelect;//<	表示モード
			}

			break;

		case CharaSelectSceneMode.ShiftingItemShop://<<	アイテムショップ
			
			// Builds the shop scroll list and layout, then settles in ItemShopMain on the same
			// frame.
			ChangeSceneModeToImage(CharaSelectSceneMode.ItemShopMain);

			m_Mode = CharaSelectSceneMode.ItemShopMain;//<	アイテムショップ・メイン

			break;

		case CharaSelectSceneMode.CharaSelect://<<	表示モード

			if (BaseScene.IsApplicationExit()) {
				// The current mode is saved so that answering No in the exit dialog returns here.
				m_PreMode = m_Mode;
				DlgMan.Open(DialogType.YesNo, MSGApplicationExit);
				IsActiveTouch = false;
				m_Mode = CharaSelectSceneMode.ApplicationExitDialog;
			}
			else {
				UpdateCharaFrameOnOff();
			}

			break;
			
		case CharaSelectSceneMode.ItemShopMain://<<	アイテムショップ・メイン
			
			if (BaseScene.IsApplicationExit()) {
				m_PreMode = m_Mode;
				DlgMan.Open(DialogType.YesNo, MSGApplicationExit);
				IsActiveTouch = false;
				m_Mode = CharaSelectSceneMode.ApplicationExitDialog;
			}
			else {
				UpdateCharaFrameOnOff();
			}
			
			break;

		case CharaSelectSceneMode.ProductItemView:			
			
			// While the item-view bundle is still loading, the method returns early, skipping the
			// restore-button check below. Once the bundle is ready, touch is restored
			// (DisplayProductItems turned it off) and the list and top buttons are blocked while
			// the view is up.
			if ( m_isItemViewResourceLoading ) {
				ItemViewResourceType ViewType = GetItemViewResourceType(m_ItemViewController.ProductType);
				int ViewProductID = m_ItemViewController.ProductID;
				if ( !IsItemViewResource(ViewType, ViewProductID) ) {
					return;
				}
				else {
					m_isItemViewResourceLoading = false;
					IsActiveTouch = true;

					ScrollListDisable();
					WindowTopDisable();
				}
			}

			// IsItemViewInitialized is reset by DisplayProductItems, so the view is built exactly
			// once per item shown.
			if ( !m_ItemViewController.IsItemViewInitialized ) {
				ScrollListDisable();
				WindowTopDisable();

				// アイテムの説明画面作成
				m_ItemViewController.CreateItemView();

				m_ItemViewController.IsItemViewInitialized = true;
			}
			else if ( !m_ItemViewController.IsView ) {

				//アイテムの説明画面削除
				m_ItemViewController.DeleteItemView();

				DestroyItemViewResource();

				ScrollListEnable();
				WindowTopEnable();
				m_Mode = CharaSelectSceneMode.ItemShopMain;
			}

			break;

		case CharaSelectSceneMode.ItemShopPaymentCheck:			


			// IsAppPayment only asks the store on iPhone and Android, so other platforms always
			// proceed.
			if ( IsAppPayment() ) {
				m_Mode = CharaSelectSceneMode.ItemShopPaymentON;
			
			}
			else {

				// アプリ内ゲーム料金お支払いが許可されていない場合
				
				m_DlgId = DlgMan.Open(DialogType.Yes, MSGAppPaymentOFF);
				IsActiveTouch = false;
				m_Mode = CharaSelectSceneMode.ItemShopPaymentOFF;
			
			}
	
			break;



		case CharaSelectSceneMode.ItemShopPaymentON:			
			
			
			m_Mode = CharaSelectSceneMode.ItemShopProductListCheck;

			break;

		case CharaSelectSceneMode.ItemShopPaymentOFF:			
			
			break;
			
			
		case CharaSelectSceneMode.ItemShopProductListCheck:			
			
			// Once the product list has been loaded in this scene, later visits skip the network
			// and open the shop directly.
			if ( !m_ItemShopController.IsLoadProductItem ) {
				if ( IsConnectionNetwork() ) {
					m_DlgId = DlgMan.Open(DialogType.Wait, MSGServerConnection);
					IsActiveTouch = false;
					// When the store already has a cached list, StartLoadProductItemList sets
					// IsLoadProductItem and the OK mode. The assignment below still switches to
					// Wait, which then sees the flag and finishes on the next frame.
					StartLoadProductItemList();
					m_Mode = CharaSelectSceneMode.ItemShopProductListWait;
				}
				else {
					// Offline: the character-select layout is restored and the scene waits in
					// ItemShopProductListFailed for the dialog's Yes.
					m_DlgId = DlgMan.Open(DialogType.Yes, MSGConnectionFailed);
					IsActiveTouch = false;
					ChangeSceneModeToImage(CharaSelectSceneMode.CharaSelect);
					m_Mode = CharaSelectSceneMode.ItemShopProductListFailed;
				}
			}
			else {
				m_Mode = CharaSelectSceneMode.ShiftingItemShop;
				break;
			}
			
			
			break;

		case CharaSelectSceneMode.ItemShopProductListWait:			
		
			// A timeout goes through the same path as a store-reported failure, which switches
			// m_Mode to ItemShopProductListFailed.
			if ( StoreManager.Instance.IsTimeOut() ) {
				ProductListRequestFailed(MSGIAPTimeOut);
			}

			if (m_ItemShopController.IsLoadProductItem) {
				DlgMan.CloseFource(m_DlgId);
				IsActiveTouch = true;
				m_Mode = CharaSelectSceneMode.ShiftingItemShop;
			}
			break;
			
		// Entered from ProductListReceived. It closes the wait dialog and opens the shop in the
		// same way as the Wait case.
		case CharaSelectSceneMode.ItemShopProductListOK:
			if (m_ItemShopController.IsLoadProductItem) {
				DlgMan.CloseFource(m_DlgId);
				IsActiveTouch = true;
				m_Mode = CharaSelectSceneMode.ShiftingItemShop;
			}
			break;

		case CharaSelectSceneMode.ItemShopProductListFailed:
			
			break;

		case CharaSelectSceneMode.ItemShopPurchaseStart:			
			
			break;

		case CharaSelectSceneMode.ItemShopPurchaseWait:			

			// On timeout, the purchase is treated as failed with MSGIAPTimeOut, which opens the
			// failure dialog.
			if ( StoreManager.Instance.IsTimeOut() ) {
				PurchaseFailed(MSGIAPTimeOut);
			}

			break;

		case CharaSelectSceneMode.ItemShopPurchaseOK:			
			
			break;
			
		case CharaSelectSceneMode.ItemShopPurchaseFailed:			
			
			break;

		case CharaSelectSceneMode.ItemShopRestoreStart:

			// Reached from btn_restore in CallButton. The restore request is issued once, and
			// SelfUpdate then waits for the store callbacks or the timeout.
			StartRestoreProductItems();

			m_Mode = CharaSelectSceneMode.ItemShopRestoreWait;
			
			break;
			
		case CharaSelectSceneMode.ItemShopRestoreWait:			
			
			if ( StoreManager.Instance.IsTimeOut() ) {
				RestoreCompletedTransactionsFailed(MSGIAPTimeOut);
			}

			break;

		case CharaSelectSceneMode.ItemShopRestoreOK:			
			
			break;
			
		case CharaSelectSceneMode.ItemShopRestoreFailed:			
			
			break;
		}

		// In every shop mode, the restore button's visibility is refreshed when StoreManager's
		// restore flag changes. A button in the Disable state is not redrawn, but the cached flag
		// still updates.
		switch ( m_Mode ) {
			case CharaSelectSceneMode.ItemShopPaymentCheck:			
			case CharaSelectSceneMode.ItemShopPaymentON:			
			case CharaSelectSceneMode.ItemShopPaymentOFF:			
			case CharaSelectSceneMode.ItemShopProductListCheck:			
			case CharaSelectSceneMode.ItemShopProductListWait:			
			case CharaSelectSceneMode.ItemShopProductListOK:			
			case CharaSelectSceneMode.ItemShopProductListFailed:			
			case CharaSelectSceneMode.ItemShopMain:			
			case CharaSelectSceneMode.ItemShopPurchaseStart:			
			case CharaSelectSceneMode.ItemShopPurchaseWait:			
			case CharaSelectSceneMode.ItemShopPurchaseOK:			
			case CharaSelectSceneMode.ItemShopPurchaseFailed:			
			case CharaSelectSceneMode.ItemShopRestoreStart:			
			case CharaSelectSceneMode.ItemShopRestoreWait:			
			case CharaSelectSceneMode.ItemShopRestoreOK:			
			case CharaSelectSceneMode.ItemShopRestoreFailed:
				if (m_isPreRestoreTransaction != StoreManager.Instance.IsEnableRestoreTransactions) {
					ButtonSprite restore = (ButtonSprite)m_RootSpriteButton.GetSprite("btn_restore");

					if (restore.m_btnState != ButtonSprite.ButtonState.Disable) {
						restore.DrawCtrl(StoreManager.Instance.IsEnableRestoreTransactions);
					}

					m_isPreRestoreTransaction = StoreManager.Instance.IsEnableRestoreTransactions;
				}
				break;
			default:
				break;
		}
	}
	#endregion

	/// <summary>
	/// Drives the blink. m_FrameOnOffTimer counts seconds in the current half cycle, and
	/// m_FadeInWaitFrameOn is the lerp factor scaled by 1/m_FrameOnOffSpeed. With speed 1.0 and
	/// deltaTime 0.5, the first frame gives t=0.5 and alpha 0.5. The next frame gives t=1.0 and
	/// alpha 1; the timer reaches the speed, so the direction flips and both counters reset.
	/// </summary>
	private void UpdateCharaFrameOnOff()
	{
		if (m_IsLoadResource) {
			m_FrameOnOffTimer += GameData.deltaTime;
			m_FadeInWaitFrameOn += GameData.deltaTime * 1 / m_FrameOnOffSpeed;

			if (m_isFrameOn)
			{
				// Mathf.Lerp clamps t to 0..1, so alpha stays in range even if t overshoots on a
				// long frame.
				m_CharaFrame.SetAlpha(Mathf.Lerp(0.0f, 1.0f, m_FadeInWaitFrameOn));
			}
			else
			{
				m_CharaFrame.SetAlpha(Mathf.Lerp(1.0f, 0.0f, m_FadeInWaitFrameOn));
			}
			
			if (m_FrameOnOffTimer >= m_FrameOnOffSpeed)
			{
				m_isFrameOn = !m_isFrameOn;
				m_FadeInWaitFrameOn = 0.0f;
				m_FrameOnOffTimer = 0.0f;
			}
		}
	}

	private void ChangeChara(WA2Data.CharacterType type)
	{
		// The previous character is captured before SaveSlot is overwritten, so that the shop
		// branch below can tell whether the character actually changed.
		WA2Data.CharacterType pre_chara = GameData.Instance.PlayCharacter;
		
		CoreData.Instance.GetSaveData.GetPayload.SaveSlot = type;

		Vector3	pos = m_CharaFrame.transform.position;
		switch (type)
		{
		case WA2Data.CharacterType.Setuna:
			
			// The frame moves to a fixed x for the chosen character. The chosen sprite becomes
			// untouchable and the other one touchable, so only tapping the other character
			// triggers a switch.
			pos.x = 464;

			{//setuna:有効 kazusa:無効
				TouchSprite	setuna = m_RootSpriteChara.GetSprite("chara_setuna");
				setuna.ChangeUV(0, 0, 280, 388);
				setuna.IsTouch = false;

				TouchSprite	kazusa = m_RootSpriteChara.GetSprite("chara_kazusa");
				kazusa.ChangeUV(560, 0, 280, 388);
				kazusa.IsTouch = true;
			}

			break;
		
		case WA2Data.CharacterType.Kazusa:
			
			pos.x = 176;
			
			{//setuna:無効 kazusa:有効
				TouchSprite	setuna = m_RootSpriteChara.GetSprite("chara_setuna");
				setuna.ChangeUV(280, 0, 280, 388);
				setuna.IsTouch = true;

				TouchSprite	kazusa = m_RootSpriteChara.GetSprite("chara_kazusa");
				kazusa.ChangeUV(0, 388, 280, 388);
				kazusa.IsTouch = false;
			}
			
			break;
		}
		
		m_CharaFrame.transform.position		= pos;
		m_CharaFrame.TransformSprite();

		// On the character-select screen, only the PV button's availability is re-evaluated for
		// the new character.
		if ( m_Mode == CharaSelectSceneMode.CharaSelect ) {
			OpenClosePVMode();
		}
		else if ( m_Mode == CharaSelectSceneMode.ItemShopMain ) {
			// In the shop, the visible items are moved into the buffer, and then the new
			// character's items plus the shared ones are brought back. For example, on the first
			// switch from Kazusa to Setuna, CreateScrollItemListCharaItem adds the Setuna items,
			// then AddScrollItemListFromBuff appends the shared items from the buffer and leaves
			// the Kazusa items parked.
			if (pre_chara != type) {
				if (m_isCreatedProductItemList[(int)GameData.Instance.PlayCharacter] == true) {
					GetScrollList(ref m_BufscrollProductItemList);
					AddScrollItemListFromBuff(GameData.Instance.PlayCharacter);
				}
				else {
					m_BufscrollProductItemList = new ArrayList();
					GetScrollList(ref m_BufscrollProductItemList);
					CreateScrollItemListCharaItem(GameData.Instance.PlayCharacter);
					AddScrollItemListFromBuff(GameData.Instance.PlayCharacter);
				}
			}
		}
	}
	//------------------------------------------------
	/*!
	 * @brief	スクロールリストを外してバッファに保存
	 */
	private void GetScrollList(ref ArrayList array)	{
		// Moves every current item into array and disables it. ClearList(false) then empties the
		// scroll list without destroying the items, which from then on live only in the buffer.
		for (int i = 0; i < m_scrollListEZGUI.Count; ++i)
		{
			UIListItemContainer ui = (UIListItemContainer)m_scrollListEZGUI.GetItem(i);

			array.Add(ui);
			ui.enabled = false;

			ProductItemSprite product = ui.GetComponent<ProductItemSprite>();
			product.Disable();
		}
		m_scrollListEZGUI.ClearList(false);
	}
	//------------------------------------------------
	/*!
	 * @brief	バッファのリストをスクロールに登録
	 */
	private void AddScrollItemListFromBuff(WA2Data.CharacterType chara_type)
	{	
		// The first pass re-adds matching items (the given character's or the shared ones) to the
		// scroll list.
		for (int i = 0; i < m_BufscrollProductItemList.Count; ++i) {
			UIListItemContainer ui = (UIListItemContainer)m_BufscrollProductItemList[i];
			if (ui != null) {
				ProductItemSprite product = ui.GetComponent<ProductItemSprite>();	
				if (product.m_Info.Charatype == chara_type || product.m_Info.Charatype == WA2Data.CharacterType.None) {
					
					m_scrollListEZGUI.AddItem(ui);
					ui.enabled = true;
					
					product.Enable();

				}
			}
		}
		// The second pass walks backwards so that RemoveAt does not shift the indexes still to be
		// visited. It drops from the buffer exactly the items the first pass re-added.
		for (int i = (m_BufscrollProductItemList.Count - 1); i >= 0; --i) {
			UIListItemContainer ui = (UIListItemContainer)m_BufscrollProductItemList[i];
			ProductItemSprite product = ui.GetComponent<ProductItemSprite>();	
			if (product.m_Info.Charatype == chara_type || product.m_Info.Charatype == WA2Data.CharacterType.None) {
				m_BufscrollProductItemList.RemoveAt(i);
			}
		}
	}

	private	void	OpenClosePVMode()
	{

		// The PV button becomes usable only if the current character owns at least one PV item of
		// its own type (PVSetuna for Setuna, otherwise PVKazusa).
		WA2Data.CharacterType	pre_chara = GameData.Instance.PlayCharacter;

		TouchSprite	pv_button		= m_RootSpriteButton.GetSprite("btn_pv");
		ButtonSprite pv_buttonparts = pv_button.gameObject.GetComponent<ButtonSprite>();
		
		StoreManager.ProductType	type	= StoreManager.ProductType.PVKazusa;
		if ( pre_chara == WA2Data.CharacterType.Setuna ) {
			type	= StoreManager.ProductType.PVSetuna;
		}
		
		AcPVData		ac_pv	= gameObject.GetComponent<AcPVData>();
		
		ArrayList	list	= GameData.GetHaveItems(type, pre_chara, ac_pv);
		
		// アイテムを持っている場合のみボタン操作可
		bool isEvclear = false;
		if(list.Count >= 1){
			isEvclear = true;
		}else{
			isEvclear = false;
		}
		pv_buttonparts.ButtonCTRL(isEvclear);

	}
	//------------------------------------------------
	/*!
	 * @brief	シーンモードに合わせる
	 */
	private void ChangeSceneModeToImage(CharaSelectSceneMode mode)
	{
		// isShow is true only for CharaSelect. ItemShopMain also builds the scroll list from
		// m_ProductItemList, and any other mode gets the shop-style layout without building the
		// list.
		bool	isShow	= false;
		switch ( mode )
		{
			case CharaSelectSceneMode.CharaSelect:	// キャラ選択
				isShow	= true;
				break;
			case CharaSelectSceneMode.ItemShopMain:	// アイテムショップ
				isShow	= false;
				CreateScrollItemList();
				break;
		}

		ChangeBtnPage(isShow, m_BtnPageNo);

		TouchSprite	back_ground		= m_RootSpriteFrame.GetSprite("frame_back");
		back_ground.DrawCtrl(!isShow);
		TouchSprite	top_ground		= m_RootSpriteFrame2.GetSprite("frame_top");
		top_ground.DrawCtrl(!isShow);

		// Caching the current restore flag here means SelfUpdate's per-frame check only reacts to
		// later changes.
		m_isPreRestoreTransaction = StoreManager.Instance.IsEnableRestoreTransactions;

		switch ( mode ) {
			case CharaSelectSceneMode.CharaSelect:	// キャラ選択
				// On character select, the restore button is hidden and untouchable.
				TouchSprite restore = m_RootSpriteButton.GetSprite("btn_restore");
				restore.DrawCtrl(!isShow);
				restore.IsTouch = !isShow;
				break;
			case CharaSelectSceneMode.ItemShopMain:	// アイテムショップ
				// In the shop, the restore button is disabled if a restore already finished on
				// Android, drawn according to the store's restore flag, and made touchable only
				// while not disabled.
				ButtonSprite restore1 = (ButtonSprite)m_RootSpriteButton.GetSprite("btn_restore");
				restore1.ButtonCTRL(!m_RestoreDisable);
				restore1.DrawCtrl(m_isPreRestoreTransaction);
				if (restore1.m_btnState != ButtonSprite.ButtonState.Disable) {
					restore1.isTouch = !isShow;
				}
				break;
		}

		// The scroll list only takes input while the shop layout is showing.
		m_scrollListEZGUI.collider.enabled	= !isShow;

		if ( isShow ) {
			m_SceneTextMsg.Text		= MSGSceneCharaSelect;
		}
		else {

			m_SceneTextMsg.Text		= MSGSceneItemShop;
		}
	}
	//------------------------------------------------
	/*!
	 * @brief
	 */
	private void ChangeBtnPage(bool isShow, int pageNo)
	{
		// The mode buttons are shown only on the character-select layout and only while the button
		// page is 1.
		bool isWindowShow	= isShow;
		if ( isWindowShow ) {
			if ( pageNo != 1 ) {
				isWindowShow	= false;
			}
		}

		TouchSprite	btn_communicate		= m_RootSpriteButton.GetSprite("btn_communicate");
		btn_communicate.DrawCtrl(isWindowShow);
		
		// page1(x<1280) or page2(1280=<x)
		TouchSprite	btn_minigame		= m_RootSpriteButton.GetSprite("btn_minigame");
		btn_minigame.DrawCtrl(isWindowShow);
		
		// page1(x<1280) or page2(1280=<x)
		TouchSprite	btn_pv				= m_RootSpriteButton.GetSprite("btn_pv");
		ButtonSprite pv_buttonparts 	= btn_pv.GetComponent<ButtonSprite>();
		// The PV touch state is left alone while the button is Disabled, so an ownership-based
		// disable is not undone. OpenClosePVMode then re-evaluates ownership whenever the buttons
		// are shown.
		if (pv_buttonparts.m_btnState != ButtonSprite.ButtonState.Disable) {
			btn_pv.IsTouch = isWindowShow;
		}
		btn_pv.DrawCtrl(isWindowShow);
		if ( isWindowShow ) {
			OpenClosePVMode();
		}
		
		TouchSprite	btn_item_shop		= m_RootSpriteButton.GetSprite("btn_item_shop");
		btn_item_shop.DrawCtrl(isWindowShow);

	}

	/// <summary>
	/// Undoes WindowTopDisable after the item view closes. A restore button in the Disable state
	/// stays off, and of the two character sprites only the one not saved in SaveSlot becomes
	/// touchable, matching ChangeChara.
	/// </summary>
	private	void	WindowTopEnable()
	{
		TouchSprite btn_return = m_RootSpriteWindow.GetSprite("btn_back");
		{
			btn_return.collider.enabled = true;
			btn_return.IsTouch = true;
		}
		
		ButtonSprite restore		= (ButtonSprite)m_RootSpriteButton.GetSprite("btn_restore");
		if (restore.m_btnState != ButtonSprite.ButtonState.Disable) {
			restore.collider.enabled = true;
			restore.IsTouch = true;
		}

		TouchSprite	kazusa = m_RootSpriteChara.GetSprite("chara_kazusa");
		{
			kazusa.collider.enabled = true;
			if (CoreData.Instance.GetSaveData.GetPayload.SaveSlot == WA2Data.CharacterType.Setuna) {	//和紗選択可
				kazusa.IsTouch = true;
			}
		}
		
		TouchSprite	setuna = m_RootSpriteChara.GetSprite("chara_setuna");
		{
			setuna.collider.enabled = true;
			if (CoreData.Instance.GetSaveData.GetPayload.SaveSlot == WA2Data.CharacterType.Kazusa) {	//せつな選択可
				setuna.IsTouch = true;
			}
		}	
	}

	/// <summary>
	/// Blocks the back button, the restore button (unless it is already Disable) and both character
	/// sprites while the item view or its loading is on screen.
	/// </summary>
	private	void	WindowTopDisable()
	{
		TouchSprite btn_return = m_RootSpriteWindow.GetSprite("btn_back");
		{
			btn_return.collider.enabled = false;
			btn_return.IsTouch = false;	//ボタン無効
		}

		ButtonSprite restore		= (ButtonSprite)m_RootSpriteButton.GetSprite("btn_restore");
		if (restore.m_btnState != ButtonSprite.ButtonState.Disable) {
			restore.collider.enabled = false;
			restore.IsTouch = false;
		}
		
		TouchSprite	kazusa = m_RootSpriteChara.GetSprite("chara_kazusa");
		{
			kazusa.collider.enabled = false;
			kazusa.IsTouch = false;
		}
		
		TouchSprite	setuna = m_RootSpriteChara.GetSprite("chara_setuna");
		{
			setuna.collider.enabled = false;
			setuna.IsTouch = false;
		}
	}

	private CharaSelectSceneMode NormalChangeSceneMode(CharaSelectSceneMode _mode)
	{
		// Returns _mode unchanged. The store callbacks use it to record the mode they interrupted.
		return _mode;
	}

	// アイテムページからアイテム情報を見る用ノーマルシーン変更
	private void NoNormalChangeScene()
	{
		// Called from dialog callbacks after they have set their default mode. If a store callback
		// had interrupted another mode, that mode is resumed instead, except that purchase and
		// restore start, OK or failed modes fall back to ItemShopMain so a finished dialog state
		// is not re-entered. For example, if a restore finishes while in ProductItemView, closing
		// the OK dialog sets ItemShopMain, and this method puts m_Mode back to ProductItemView.
		if ( m_NoNormal ) {
			m_Mode = m_NextMode;

			switch ( m_NextMode ) {
			case CharaSelectSceneMode.ItemShopPurchaseStart:			
			case CharaSelectSceneMode.ItemShopPurchaseOK:			
			case CharaSelectSceneMode.ItemShopPurchaseFailed:			
			case CharaSelectSceneMode.ItemShopRestoreStart:			
			case CharaSelectSceneMode.ItemShopRestoreOK:			
			case CharaSelectSceneMode.ItemShopRestoreFailed:
				m_Mode = CharaSelectSceneMode.ItemShopMain;
				break;
			}

			// If the flow started from an item view that is still open, control goes back to it.
			if ( m_PreMode == CharaSelectSceneMode.ProductItemView ){
				if ( m_ItemViewController.IsView ) {
					m_Mode = m_PreMode;
				}
			}
		}
		// Cleared in every case, so one interruption is consumed by one dialog.
		m_NoNormal = false;
	}

	#region 終了処理
	//------------------------------------------------
	///*!
	//	@brief		フェードアウト完了時に呼ばれるコールバック関数
	//*/
	public override void CallCompleteFadeOut()
	{
		// Only acts in ShiftingNextScene, so fades that finish in other modes are ignored.
		PlayData		playData;
		switch ( m_Mode )
		{
			case CharaSelectSceneMode.ShiftingNextScene:

				//クリアデータ用
				if ( m_isNextGame ) {
					// When entering one of the gameplay scenes, empty play data for the chosen
					// character is initialised before the scene changes.
					playData	= CoreData.Instance.GetSaveData.GetPayload.GetPlayData(GameData.Instance.PlayCharacter);
					if ( playData.IsEmpty() ) {
						playData .Initialize(GameData.Instance.PlayCharacter);
					}
				}
				
				// BGM resources are released when moving to another scene but not when the next
				// scene is ExitAndroid.
				if( NextScene() != SceneType.ExitAndroid ){

					ReleaseBGMResource();
				}
				
				GameData.SceneChange(NextScene(), this);
				break;

			default:
				break;
		}
	}
	#endregion 終了処理	
	
	//------------------------------------------------
	///*!
	//	@brief		フェードイン完了時に呼ばれるコールバック関数
	//*/
	public override void CallCompleteFadeIn()
	{
		// Completes the opening fade started in SelfUpdate's Initalize case. This is the only
		// place that moves ShiftingCharaSelect to CharaSelect after a fade.
		if( m_Mode == CharaSelectSceneMode.ShiftingCharaSelect ){
			m_Mode = CharaSelectSceneMode.CharaSelect;
			IsActiveTouch = true;
		}
	}

	#region 旧ダイアログ
	//------------------------------------------------
	///*!
	//	@brief		ダイアログからのコールバック
	//*/
	public override void CallDialogDelegate(DialogEndType _type)
	{
		// Each branch runs only for the dialog that the current mode opened. Most branches restore
		// touch and a resting mode on Yes, then let NoNormalChangeScene override that mode if a
		// store callback interrupted another one.
		if ( m_Mode == CharaSelectSceneMode.ApplicationExitDialog ) {//<<ゲームを終了しますか
			if ( _type == DialogEndType.Yes ) {//<<はい
				// Yes leads to a logo-less fade-out; CallCompleteFadeOut then switches to
				// ExitAndroid, because m_Mode is set to ShiftingNextScene.
				SceneChangePreparation(SceneType.ExitAndroid);
				Fade.Instance.FadeOutNoLogo(Fade.DefaultTime());
				m_Mode	= CharaSelectSceneMode.ShiftingNextScene;
			}
			else if ( _type == DialogEndType.No ) {//<<いいえ
				m_Mode	= m_PreMode;
				IsActiveTouch = true;
			}
		}
		else if ( m_Mode == CharaSelectSceneMode.ItemShopPaymentOFF ) {//<<アプリ内ゲーム料金お支払いが許可されていない場合
			if ( _type == DialogEndType.Yes ) {//<<はい
				IsActiveTouch = true;
				m_Mode	= CharaSelectSceneMode.CharaSelect;
				NoNormalChangeScene();
			}
		}
		else if ( m_Mode == CharaSelectSceneMode.ItemShopPaymentON ) {//<<アプリ内ゲーム料金お支払い

		}
		else if ( m_Mode == CharaSelectSceneMode.ItemShopProductListFailed ) {//<<情報取得失敗
			if ( _type == DialogEndType.Yes ) {//<<はい
				IsActiveTouch = true;
				// The shop is abandoned: its scroll items and buffer are destroyed, and
				// m_isFromItemShop lets ShiftingCharaSelect finish without a fade.
				m_isFromItemShop = true;

				DestroyScrollItemList();

				m_Mode = CharaSelectSceneMode.ShiftingCharaSelect;

				ChangeSceneModeToImage(CharaSelectSceneMode.CharaSelect);
				
				NoNormalChangeScene();
			}
		}
		else if ( m_Mode == CharaSelectSceneMode.ItemShopPurchaseOK ) {//<<購入完了
			if ( _type == DialogEndType.Yes ) {//<<はい
				IsActiveTouch = true;
				// The list is re-enabled and then disabled again if the item view is still open,
				// so that only the visible layer takes input.
				ScrollListEnable();
				m_Mode	= m_PreMode;
				if ( m_ItemViewController.IsView ){
					ScrollListDisable();
				}
				
				NoNormalChangeScene();
			}
		}
		else if ( m_Mode == CharaSelectSceneMode.ItemShopPurchaseFailed ) {//<<購入失敗
			if ( _type == DialogEndType.Yes ) {//<<はい
				IsActiveTouch = true;
				ScrollListEnable();
				m_Mode	= m_PreMode;
				if ( m_ItemViewController.IsView ){
					ScrollListDisable();
				}
				
				NoNormalChangeScene();
			}
		}
		else if ( m_Mode == CharaSelectSceneMode.ItemShopRestoreOK ) {//<<イベント復元完了
			if ( _type == DialogEndType.Yes ) {//<<はい
				IsActiveTouch = true;
				ScrollListEnable();
				// After a restore, the shop list is always shown again, whichever mode started it.
				m_Mode = CharaSelectSceneMode.ItemShopMain;
				
				NoNormalChangeScene();
			}
		}
		else if ( m_Mode == CharaSelectSceneMode.ItemShopRestoreFailed ) {//<<イベント復元失敗
			if ( _type == DialogEndType.Yes ) {//<<はい
				IsActiveTouch = true;
				ScrollListEnable();
				m_Mode = CharaSelectSceneMode.ItemShopMain;
				
				NoNormalChangeScene();
			}
		}
	}
	#endregion
	//------------------------------------------------
	///*!
	//	@brief		ボタンが押された時に呼ばれるコールバック関数
	//*/
	public override bool CallButton( string buttonName )
	{
		// The back button and the character-switch buttons work in both CharaSelect and
		// ItemShopMain.
		if ( m_Mode == CharaSelectSceneMode.CharaSelect || m_Mode == CharaSelectSceneMode.ItemShopMain ) {
			if( buttonName == "btn_back" ){//<<	戻る

				switch ( m_Mode ) {
				case CharaSelectSceneMode.CharaSelect:	// キャラ選択
					// Back from character select leaves for the top scene after the default fade.
					SceneChangePreparation(Fade.DefaultTime(), SceneType.SceneTypeTop);
					IsActiveTouch = false;
					m_Mode = CharaSelectSceneMode.ShiftingNextScene;
					break;
				case CharaSelectSceneMode.ItemShopMain:	// アイテムショップ
					// Back from the shop hides the restore button, destroys the shop items and
					// returns to character select without a fade. Because m_Mode becomes
					// ShiftingCharaSelect, the mode-specific blocks below are skipped.
					TouchSprite restore = m_RootSpriteButton.GetSprite("btn_restore");
					restore.DrawCtrl(false);
					restore.IsTouch = false;

					m_isFromItemShop = true;

					DestroyScrollItemList();

					m_Mode = CharaSelectSceneMode.ShiftingCharaSelect;

					ChangeSceneModeToImage(CharaSelectSceneMode.CharaSelect);
					break;
				}
				
			}

			{//<<	切り替えボタン

				switch (buttonName)
				{
				case "chara_setuna":
					// Plays sound effect 2, then switches character. ChangeChara ignores nothing
					// here, but the selected sprite is untouchable, so in practice only a real
					// change arrives.
					GameData.Instance.SE_Play(2);
					ChangeChara(WA2Data.CharacterType.Setuna);
					break;

				case "chara_kazusa":
					GameData.Instance.SE_Play(2);
					ChangeChara(WA2Data.CharacterType.Kazusa);
					break;
				}
			}
		}

		if ( m_Mode == CharaSelectSceneMode.CharaSelect ) {//<<	シーンモード

			switch (buttonName)
			{
			// Each of these scene buttons sets m_isNextGame so that CallCompleteFadeOut prepares
			// play data for the chosen character.
			case "btn_communicate":
				SceneChangePreparation(Fade.DefaultTime(), SceneType.Communicate);
				IsActiveTouch	= false;
				m_Mode = CharaSelectSceneMode.ShiftingNextScene;

				//セーブデータ用
				m_isNextGame	= true;
				break;
				
			case "btn_minigame":
				SceneChangePreparation(Fade.DefaultTime(), SceneType.TrainingTop);
				IsActiveTouch	= false;
				m_Mode = CharaSelectSceneMode.ShiftingNextScene;

				//セーブデータ用
				m_isNextGame	= true;
				break;

			case "btn_pv":
				SceneChangePreparation(Fade.DefaultTime(), SceneType.PVSelect);
				IsActiveTouch	= false;
				m_Mode = CharaSelectSceneMode.ShiftingNextScene;

				//セーブデータ用
				m_isNextGame	= true;
				break;

			case "btn_item_shop":
				// Entering the shop starts with the payment-permission check in SelfUpdate.
				m_Mode = CharaSelectSceneMode.ItemShopPaymentCheck;
				break;
			}
		}
		else if ( m_Mode == CharaSelectSceneMode.ItemShopMain ) {//<<	シーンモード
			if ( buttonName == "btn_restore" ) {
				IsActiveTouch = false;
				m_Mode = CharaSelectSceneMode.ItemShopRestoreStart;
			}
		}
		else if ( m_Mode == CharaSelectSceneMode.ProductItemView ) {//<<	シーンモード
			// Clearing IsView tells SelfUpdate's ProductItemView case to tear the view down on the
			// next frame.
			if ( buttonName == "btn_back_mode" ) {
				if ( m_ItemViewController.IsView ) {
					m_ItemViewController.IsView = false;
				}
			}
		}


		// Always returns false, whichever button was handled.
		return false;
	}
	//------------------------------------------------
	/*!
	 * @brief	スクロールリストを停止
	 */
	private	void	ScrollListDisable(){
		// Each item's buttons are disabled first, then the list itself stops taking input and
		// touch scrolling.
		for (int i = 0; i < m_scrollListEZGUI.Count; ++i )
		{
			UIListItemContainer ui = (UIListItemContainer)m_scrollListEZGUI.GetItem(i);
			if ( ui != null ) {
				ProductItemSprite product = ui.GetComponent<ProductItemSprite>();
				product.Disable();	//ボタン無効
			}
		}
		m_scrollListEZGUI.enabled				= false;
		m_scrollListEZGUI.controlIsEnabled		= false;
		m_scrollListEZGUI.touchScroll			= false;
	}
	//------------------------------------------------
	/*!
	 * @brief	スクロールリストを稼働
	 */
	private	void	ScrollListEnable(){
		// The reverse of ScrollListDisable: the list is turned back on before its item buttons.
		m_scrollListEZGUI.touchScroll			= true;
		m_scrollListEZGUI.enabled				= true;
		m_scrollListEZGUI.controlIsEnabled		= true;
		for (int i = 0; i < m_scrollListEZGUI.Count; ++i )
		{
			UIListItemContainer ui = (UIListItemContainer)m_scrollListEZGUI.GetItem(i);
			if ( ui != null ) {
				ProductItemSprite product = ui.GetComponent<ProductItemSprite>();
				product.Enable();	//ボタン有効
			}
		}
	}

	//------------------------------------------------
	/*!
	 * @brief	アイテムショップ
	 */
	public PurchaseItemColorType GetPurchaseItemColorType(StoreManager.ProductType product_type)
	{
		// Product types not listed in the switch fall back to Clothes.
		PurchaseItemColorType type = PurchaseItemColorType.Clothes;

		switch ( product_type )
		{
		case StoreManager.ProductType.ClothesKazusa:
		case StoreManager.ProductType.ClothesSetuna:
		case StoreManager.ProductType.HeadAccessoryKazusa:
		case StoreManager.ProductType.HeadAccessorySetuna:
		case StoreManager.ProductType.FaceAccessoryKazusa:
		case StoreManager.ProductType.FaceAccessorySetuna:

			type = PurchaseItemColorType.Clothes;

			break;

		case StoreManager.ProductType.BG2D:

			type = PurchaseItemColorType.Background;

			break;

		case StoreManager.ProductType.PVKazusa:
		case StoreManager.ProductType.PVSetuna:
			
			type = PurchaseItemColorType.PV;

			break;

		case StoreManager.ProductType.BG3D:
			
			type = PurchaseItemColorType.Stage;

			break;

		case StoreManager.ProductType.PVEdit:
			
			type = PurchaseItemColorType.Edit;

			break;
		}

		return type;
	}
	//------------------------------------------------
	/*!
	 * @brief	スクロールにアイテムを追加
	 */
	private void AddProductItemEZGUI(ProductItemInfo info)
	{
		// プレハブを使ってオブジェクト作成
		GameObject	obj = Instantiate(m_ProductItem) as GameObject;
		// Each item is a fresh instance of the m_ProductItem prefab, linked back to this scene so
		// that its buttons can call PurchaseProductItem and DisplayProductItems.
		ProductItemSprite product = obj.GetComponent<ProductItemSprite>();
		product.parentScene = this;

		SimpleSprite simple = obj.GetComponent<SimpleSprite>();
		simple.Hide(true);

		product.SetProductItemInformation(info);
		
		m_scrollListEZGUI.AddItem(obj);
		
		// The purchase button uses the NonPurchase texture when info.isNonPurchase is set, but the
		// display button always keeps the category texture. For example, a PVSetuna item flagged
		// non-purchase gets purchase texture 5 and display texture 2.
		int color_type = (int)GetPurchaseItemColorType(info.productType);
		int disp_color = color_type;

		if ( info.isNonPurchase ) {
			color_type = (int)PurchaseItemColorType.NonPurchase;
		}

		product.m_Button.renderer.material.SetTexture("_MainTex", m_TexPurchaseBtnList[color_type]);
		product.m_Display.renderer.material.SetTexture("_MainTex", m_TexDisplayBtnList[disp_color]);

	}

	/// <summary>
	/// For every visible item flagged isNonPurchase, the flag is cleared, the category purchase
	/// texture is restored and the button is re-enabled. PurchaseSuccessful and
	/// RestoreCompletedTransactionsFinished call this after a PV item is owned.
	/// </summary>
	private void ClearNonPurchaseProductItemEZGUI()
	{
		if ( m_scrollListEZGUI != null ) {
			int cnt = m_scrollListEZGUI.Count;
			for (int i = 0; i < cnt; ++i) {
				IUIListObject		container	= (IUIListObject)m_scrollListEZGUI.GetItem(i);
				ProductItemSprite 	item		= container.gameObject.GetComponent<ProductItemSprite>();
				
				if ( item.m_Info.isNonPurchase ) {
					item.m_Info.isNonPurchase = false;

					int color_type = (int)GetPurchaseItemColorType(item.m_Info.productType);

					item.m_Button.renderer.material.SetTexture("_MainTex", m_TexPurchaseBtnList[color_type]);

					item.m_Button.controlIsEnabled	= true;
				}
			}
		}
	}
	/// <summary>
	/// Clears the same flag on the data entries, so that items built later start purchasable.
	/// </summary>
	private void ClearNonPurchaseProductItem()
	{
		foreach (ProductItemInfo info in m_ProductItemList) {
			info.isNonPurchase = false;
		}
	}
	/// <summary>
	/// Adds the current character's items and the shared (None) items in list order, then marks the
	/// current character as created.
	/// </summary>
	private void CreateScrollItemList()
	{				
		for (int i = 0; i < m_ProductItemList.Count; ++i) {
			ProductItemInfo info = (ProductItemInfo)m_ProductItemList[i];

			if ( info.Charatype == GameData.Instance.PlayCharacter ) {
				AddProductItemEZGUI(info);
			}
			else if ( info.Charatype == WA2Data.CharacterType.None ) {
				AddProductItemEZGUI(info);
			}
		}

		m_isCreatedProductItemList[(int)GameData.Instance.PlayCharacter] = true;
	}
	/// <summary>
	/// Adds only the given character's own items. ChangeChara uses this because the shared items
	/// come back from the buffer instead.
	/// </summary>
	private void CreateScrollItemListCharaItem(WA2Data.CharacterType chara_type)
	{
		for (int i = 0; i < m_ProductItemList.Count; ++i) {
			ProductItemInfo info = (ProductItemInfo)m_ProductItemList[i];
			if ( info.Charatype == chara_type ) {
				AddProductItemEZGUI(info);
			}
		}
		m_isCreatedProductItemList[(int)chara_type] = true;
	}
	/// <summary>
	/// Returns the index of the first visible item whose character, product type and ID all match,
	/// or -1 if none does.
	/// </summary>
	private int FindScrollItemList(WA2Data.CharacterType chara_type, StoreManager.ProductType product_type, int _id)
	{
		int index = -1;
		for (int i = 0; i < m_scrollListEZGUI.Count; ++i) {

			UIListItemContainer	container	= (UIListItemContainer)m_scrollListEZGUI.GetItem(i);
			if ( container != null ) {
				ProductItemSprite item = container.GetComponent<ProductItemSprite>();
				if ( item != null ) {
					if ( item.m_Info.Charatype == chara_type && item.m_Info.productType == product_type && item.m_Info.ID == _id ) {

						index = i;
						break;
					}
				}
			}
		}
		return index;
	}
	/// <summary>
	/// Destroys every visible item from the end backwards, then empties the list and destroys the
	/// buffered items. The buffer destroy also resets both created flags, so the next shop visit
	/// builds fresh items.
	/// </summary>
	private void DestroyScrollItemList()
	{
		if ( m_scrollListEZGUI != null && m_scrollListEZGUI.Count > 0 ) {
			for (int i = (m_scrollListEZGUI.Count - 1); i >= 0; --i) {
				
				UIListItemContainer container = (UIListItemContainer)m_scrollListEZGUI.GetItem(i);
				
				container.Delete();
				
				if ( container != null ) {
					if ( container.gameObject != null ) {
						m_scrollListEZGUI.RemoveItem(i, false);
					}
					
					if ( container.gameObject != null ) {
						Destroy(container.gameObject);
					}
					
				}
			}
			m_scrollListEZGUI.ClearList(true);
		}

		DestroyBuffScrollItemList();
	}
	/// <summary>
	/// Destroys every buffered item and empties the buffer. Both created flags are reset even when
	/// the buffer is null, so both characters' lists are rebuilt on demand.
	/// </summary>
	private void DestroyBuffScrollItemList()
	{
		if ( m_BufscrollProductItemList != null ) {
        	if ( m_BufscrollProductItemList.Count > 0 ) {
				for (int i = (m_BufscrollProductItemList.Count - 1); i >= 0; --i) {
					
					UIListItemContainer ui = (UIListItemContainer)m_BufscrollProductItemList[i];
					
					ui.Delete();
					
					if ( ui != null ) {
						if ( ui.gameObject != null ) {
							Destroy(ui.gameObject);
						}
					}
				}
			}
			m_BufscrollProductItemList.Clear();
		}
		m_isCreatedProductItemList[(int)WA2Data.CharacterType.Kazusa] = false;
		m_isCreatedProductItemList[(int)WA2Data.CharacterType.Setuna] = false;
	}
	//------------------------------------------------
	/*!
	 * @brief	アプリ内ゲーム料金お支払い許可のチェック
	 */
	public bool IsAppPayment()
	{
		// Only iPhone and Android ask the store whether payments are allowed; every other platform
		// returns true.
		if ( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ) {
			bool canPayments	= StoreManager.canMakePayments();
			return canPayments;
		}
		return true;
	}
	//------------------------------------------------
	/*!
	 * @brief	ネットワーク接続のチェック
	 */
	public bool IsConnectionNetwork()
	{
		// True for any reachability other than NotReachable. This only reflects device
		// connectivity, not whether the store answers.
		bool isConnection = false;
		if(Application.internetReachability == NetworkReachability.NotReachable){
			isConnection = false;
		}else{
			isConnection = true;
		}
		return isConnection;
	}

	//------------------------------------------------
	/*!
	 * @brief	【アイテムショップ】商品リストを問い合わせる
	 */
	private void StartLoadProductItemList()
	{
		//[IAP]StoreManagerに保存された商品リストを使って、アイテム情報リスト(m_ProductItemList)を作る
		if( IAP_GetProductList( out m_ItemShopController.m_Products, StoreManager.ProductType.All ) ) 
		{
			ArrayList list = m_ItemShopController.CreateProductRequestList();
			list.Clear();
			
			// アイテムの情報を取得完了=リクエストなし
			m_ItemShopController.IsLoadProductItem	= true;

			m_ItemShopController.NowConnectType    = ItemShopController.ConnectType.None;
			
			// スクロールデータを作成
			m_ItemShopController.AddReceivedProductList(ref m_ProductItemList);

			StoreManager.Instance.DisableTimeOutCheck();

			m_Mode = CharaSelectSceneMode.ItemShopProductListOK;
		}
		else
		{
			// Marks the connection busy, which makes PurchaseProductItem and
			// StartRestoreProductItems refuse to start until the answer arrives.
			m_ItemShopController.NowConnectType = ItemShopController.ConnectType.ProductList;

			//--- リスト作成 ---
			if( m_ProductItemList != null ){
				m_ProductItemList.Clear();
			}
			
			ArrayList list = m_ItemShopController.CreateProductRequestList();
			// Every entry of the request list must be a string, or ToArray throws.
			string[] requestIdentifierList = (string[]) list.ToArray(typeof (string));
			
			// [IAP] 以下関数でリクエスト
			// ※全て取得する
			StoreManager.Instance.StartTimeOutTimer(0.0f);

			IAP_ProductListRequest(StoreManager.ProductType.All, ref requestIdentifierList);
			
			requestIdentifierList	= null;
			list.Clear();
		}
	}
	
	/* virtual */ protected override void ProductListReceived(ref List<StoreProduct> _list)
	{
		// Stores the received products, appends them to m_ProductItemList, and switches to
		// ItemShopProductListOK, where SelfUpdate closes the wait dialog.
		m_ItemShopController.NowConnectType = ItemShopController.ConnectType.None;

		m_ItemShopController.SetReciveProducts(ref _list);

		m_ItemShopController.AddReceivedProductList(ref m_ProductItemList);

		m_NoNormal = false;
		// The wait mode is the expected one. Any other mode is remembered so that
		// NoNormalChangeScene can return to it.
		if ( m_Mode != CharaSelectSceneMode.ItemShopProductListWait ) {
			m_NoNormal = true;
			m_NextMode = NormalChangeSceneMode(m_Mode);
		}
		m_Mode = CharaSelectSceneMode.ItemShopProductListOK;
	}

	/* virtual */ protected override void ProductListRequestFailed(string _errorMessage) 
	{
		m_ItemShopController.NowConnectType = ItemShopController.ConnectType.None;

		// Replaces the wait dialog with a failure dialog. ItemShopProductListFailed then waits for
		// its Yes in CallDialogDelegate.
		DlgMan.CloseFource(m_DlgId);
		m_DlgId = DlgMan.Open(DialogType.Yes, MSGConnectionFailed);

		m_NoNormal = false;
		if ( m_Mode != CharaSelectSceneMode.ItemShopProductListWait ) {
			m_NoNormal = true;
			m_NextMode = NormalChangeSceneMode(m_Mode);
		}
		m_Mode = CharaSelectSceneMode.ItemShopProductListFailed;
	}
	
	//------------------------------------------------
	/*!
	 * @brief	【アイテムショップ】アイテムを購入
	 */
	public void PurchaseProductItem(ProductItemInfo info)
	{
		// Only one store connection at a time. A negative productListNo means the item has no
		// store product to buy.
		if ( m_ItemShopController.NowConnectType != ItemShopController.ConnectType.None ) {
			return;
		}

		if( info.productListNo < 0 ) {
			return;
		}

		m_ItemShopController.NowConnectType = ItemShopController.ConnectType.Purchase;

		// Remembers whether the purchase started from the list or from the item view, so the
		// result dialog can return there.
		m_PreMode = m_Mode;

		m_Mode = CharaSelectSceneMode.ItemShopPurchaseWait;
		
		m_ItemShopController.PurchaseProductItem(info);
		
		m_DlgId = DlgMan.Open(DialogType.Wait, MSGServerConnection);
		IsActiveTouch = false;
		ScrollListDisable();
	}
	//------------------------------------------------
	/*!
	 * @brief	【アイテムショップ】アイテムの説明
	 */
	public void DisplayProductItems(ProductItemInfo info)
	{
		// Item views are refused while a store connection is open, except during a restore (the
		// empty branch lets it through).
		if ( m_ItemShopController.NowConnectType != ItemShopController.ConnectType.None )
		{
			if ( m_ItemShopController.PreConnectType == ItemShopController.ConnectType.Restore ) {

			}
			else {
				return;
			}
		}
		if ( m_isItemViewResourceLoading ) {
			return;
		}
		if ( IsActiveTouch == false ) {
			return;
		}

		// Resets the view so SelfUpdate's ProductItemView case builds it once the resource is
		// ready.
		m_ItemViewController.IsItemViewInitialized = false;
		m_ItemViewController.SetProductItemInfo(info);

		
		ItemViewResourceType ViewType = GetItemViewResourceType(info.productType);
		int ViewProductID = info.ID;
		// If the bundle is not already usable, loading starts and touch is turned off. SelfUpdate
		// then waits in ProductItemView until IsItemViewResource reports OK.
		if ( !IsItemViewResource(ViewType, ViewProductID) ) {
			LoadItemViewResource(ViewType, ViewProductID);
			m_isItemViewResourceLoading = true;
			IsActiveTouch = false;
		}

		m_Mode = CharaSelectSceneMode.ProductItemView;
	}

	//------------------------------------------------
	/*!
	 * @brief	【アイテムショップ】アイテム購入完了
	 */
	/* virtual */ protected override void PurchaseSuccessful(StoreTransaction _transaction)
	{
		int	no;
		// Splits the store identifier into a product type and an item number, and the controller
		// maps the type to a character. These three values are the keys for both searches below.
		StoreManager.ProductType type = StoreManager.ParseProductType(_transaction.productIdentifier, out no);
		WA2Data.CharacterType chara_type = m_ItemShopController.GetCharaType(type);

		//<<【スクロールリスト】処理
		if ( m_scrollListEZGUI != null ) {
			// The visible item is marked owned only for purchases started here. Buying a PV item
			// also lifts every non-purchase mark in the list.
			if ( m_ItemShopController.PreConnectType == ItemShopController.ConnectType.Purchase ) {
				int find = FindScrollItemList(chara_type, type, no);
				if ( find >= 0 ) {
					UIListItemContainer ui = (UIListItemContainer)m_scrollListEZGUI.GetItem(find);
					if ( ui != null ) {
						ProductItemSprite product = ui.GetComponent<ProductItemSprite>();

						product.IsHave = true;

						if (   type == StoreManager.ProductType.PVKazusa
							|| type == StoreManager.ProductType.PVSetuna ) {
							ClearNonPurchaseProductItemEZGUI();
						}
					}
				}
			}
		}

		//<<【画面】処理
		if ( m_PreMode == CharaSelectSceneMode.ProductItemView ){
			// An item view that is still open is updated to show the purchase.
			if ( m_ItemViewController.IsView ) {
				m_ItemViewController.PurchasedSuccessful(type, no);
			}
		}

		// プロダクトリスト書き換え
		if ( m_ProductItemList != null ) {
			// Marks the matching data entry owned so that lists rebuilt later agree with the
			// visible one.
			foreach (ProductItemInfo info in m_ProductItemList) {
				if (   info.Charatype == chara_type
					&& info.productType == type
					&& info.ID == no ) {

					info.isHave = true;

					if (   type == StoreManager.ProductType.PVKazusa
						|| type == StoreManager.ProductType.PVSetuna ) {
						ClearNonPurchaseProductItem();
					}
					break;
				}
			}
		}

		// Transactions not started by a purchase from this scene, such as those delivered during a
		// restore, update the data but open no dialog and change no mode.
		if ( m_ItemShopController.PreConnectType != ItemShopController.ConnectType.Purchase ) {
			return;
		}

		//<<【ダイアログ】処理
		string MSG =  MSGPurchase;
		if ( m_ProductItemList != null ) {
			// The dialog text is the item's short name followed by MSGPurchase. If several entries
			// match, the last one wins, and with no match only MSGPurchase is shown.
			foreach (ProductItemInfo info in m_ProductItemList) {
				if (   info.Charatype == chara_type
					&& info.productType == type
					&& info.ID == no ) {
					MSG = info.SmallName + MSGPurchase;
				}
			}
		}
		DlgMan.CloseFource(m_DlgId);
		m_DlgId = DlgMan.Open(DialogType.Yes, MSG);
		IsActiveTouch = false;

		//<<【フラグ】処理

		m_ItemShopController.NowConnectType = ItemShopController.ConnectType.None;
	

		//<<【シーン】処理
		m_NoNormal = false;
		// An arrival outside the wait mode remembers the interrupted mode, and prefers the item
		// view when the purchase started there.
		if ( m_Mode != CharaSelectSceneMode.ItemShopPurchaseWait ) {
			m_NoNormal = true;
			m_NextMode = NormalChangeSceneMode(m_Mode);
			if ( m_PreMode == CharaSelectSceneMode.ProductItemView ) {
				m_NextMode = m_PreMode;
			}
		}
		m_Mode = CharaSelectSceneMode.ItemShopPurchaseOK;

	}

	//------------------------------------------------
	/*!
	 * @brief	【アイテムショップ】アイテム購入失敗
	 */
	/* virtual */ protected override void PurchaseFailed(string _errorMessage) 
	{
		// Non-numeric messages are shown as they are, the number 7 shows MSGPurchaseAlreadyOwNed,
		// and any other number shows the generic connection failure. SelfUpdate's timeout also
		// comes through here with MSGIAPTimeOut.
		DlgMan.CloseFource(m_DlgId);
		int errorCode;
		if ( !int.TryParse(_errorMessage, out errorCode) ) {
			m_DlgId = DlgMan.Open(DialogType.Yes, _errorMessage);
		}
		else if ( errorCode == 7 ) {
			m_DlgId = DlgMan.Open(DialogType.Yes, MSGPurchaseAlreadyOwNed);
		}
		else {
			m_DlgId = DlgMan.Open(DialogType.Yes, MSGConnectionFailed);
		}
		IsActiveTouch = false;

		m_NoNormal = false;
		// When not in the wait mode, the interrupted mode is remembered, preferring an open item
		// view. Otherwise m_PreMode is aligned to it, so the dialog's Yes returns there.
		if ( m_Mode != CharaSelectSceneMode.ItemShopPurchaseWait ) {
			m_NoNormal = true;
			m_NextMode = NormalChangeSceneMode(m_Mode);
			if ( m_PreMode == CharaSelectSceneMode.ProductItemView ) {
				if ( m_ItemViewController.IsView ) {
					m_NextMode = m_PreMode;
				}
			}
			else {
				m_PreMode = m_NextMode;
			}
			
			m_Mode = CharaSelectSceneMode.ItemShopPurchaseFailed;
		}

		m_ItemShopController.NowConnectType = ItemShopController.ConnectType.None;

		if ( m_ItemShopController.PreConnectType != ItemShopController.ConnectType.Purchase ) {
			return;
		}

		m_Mode = CharaSelectSceneMode.ItemShopPurchaseFailed;
	}
	
	//------------------------------------------------
	/*!
	 * @brief	【アイテムショップ】アイテム購入キャンセル
	 */
	/* virtual */ protected override void PurchaseCancelled(string _errorMessage) 
	{		
		// Releases the connection. For a purchase started here, it closes the wait dialog without
		// showing a result dialog and goes straight back to m_PreMode.
		m_ItemShopController.NowConnectType = ItemShopController.ConnectType.None;

		if ( m_ItemShopController.PreConnectType != ItemShopController.ConnectType.Purchase ) {
			return;
		}

		ScrollListEnable();
		if ( m_ItemViewController.IsView ){
			ScrollListDisable();
		}


		DlgMan.CloseFource(m_DlgId);
		IsActiveTouch = true;

		m_NoNormal = false;
		if ( m_Mode != CharaSelectSceneMode.ItemShopPurchaseWait ) {
			m_NoNormal = true;
			m_NextMode = NormalChangeSceneMode(m_Mode);
			if ( m_PreMode == CharaSelectSceneMode.ProductItemView ) {
				m_NextMode = m_PreMode;
			}
		}

		//<<【シーン】処理
		m_Mode = m_PreMode;
	}
	//------------------------------------------------
	/*!
	 * @brief	【アイテムショップ】アイテムを復元
	 */
	public void StartRestoreProductItems()
	{
		// Refuses while another store connection is open, and otherwise opens a wait dialog until
		// a restore callback or the timeout arrives.
		if ( m_ItemShopController.NowConnectType != ItemShopController.ConnectType.None ) {
			return;
		}

		m_ItemShopController.NowConnectType = ItemShopController.ConnectType.Restore;

		m_ItemShopController.RestoreProductItems();

		m_DlgId = DlgMan.Open(DialogType.Wait, MSGServerConnection);
		IsActiveTouch = false;
		ScrollListDisable();
	}
	
	//------------------------------------------------
	/*!
	 * @brief	【アイテムショップ】アイテムを復元失敗
	 */
	/* virtual */ protected override void RestoreCompletedTransactionsFailed(string _errorMessage) 
	{		
		// Replaces the wait dialog with a failure dialog, and ItemShopRestoreFailed waits for its
		// Yes.
		DlgMan.CloseFource(m_DlgId);
		m_DlgId = DlgMan.Open(DialogType.Yes, MSGConnectionFailed);
		IsActiveTouch = false;
		
		m_ItemShopController.NowConnectType = ItemShopController.ConnectType.None;

		m_NoNormal = false;
		if ( m_Mode != CharaSelectSceneMode.ItemShopRestoreWait ) {
			m_NoNormal = true;
			m_NextMode = NormalChangeSceneMode(m_Mode);
		}
		m_Mode = CharaSelectSceneMode.ItemShopRestoreFailed;
	}

	//------------------------------------------------
	/*!
	 * @brief	【アイテムショップ】ダウンロード完了
	 */
	/* virtual */ protected override void RestoreCompletedTransactionsFinished(string _empty)
	{
		//<<【ボタン】処理
		if ( Application.platform == RuntimePlatform.Android ) {
			// On Android, the restore button is disabled for the rest of the scene, and
			// m_RestoreDisable keeps it disabled when the shop layout is rebuilt.
			m_RestoreDisable = true;
			ButtonSprite restore = m_RootSpriteButton.GetSprite("btn_restore") as ButtonSprite;
			if ( restore != null ) {
				restore.ButtonDisable();
			}
		}

		//<<【スクロールリスト】処理
		DestroyBuffScrollItemList(); // ダウンロード中に表示されていないスクロールリストのデータをリセット
		// Destroying the buffer resets both created flags. Only the current character's flag is
		// set again, so the other character's items are rebuilt from the refreshed
		// m_ProductItemList on the next switch.
		m_isCreatedProductItemList[(int)GameData.Instance.PlayCharacter] = true;	// 表示中のリストは残る
		if ( m_scrollListEZGUI != null ) {
			bool buff_clear = false;
			// Each visible item the controller knows about takes its owned state from the restore.
			// The first PV item found clears the non-purchase marks once.
			for (int i = 0; i < m_scrollListEZGUI.Count; ++i) {
				UIListItemContainer ui = (UIListItemContainer)m_scrollListEZGUI.GetItem(i);
				if ( ui != null ) {
					ProductItemSprite product = ui.GetComponent<ProductItemSprite>();
					ProductItemInfo info = product.m_Info;

					bool find = false;
					bool isHave = m_ItemShopController.FindIsHaveItem(info.productType, info.Charatype, info.ID, out find);
					if ( find ) {
						product.IsHave = isHave;
						if ( !buff_clear ) {
							if (   info.productType == StoreManager.ProductType.PVKazusa
								|| info.productType == StoreManager.ProductType.PVSetuna ) {
								ClearNonPurchaseProductItemEZGUI();
								buff_clear = true;
							}
						}
					}
				}
			}
		}

		//<<【リスト】処理
		if ( m_ProductItemList != null ) {
			// The data entries get the same ownership so that later rebuilds match.
			foreach (ProductItemInfo info in m_ProductItemList) {
				bool find = false;
				bool isHave = m_ItemShopController.FindIsHaveItem(info.productType, info.Charatype, info.ID, out find);
				if ( find ) {
					info.isHave = isHave;
				}
			}
		}

		//<<【ダイアログ】処理
		DlgMan.CloseFource(m_DlgId);
		m_DlgId = DlgMan.Open(DialogType.Yes, MSGListTransaction);
		IsActiveTouch = false;
		
		//<<【フラグ】処理
		m_ItemShopController.NowConnectType = ItemShopController.ConnectType.None;
	
		//<<【シーン】処理
		m_NoNormal = false;
		// An arrival outside the restore wait mode, such as during an item view, remembers that
		// mode so that NoNormalChangeScene returns to it after the OK dialog.
		if ( m_Mode != CharaSelectSceneMode.ItemShopRestoreWait ) {
			m_NoNormal = true;
			m_NextMode = NormalChangeSceneMode(m_Mode);
		}
		m_Mode = CharaSelectSceneMode.ItemShopRestoreOK;
	}

}

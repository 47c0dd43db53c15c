/*
 * Runs the dressing-up screen, where the player's character stands in front of an owned background
 * and drag and pinch input is handed to m_Controller. Initialize registers the listener, starts
 * loading the COO2D bundle and two background bundles, and creates the actor. SelfUpdate then
 * polls ResourceLoad every frame in Initalize mode until every asset is ready, hands the actor to
 * the controller and fades in. CallCompleteFadeIn then enables Main mode and touch. A button named
 * after a SceneType opens a confirm dialog, whose Yes saves and fades out. CallCompleteFadeOut
 * frees all resources before changing scene.
 */
using UnityEngine;
using System;
using System.Collections;

public class CoordinateScene : BaseScene
{
	/// <summary>
	/// Each member's name plus the version name is the asset bundle that Initialize loads into the
	/// matching slot of m_ResourceGameObjs.
	/// </summary>
	public enum ResourceType {
		COO2D = 0,
	};

	/// <summary>
	/// m_Mode goes from Initalize to ShiftingMain to Main. It moves to ResLoadWait after
	/// ReLoadActer, to a dialog mode while a dialog is open, and ends in ShiftingNextScene.
	/// </summary>
	public enum SceneMode {
		Initalize = 0,
		ShiftingMain,
		Main,
		ResLoadWait,
		ShiftingNextScene,

		CoordinateExitDialog,
		ApplicationExitDialog,

		Max,
	};

	public SceneMode m_Mode = SceneMode.Initalize;

	protected CoordinateEventListener m_EventListener;
	public CoordinateController m_Controller;

	private GameObject[] m_ResourceGameObjs = new GameObject[Enum.GetValues(typeof(ResourceType)).Length];
	/// <summary>
	/// Holds one slot per owned background, in the order HaveBackground2D returns them. A slot
	/// stays null until its bundle load is started, and m_ResourceBGNum holds the array length.
	/// </summary>
	private GameObject[] m_ResourceGameObjsBG;

	private int m_ResourceBGNum;
	/// <summary>
	/// Holds the scene chosen by the menu button that opened the exit dialog; it is used when the
	/// player confirms.
	/// </summary>
	private SceneType m_BackSceneType;

	protected GameObject m_Actor;
	public GameObject m_MainCamera;
	/// <summary>
	/// Holds the actor height for each character, indexed by the PlayCharacter value.
	/// </summary>
	public float[] m_ActorYofs = new float[2];

	public override void Initialize()
	{
		base.Initialize();

		// Touch stays off until CallCompleteFadeIn reaches Main mode.
		IsActiveTouch = false;

		mGameData = GameData.Instance;

		// シーン専用イベントリスナーの初期化
		m_EventListener = gameObject.AddComponent<CoordinateEventListener>();
		m_EventListener.SetScene(this);

		EventManager _eventManager = EventManager.Instance;
		_eventManager.AddListener(m_EventListener, EventFadeInEnd.eventType);
		_eventManager.AddListener(m_EventListener, EventFadeOutEnd.eventType);
		_eventManager.AddListener(m_EventListener, EventCommonButton.eventType);
		_eventManager.AddListener(m_EventListener, EventMultiTouchCtrl.eventType);

// BGM
		// リソース設定
		SetBGMResource(BGMRes_Type.BGM_Menu);
		// ローカルリソース開始
		int _cnt = 0;
		foreach(string _res in Enum.GetNames(typeof(ResourceType))) {
			string _str = string.Format("{0}{1}", _res, ResourceMan.VersionName());
			m_ResourceGameObjs[_cnt++] = ResourceMan.Instance.ReadAssetBundle(ref _str);
		}

		ArrayList cPrList = HaveBackground2D();
		m_ResourceBGNum = cPrList.Count;
		m_ResourceGameObjsBG = new GameObject[m_ResourceBGNum];

		int listNo = -1;
		// listNo stays -1 when the saved background is not among the owned ones, and then nothing
		// is loaded for it.
		AcPurchaseData.InPurchaseData data = FindPurchaseData(cPrList, CoreData.Instance.GetSaveData.GetPayload.GetPlayData().BGPicture, ref listNo);
		if (listNo >= 0)
		{
			// D2 pads the ID, so ID 3 gives "COMBG03" followed by the build's version name.
			string _str  = string.Format("{0}{1:D2}{2}", "COMBG", data.ID, ResourceMan.VersionName(m_BuildType));
			m_ResourceGameObjsBG[listNo] = ResourceMan.Instance.ReadAssetBundle(ref _str);
		}

		int id = 1;
		// A second background is always requested too: ID 1, or ID 2 when the saved one is already
		// 1, so the two IDs never match. ResourceLoad expects both of them to be loaded.
		if (CoreData.Instance.GetSaveData.GetPayload.GetPlayData().BGPicture == 1)
		{
			id = 2;
		}

		listNo = -1;
		data = FindPurchaseData(cPrList, id, ref listNo);
		if (listNo >= 0)
		{
			string _str  = string.Format("{0}{1:D2}{2}", "COMBG", data.ID, ResourceMan.VersionName(m_BuildType));
			m_ResourceGameObjsBG[listNo] = ResourceMan.Instance.ReadAssetBundle(ref _str);
		}

		// メインBGM開始
		SetBGM(BGM_Type.Menu, false);

		// アクター作成
		PlayData cPd = CoreData.Instance.GetSaveData.GetPayload.GetPlayData();
		int[] accessories = WA2Actress.AccessoriesArray();
		byte[] motion = WA2Actress.MotionLists[(int)GameData.Instance.PlayCharacter][(int)WA2Data.MotionPackType.Communication];
		m_Actor = WA2Actress.Initalize(
										GameData.Instance.PlayCharacter,
										WA2Data.MotionPackType.Communication,
										1,
										WA2Actress.HairNumFromHeadAccessory(cPd.HeadAccessory),
										cPd.Costume,
										ref accessories,
										ref motion,
										null);
		Vector3 pos = m_Actor.transform.position;
		// Only y is replaced, with the per-character offset; x and z keep the position the actor
		// was created at.
		pos.y = m_ActorYofs[(int)GameData.Instance.PlayCharacter];
		m_Actor.transform.position = pos;

		accessories = null;

		Fade.Instance.FadeIn(0.0f);
	}

	protected override void _OnDestroy()
	{
	}

	// ローカルリソース破棄
	private void ResourceFree()
	{
// 3Dオブジェクトの破棄
		// 操作対象オブジェクトの破棄
		m_Controller.DestroyController();
		// メインアクターの破棄
		ResetActor();

		// リソースの解放
		for (int _cnt = 0; _cnt < m_ResourceGameObjs.Length; _cnt++) {
			GameObject _obj = m_ResourceGameObjs[_cnt];
			// Slots whose load was never started are skipped, and each slot is cleared before its
			// bundle is destroyed.
			if (_obj == null)	continue;
			m_ResourceGameObjs[_cnt] = null;	// 参照を切っておく
			ResourceMan.Instance.DestroyAssetBundle(ref _obj);
		}
		// After this the arrays are null, so MenuResource, ResourceLoad and the BG lookups cannot
		// be used again. ResourceFree is called only from CallCompleteFadeOut, on the way out of
		// the scene.
		m_ResourceGameObjs = null;

		for (int _cnt = 0; _cnt < m_ResourceBGNum; _cnt++) {
			GameObject _obj = m_ResourceGameObjsBG[_cnt];
			if (_obj == null)	continue;
			m_ResourceGameObjsBG[_cnt] = null;	// 参照を切っておく
			ResourceMan.Instance.DestroyAssetBundle(ref _obj);
		}
		m_ResourceGameObjsBG = null;
	}

	// アクター破棄
	protected void ResetActor()
	{
		// The controller's target is cleared before the actor is destroyed. m_Actor is then
		// nulled, so MainActor returns null until a new actor exists.
		m_Controller.ClearControllObject();
		Destroy(m_Actor);
		m_Actor = null;
	}

	public ResourceObj MenuResource(ResourceType _type)
	{
		GameObject _obj = m_ResourceGameObjs[(int)_type];
		return ResourceMan.Resource(ref _obj);
	}

	// 背景のリスト番号を取得
	public int GetBGListNo(int _id)
	{
		// Uses the controller's BGArray when it has entries, otherwise rebuilds the owned list.
		// Either way, the index has to line up with m_ResourceGameObjsBG, which was built from
		// HaveBackground2D. An ID that is not owned yields -1.
		ArrayList cPrList = m_Controller.BGArray;
		if (cPrList == null)	cPrList = HaveBackground2D();
		else if (cPrList.Count <= 0)	cPrList = HaveBackground2D();
		int listNo = -1;
		FindPurchaseData(cPrList, _id, ref listNo);
		return listNo;
	}

	// 背景のリソースを取得
	public ResourceObj BGResource(int _id)
	{
		int listNo = GetBGListNo(_id);
		// Precondition: the ID must be owned, because -1 would index outside the array.
		GameObject _obj = m_ResourceGameObjsBG[listNo];
		return ResourceMan.Resource(ref _obj);
	}

	// 背景のリソースがあるかどうか
	public bool IsBGResource(int _id)
	{
		bool result = false;
		int _no = GetBGListNo(_id);
		// True only when the ID is owned, its load has been started and ResourceMan reports OK.
		if (_no != -1 && m_ResourceGameObjsBG[_no] != null) {
			if (ResourceMan.Resource(m_ResourceGameObjsBG[_no]).Result == ResourceObj.ResultType.OK)	result = true;
		}
		return result;
	}

	// 背景リソースのロード
	public void LoadBGResource(int _id)
	{
		int listNo = GetBGListNo(_id);
		// Starts a load only once per owned ID; a repeated call finds the slot filled and does
		// nothing.
		if (listNo != -1 && m_ResourceGameObjsBG[listNo] == null) {
			string _str  = string.Format("{0}{1:D2}{2}", "COMBG", _id, ResourceMan.VersionName(m_BuildType));
			m_ResourceGameObjsBG[listNo] = ResourceMan.Instance.ReadAssetBundle(ref _str);
		}
	}

	// リソースロード
	protected bool ResourceLoad()
	{
		// 読み込むアセット(3Dオブジェクト)の数
		int _num = 1;	// キャラ分
		// With one ResourceType the target is 1 + 1 + 2 = 4: the COO2D bundle, the actor and two
		// backgrounds.
		_num += 2;		// 背景分

		int _ok = 0;
		foreach (GameObject _obj in m_ResourceGameObjs) {
			if (ResourceMan.Resource(_obj).Result == ResourceObj.ResultType.OK)	_ok++;
		}

		// Null slots are backgrounds that were never requested, so they are not counted.
		for (int _cnt = 0; _cnt < m_ResourceGameObjsBG.Length; _cnt++) {
			if (m_ResourceGameObjsBG[_cnt] != null) {
				if (ResourceMan.Resource(m_ResourceGameObjsBG[_cnt]).Result == ResourceObj.ResultType.OK)	_ok++;
			}
		}

// 3Dオブジェクトのチェック
		// メインアクター
		if (m_Actor.GetComponent<WA2Actress>().IsReady)	_ok++;

		// 全てのアセットが読み込めたか
		if (_ok == (Enum.GetNames(typeof(ResourceType)).Length + _num)) {	// リソース全部落とせたか
// 3Dオブジェクトの初期化
			// メインアクター
			m_Actor.transform.parent = m_Controller.m_Carry.transform;

			// Only when everything counts as loaded is the actor parented under m_Carry,
			// registered as the target and the controller initialized. Until then this returns
			// false and SelfUpdate retries on the next frame.
			m_Controller.m_3DObject = m_Actor;	// 操作対象に登録
			m_Controller.Initialize();
			return true;
		} else {
			return false;
		}
	}

	public override void SelfUpdate()
	{
		base.SelfUpdate();

		switch(m_Mode) {
		case SceneMode.Initalize:
			{
				// リソースロード待ち
				if (ResourceLoad()) {
					// Runs once, on the first frame ResourceLoad succeeds, because the mode then
					// leaves Initalize.
					WA2Actress _actor = MainActor();
					_actor.FavorableFacialSet(true);
					_actor.FavorableMotionSet(true);
					_actor.TargetCamera = m_MainCamera;
					PlayBGM ();
					Fade.Instance.FadeIn(Fade.DefaultTime());
					m_Mode = SceneMode.ShiftingMain;
				}
			}
			break;
		case SceneMode.ShiftingMain:
			// ShiftingMain waits here for CallCompleteFadeIn to switch to Main.
			break;
		case SceneMode.Main:
			{
				// The exit check is polled only in Main, so it is ignored while loading, fading or
				// showing a dialog.
				if (IsApplicationExit()) {
					DlgMan.Open(DialogType.YesNo, MSGApplicationExit);
					IsActiveTouch = false;
					m_Mode = SceneMode.ApplicationExitDialog;
				}
			}
			break;
		case SceneMode.ResLoadWait:
			{
				// While the rebuilt actor loads, it is moved to the carry position every frame.
				// Once it is ready, it is attached and registered as in ResourceLoad, but
				// EndLoad3DObject is called instead of Initialize.
				m_Actor.transform.position = m_Controller.m_Carry.transform.position;
				if (m_Actor.GetComponent<WA2Actress>().IsReady) {
					WA2Actress _actor = MainActor();
					_actor.FavorableFacialSet(true);
					_actor.FavorableMotionSet(true);
					// リソースロード待ち
					m_Actor.transform.parent = m_Controller.m_Carry.transform;
					m_Controller.m_3DObject = m_Actor;	// 操作対象に登録
					m_Controller.EndLoad3DObject();
					m_Mode = SceneMode.Main;
				}
			}
			break;
		case SceneMode.ShiftingNextScene:
			break;
		}
	}

	public override void CallCompleteFadeOut()
	{
		// Reacts only to the fade-out started on leaving. BGM is released and resources are freed
		// before SceneChange.
		switch(m_Mode) {
		case SceneMode.ShiftingNextScene:
			{
				// BGMのリリース
				ReleaseBGMResource();

// ローカルリソース破棄
				ResourceFree();

				// シーン遷移
				GameData.SceneChange(NextScene(), this);
			}
			break;
		}
	}

	public override void CallCompleteFadeIn()
	{
		switch(m_Mode) {
		case SceneMode.ShiftingMain:
			m_Mode = SceneMode.Main;
			IsActiveTouch = true;
			break;
		}
	}

	public override void CallDialogDelegate(DialogEndType _type)
	{
		// Dialog replies are routed by the mode that opened the dialog. No returns to Main with
		// touch restored.
		if(m_Mode == SceneMode.CoordinateExitDialog)
		{
			if(_type == DialogEndType.Yes)
			{
				// セーブ
				m_Controller.Save();

				// The controller state is saved first, then the scene fades out toward the scene
				// picked in CallButton, and CallCompleteFadeOut finishes the switch.
				SceneChangePreparation(Fade.DefaultTime(), m_BackSceneType);
				m_Mode = SceneMode.ShiftingNextScene;
			}
			else if(_type == DialogEndType.No)
			{
				m_Mode = SceneMode.Main;
				IsActiveTouch = true;
			}
		}
		else if (m_Mode == SceneMode.ApplicationExitDialog)
		{
			if(_type == DialogEndType.Yes)
			{
				// Leaving the app uses a fade without the logo, then the same fade-out path.
				SceneChangePreparation(SceneType.ExitAndroid);
				Fade.Instance.FadeOutNoLogo(Fade.DefaultTime());
				m_Mode = SceneMode.ShiftingNextScene;
			}
			else if(_type == DialogEndType.No)
			{
				m_Mode = SceneMode.Main;
				IsActiveTouch = true;
			}
		}
	}

	public override bool CallButton(string buttonName) {
		bool ret = false;

		if (m_Mode == SceneMode.Main) {
			// Enum.Parse throws ArgumentException for a name that is not a SceneType member. So
			// only menu buttons named after a scene open the exit dialog, and every other name
			// goes to the controller.
			try {
				// メニューボタンが押された
				SceneType _next = (SceneType)Enum.Parse(Type.GetType("SceneType"), buttonName);
				m_BackSceneType = _next;

				DlgMan.Open(DialogType.YesNo, MSGCoordinateExit);
				IsActiveTouch = false;

				m_Mode = SceneMode.CoordinateExitDialog;
				ret = true;
			}
			catch (ArgumentException){
				// メニューボタン以外かもしれないので他で引っかけられるか調査
				m_Controller.CallButton(buttonName);
			}
		}

		// Controller buttons still return false, since ret is set only for a menu button. Buttons
		// pressed outside Main mode are ignored.
		return ret;
	}

	/// タッチ開始
	override protected void OnTap(Vector3 pos)
	{
	}

	/// フリック
	override protected void OnFlick(bool isLeft, float power, Vector3 pos)
	{
	}

	/// ドラッグ
	override protected void OnDrag(Vector3 now_pos)
	{
		// Drag and pinch gestures are passed straight to m_Controller, while tap and flick do
		// nothing here.
		m_Controller.OnDrag(now_pos);
	}

	/// ドラッグ継続中
	override protected void ContinueDrag(Vector3 now_pos)
	{
		m_Controller.ContinueDrag(now_pos);
	}

	/// ドラッグ終了
	override protected void OffDrag(Vector3 now_pos)
	{
		m_Controller.OffDrag(now_pos);
	}

	/// ピンチ開始
	override protected void OnPinch(Vector3 pos1, Vector3 pos2)
	{
		m_Controller.OnPinch(pos1, pos2);
	}

	/// ピンチ終了
	override protected void OffPinch()
	{
		m_Controller.OffPinch();
	}

	// 各種情報取得

	// メインアクター
	public WA2Actress MainActor()
	{
		if (m_Actor != null)	return m_Actor.GetComponent<WA2Actress>();
		else					return null;
	}

	// アクター再読み込み
	public void ReLoadActer()
	{
		// Any current actor is cleared from the controller and destroyed before a new one is
		// built.
		if (m_Actor != null)	ResetActor();

		// プレイデータにパラメータ保存
		PlayData cPd = CoreData.Instance.GetSaveData.GetPayload.GetPlayData();
		// Only the head and face accessories are written to the play data here. The costume comes
		// from the controller but is not stored.
		cPd.HeadAccessory = m_Controller.HeadAccesory;		// 頭
		cPd.FaceAccessory = m_Controller.FaceAccesory;		// 顔

		// アクター再生成
		int[] accessories = WA2Actress.AccessoriesArray();
		byte[] motion = WA2Actress.MotionLists[(int)GameData.Instance.PlayCharacter][(int)WA2Data.MotionPackType.Communication];
		m_Actor = WA2Actress.Initalize(
										GameData.Instance.PlayCharacter,
										WA2Data.MotionPackType.Communication,
										1,
										WA2Actress.HairNumFromHeadAccessory(m_Controller.HeadAccesory),
										m_Controller.Costume,
										ref accessories,
										ref motion,
										null);
		Vector3 pos = m_Actor.transform.position;
		pos.y = m_ActorYofs[(int)GameData.Instance.PlayCharacter];
		m_Actor.transform.position = pos;

		accessories = null;

		// SelfUpdate waits in ResLoadWait until the new actor is ready, then returns to Main.
		m_Mode = SceneMode.ResLoadWait;
	}

	public AcPurchaseData.InPurchaseData FindPurchaseData(ArrayList arr, int _id, ref int no)
	{
		// When no ID matches, a new default entry is returned and no keeps the caller's value,
		// which is why callers preset -1. The first match wins.
		AcPurchaseData.InPurchaseData _data = new AcPurchaseData.InPurchaseData();
		for (int cnt = 0; cnt < arr.Count; cnt++) {
			if (((AcPurchaseData.InPurchaseData)arr[cnt]).ID == _id)	{
				_data = (AcPurchaseData.InPurchaseData)arr[cnt];
				no = cnt;
				break;
			}
		}
		return _data;
	}

	// 購入してる衣装取得
	public ArrayList HaveClothes(WA2Data.CharacterType chara_type)
	{
		StoreManager.ProductType _type = StoreManager.ProductType.ClothesKazusa;
		// Any character other than Setuna uses the Kazusa product type; the head and face lookups
		// below follow the same rule.
		if (chara_type == WA2Data.CharacterType.Setuna)	_type = StoreManager.ProductType.ClothesSetuna;

		AcClothes cBase = (AcClothes)GetComponent<AcClothes>();
		return GameData.GetHaveItems(_type, chara_type, cBase);
	}

	// 購入してる頭のアクセ取得
	public ArrayList HaveHeadAccessories(WA2Data.CharacterType chara_type)
	{
		StoreManager.ProductType _type = StoreManager.ProductType.HeadAccessoryKazusa;
		if (chara_type == WA2Data.CharacterType.Setuna)	_type = StoreManager.ProductType.HeadAccessorySetuna;

		AcHeadAccessory cBase = (AcHeadAccessory)GetComponent<AcHeadAccessory>();
		return GameData.GetHaveItems(_type, chara_type, cBase);
	}

	// 購入してる顔のアクセ取得
	public ArrayList HaveFaceAccessories(WA2Data.CharacterType chara_type)
	{
		StoreManager.ProductType _type = StoreManager.ProductType.FaceAccessoryKazusa;
		if (chara_type == WA2Data.CharacterType.Setuna)	_type = StoreManager.ProductType.FaceAccessorySetuna;

		AcFaceAccessory cBase = (AcFaceAccessory)GetComponent<AcFaceAccessory>();
		return GameData.GetHaveItems(_type, chara_type, cBase);
	}

	// 購入してる背景取得
	public ArrayList HaveBackground2D()
	{
		ArrayList cPrList = new ArrayList();
		StoreManager.ProductType _type = StoreManager.ProductType.BG2D;
		// Owned entries keep the catalogue's order, which fixes the index used for
		// m_ResourceGameObjsBG.
		AcBG2D cBase = (AcBG2D)GetComponent<AcBG2D>();

		ArrayList cList = cBase.ProductList();
		for (int i = 0; i < cList.Count; i++)
		{
			AcPurchaseData.InPurchaseData data = (AcPurchaseData.InPurchaseData)cList[i];

			if (GameData.IsHaveItem(_type, data.ID, ref data))	{
				cPrList.Add(data);
			}
		}

		return cPrList;
	}

	// 指定の頭のアクセ取得
	public ArrayList GetHeadAccessoriesTarget(WA2Data.CharacterType chara_type, ArrayList id_list)
	{
		ArrayList data_list = new ArrayList();

		AcHeadAccessory base_ac = (AcHeadAccessory)GetComponent<AcHeadAccessory>();
		ArrayList num_list = base_ac.ProductList(chara_type);

		// The result follows id_list order. IDs missing from this character's product list are
		// skipped, and a repeated ID is added twice.
		foreach(int _id in id_list ) {
			int _chk = AcPurchaseData.FindItem(_id, ref num_list);

			if (_chk != -1 ) {
				data_list.Add(num_list[_chk]);
			}
		}
		
		return data_list;
	}
}

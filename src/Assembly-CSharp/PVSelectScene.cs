/*
 * Runs a selection screen as a per-frame state machine on m_Mode. Initialize registers the event
 * listener, and the first ResourceLoad pass in SelfUpdate starts loading two menu bundles, up to
 * two owned 3D backgrounds and the actor. Later passes poll until every load is ready, then hand
 * the actor to m_Controller. In Main mode, buttons prepare a scene change and enter
 * ShiftingNextScene. The fade-out callback then frees every bundle and switches scenes, so
 * CallCompleteFadeOut and ResourceFree come last in the lifecycle.
 */
using System;
using System.Collections;
using UnityEngine;

public class PVSelectScene : BaseScene
{
	public enum ResourceType
	{
		COO2D,
		PVSTT
	}

	public enum SceneMode
	{
		Initalize,
		ShiftingMain,
		Main,
		ResLoadWait,
		ShiftingNextScene,
		ApplicationExitDialog,
		ShiftingTutorial,
		Tutorial,
		CloseTutorial,
		Max
	}

	/// <summary>
	/// CallButton, the fade callbacks and CallDialogDelegate all check this value, so input and
	/// callbacks act only in their matching states.
	/// </summary>
	public PVSelectScene.SceneMode m_Mode;

	protected PVSelectEventListener m_EventListener;

	public PVSelectController m_Controller;

	/// <summary>
	/// Indexed by (int)GameData.Instance.PlayCharacter, so only character values 0 and 1 fit.
	/// </summary>
	public float[] m_ActorYofs = new float[2];

	/// <summary>
	/// Mode restored when the exit dialog is answered No, which is either Main or Tutorial.
	/// </summary>
	private PVSelectScene.SceneMode m_PreMode;

	/// <summary>
	/// One slot per owned 3D background, in the order of HaveBackground3D; a null slot has not been
	/// loaded.
	/// </summary>
	private GameObject[] m_ResourceGameObjsBG;

	private int m_ResourceBGNum;

	private SceneType m_BackSceneType;

	protected GameObject m_Actor;

	public GameObject m_MainCamera;

	public TouchSprite m_BackBtn;

	public TouchSprite m_StartBtn;

	public TouchSprite m_CamManualBtn;

	public TouchSprite m_CamAutoBtn;

	public TouchSprite m_TutorialBtn;

	public SpriteManager01 m_TutorialMan;

	public GameObject m_TutorialImgObj;

	/// <summary>
	/// False until the first ResourceLoad pass has started the loads; after that, each call only
	/// polls readiness.
	/// </summary>
	private bool m_ResourceLoad;

	/// <summary>
	/// Indexed by (int)ResourceType: COO2D at 0 and PVSTT at 1, the same order ResourceLoad fills
	/// them.
	/// </summary>
	private GameObject[] m_ResourceGameObjs = new GameObject[Enum.GetValues(typeof(PVSelectScene.ResourceType)).Length];

	public override void Initialize()
	{
		base.Initialize();
		// Touch stays off until CallCompleteFadeIn sees ShiftingMain after loading finishes.
		this.IsActiveTouch = false;
		this.mGameData = GameData.Instance;
		this.m_EventListener = base.gameObject.AddComponent<PVSelectEventListener>();
		// The scene is set before the listener is registered, because HandleEvent dereferences it
		// on every event.
		this.m_EventListener.SetScene(this);
		EventManager eventManager = EventManager.Instance;
		eventManager.AddListener(this.m_EventListener, EventFadeInEnd.eventType);
		eventManager.AddListener(this.m_EventListener, EventFadeOutEnd.eventType);
		eventManager.AddListener(this.m_EventListener, EventCommonButton.eventType);
		eventManager.AddListener(this.m_EventListener, EventMultiTouchCtrl.eventType);
		Fade.Instance.FadeIn(0f);
	}

	protected override void _OnDestroy()
	{
	}

	/// <summary>
	/// Must run once, just before the scene change, because both arrays are nulled at the end. The
	/// tutorial texture, controller and actor are released before the asset bundles that supply
	/// them.
	/// </summary>
	private void ResourceFree()
	{
		this.m_TutorialMan.material.mainTexture = null;
		this.m_Controller.DestroyController();
		this.ResetActor();
		for (int i = 0; i < this.m_ResourceGameObjs.Length; i++)
		{
			GameObject resGameObj = this.m_ResourceGameObjs[i];
			if (!(resGameObj == null))
			{
				// The slot is cleared first, and a local copy is passed by ref to
				// DestroyAssetBundle.
				this.m_ResourceGameObjs[i] = null;
				ResourceMan.Instance.DestroyAssetBundle(ref resGameObj);
			}
		}
		this.m_ResourceGameObjs = null;
		int j = 0;
		while (j < this.m_ResourceBGNum)
		{
			GameObject bgGameObj = this.m_ResourceGameObjsBG[j];
			if (!(bgGameObj == null))
			{
				this.m_ResourceGameObjsBG[j] = null;
				ResourceMan.Instance.DestroyAssetBundle(ref bgGameObj);
			}
			j++;
		}
		this.m_ResourceGameObjsBG = null;
	}

	protected void ResetActor()
	{
		this.m_Controller.ClearControllObject();
		UnityEngine.Object.Destroy(this.m_Actor);
		this.m_Actor = null;
	}

	public ResourceObj MenuResource(PVSelectScene.ResourceType _type)
	{
		// Copied to a local because ResourceMan.Resource takes its argument by ref.
		GameObject resObjGameObj = this.m_ResourceGameObjs[(int)_type];
		return ResourceMan.Resource(ref resObjGameObj);
	}

	/// <summary>
	/// Uses the controller's BGArray when it has entries and otherwise rebuilds the owned 3D list;
	/// it returns the position of _id or -1. Example: with IDs [1,3,5], an _id of 3 gives 1 and an
	/// _id of 4 gives -1.
	/// </summary>
	public int GetBGListNo(int _id)
	{
		ArrayList bgList = this.m_Controller.BGArray;
		if (bgList == null)
		{
			bgList = this.HaveBackground3D();
		}
		else if (bgList.Count <= 0)
		{
			bgList = this.HaveBackground3D();
		}
		int result = -1;
		this.FindPurchaseData(bgList, _id, ref result);
		return result;
	}

	/// <summary>
	/// _id must be in the background list, since the index is used without a -1 check.
	/// </summary>
	public ResourceObj BGResource(int _id)
	{
		int bgListNo = this.GetBGListNo(_id);
		GameObject resObjGameObj = this.m_ResourceGameObjsBG[bgListNo];
		return ResourceMan.Resource(ref resObjGameObj);
	}

	public bool IsBGResource(int _id)
	{
		bool result = false;
		int bgListNo = this.GetBGListNo(_id);
		// True only when _id is owned, its slot has a load started, and that load reports OK.
		if (bgListNo != -1 && this.m_ResourceGameObjsBG[bgListNo] != null && ResourceMan.Resource(this.m_ResourceGameObjsBG[bgListNo]).Result == ResourceObj.ResultType.OK)
		{
			result = true;
		}
		return result;
	}

	public void LoadBGResource(int _id)
	{
		int bgListNo = this.GetBGListNo(_id);
		// Starts a load only for an owned background that has no load yet, so repeated calls do
		// not reload it.
		if (bgListNo != -1 && this.m_ResourceGameObjsBG[bgListNo] == null)
		{
			// D2 pads the ID to two digits, so an _id of 3 gives "PVSBG03" followed by the version
			// name.
			string name = string.Format("{0}{1:D2}{2}", "PVSBG", _id, ResourceMan.VersionName(this.m_BuildType));
			this.m_ResourceGameObjsBG[bgListNo] = ResourceMan.Instance.ReadAssetBundle(ref name);
		}
	}

	/// <summary>
	/// Two-phase loader called every frame while in Initialize. It returns false until all expected
	/// resources are ready, and true once the actor and tutorial are set up.
	/// </summary>
	protected bool ResourceLoad()
	{
		int extraCount = 1;
		// extraCount covers the actor plus the first background; a second background adds one
		// more. Example: with 3 owned backgrounds, the target is 2 + 3 = 5 (two menu bundles, two
		// backgrounds and the actor).
		extraCount++;
		if (this.HaveBackground3D().Count >= 2)
		{
			extraCount++;
		}
		int readyCount = 0;
		if (!this.m_ResourceLoad)
		{
			this.SetBGMResource(BGMRes_Type.BGM_Menu);
			int resIndex = 0;
			string name = string.Format("{0}{1}", PVSelectScene.ResourceType.COO2D.ToString(), ResourceMan.VersionName());
			this.m_ResourceGameObjs[resIndex++] = ResourceMan.Instance.ReadAssetBundle(ref name);
			name = string.Format("{0}{1}", PVSelectScene.ResourceType.PVSTT.ToString(), ResourceMan.VersionName(this.m_BuildType));
			this.m_ResourceGameObjs[resIndex++] = ResourceMan.Instance.ReadAssetBundle(ref name);
			ArrayList bgList = this.HaveBackground3D();
			this.m_ResourceBGNum = bgList.Count;
			this.m_ResourceGameObjsBG = new GameObject[this.m_ResourceBGNum];
			// Saved stage choice for the current character; it falls back to the first owned
			// background when it is 0 or less or not owned.
			int selectPVStg = CoreData.Instance.GetSelectPVStg(GameData.Instance.PlayCharacter);
			int bgListNo = -1;
			this.FindPurchaseData(bgList, selectPVStg, ref bgListNo);
			if (selectPVStg <= 0 || bgListNo < 0)
			{
				if (bgList.Count >= 1)
				{
					AcPurchaseData.InPurchaseData firstBG = (AcPurchaseData.InPurchaseData)bgList[0];
					selectPVStg = firstBG.ID;
				}
			}
			// FindPurchaseData leaves the index unchanged when nothing matches, so it is reset to
			// -1 before each search.
			bgListNo = -1;
			AcPurchaseData.InPurchaseData selectBG = this.FindPurchaseData(bgList, selectPVStg, ref bgListNo);
			if (bgListNo >= 0)
			{
				string bgName = string.Format("{0}{1:D2}{2}", "PVSBG", selectBG.ID, ResourceMan.VersionName(this.m_BuildType));
				this.m_ResourceGameObjsBG[bgListNo] = ResourceMan.Instance.ReadAssetBundle(ref bgName);
			}
			if (bgList.Count >= 2)
			{
				// Picks the first owned background whose ID differs from the selected one, and
				// loads it as well.
				foreach (AcPurchaseData.InPurchaseData bg in bgList)
				{
					if (selectPVStg != bg.ID)
					{
						selectPVStg = bg.ID;
						break;
					}
				}
				bgListNo = -1;
				AcPurchaseData.InPurchaseData nextBG = this.FindPurchaseData(bgList, selectPVStg, ref bgListNo);
				if (bgListNo >= 0)
				{
					string bgName = string.Format("{0}{1:D2}{2}", "PVSBG", nextBG.ID, ResourceMan.VersionName(this.m_BuildType));
					this.m_ResourceGameObjsBG[bgListNo] = ResourceMan.Instance.ReadAssetBundle(ref bgName);
				}
			}
			this.SetBGM(BGM_Type.Menu, false);
			PlayData playData = CoreData.Instance.GetSaveData.GetPayload.GetPlayData();
			int[] accessory = WA2Actress.AccessoriesArray();
			byte[] communication = WA2Actress.MotionLists[(int)GameData.Instance.PlayCharacter][0];
			this.m_Actor = WA2Actress.Initalize(GameData.Instance.PlayCharacter, WA2Data.MotionPackType.Communication, 1, WA2Actress.HairNumFromHeadAccessory(playData.HeadAccessory), playData.Costume, ref accessory, ref communication, null);
			Vector3 position = this.m_Actor.transform.position;
			// Only the height comes from m_ActorYofs; x and z keep the values the actor was
			// created with.
			position.y = this.m_ActorYofs[(int)GameData.Instance.PlayCharacter];
			this.m_Actor.transform.position = position;
			accessory = null;
			this.m_ResourceLoad = true;
			// False sends SelfUpdate back here next frame, now in the polling phase.
			return false;
		}
		foreach (GameObject resObjGameObj in this.m_ResourceGameObjs)
		{
			if (ResourceMan.Resource(resObjGameObj).Result == ResourceObj.ResultType.OK)
			{
				readyCount++;
			}
		}
		for (int i = 0; i < this.m_ResourceGameObjsBG.Length; i++)
		{
			if (this.m_ResourceGameObjsBG[i] != null && ResourceMan.Resource(this.m_ResourceGameObjsBG[i]).Result == ResourceObj.ResultType.OK)
			{
				readyCount++;
			}
		}
		if (this.m_Actor.GetComponent<WA2Actress>().IsReady)
		{
			readyCount++;
		}
		// Loads that report anything other than OK are not counted, so this phase repeats until
		// all are ready.
		if (readyCount != Enum.GetNames(typeof(PVSelectScene.ResourceType)).Length + extraCount)
		{
			return false;
		}
		// The actor is parented under the controller's carry object before the controller is
		// initialized with it.
		this.m_Actor.transform.parent = this.m_Controller.m_Carry.transform;
		this.m_Controller.m_3DObject = this.m_Actor;
		this.m_Controller.Initialize();
		this.m_Controller.SetActorScale(this.m_Controller.m_PinchMinSize);
		this.m_Controller.AdjustActorPos();
		ResourceObj resourceObj = this.MenuResource(PVSelectScene.ResourceType.PVSTT);
		string path = "2D_01A_pv_tutorial";
		Texture texture = resourceObj.GetTexture(ref path);
		this.m_TutorialMan.material.SetTexture("_MainTex", texture);
		this.m_TutorialImgObj.GetComponent<TouchSprite>().SetStart();
		this.m_CamManualBtn.DrawCtrl(true);
		this.m_CamAutoBtn.DrawCtrl(true);
		this.m_TutorialBtn.DrawCtrl(true);
		return true;
	}

	/// <summary>
	/// ShiftingMain waits for CallCompleteFadeIn and ShiftingNextScene waits for
	/// CallCompleteFadeOut; ShiftingTutorial and CloseTutorial each last a single frame.
	/// </summary>
	public override void SelfUpdate()
	{
		base.SelfUpdate();
		switch (this.m_Mode)
		{
		case PVSelectScene.SceneMode.Initalize:
			if (this.ResourceLoad())
			{
				WA2Actress wa2Actress = this.MainActor();
				wa2Actress.FavorableFacialSet(true);
				wa2Actress.FavorableMotionSet(true);
				wa2Actress.TargetCamera = this.m_MainCamera;
				this.PlayBGM();
				Fade.Instance.FadeIn(Fade.DefaultTime());
				this.m_Mode = PVSelectScene.SceneMode.ShiftingMain;
			}
			break;
		case PVSelectScene.SceneMode.ShiftingMain:
			break;
		case PVSelectScene.SceneMode.Main:
			if (BaseScene.IsApplicationExit())
			{
				// The exit request remembers the current mode and turns touch off; the return
				// skips the rest of this frame.
				this.m_PreMode = this.m_Mode;
				DlgMan.Open(DialogType.YesNo, BaseScene.MSGApplicationExit);
				this.IsActiveTouch = false;
				this.m_Mode = PVSelectScene.SceneMode.ApplicationExitDialog;
				return;
			}
			break;
		case PVSelectScene.SceneMode.ResLoadWait:
			// Entered from ReLoadActer; the actor follows the carry position until it is ready. It
			// is then attached as in ResourceLoad, except EndLoad3DObject is called instead of
			// Initialize.
			this.m_Actor.transform.position = this.m_Controller.m_Carry.transform.position;
			if (this.m_Actor.GetComponent<WA2Actress>().IsReady)
			{
				WA2Actress wa2Actress2 = this.MainActor();
				wa2Actress2.FavorableFacialSet(true);
				wa2Actress2.FavorableMotionSet(true);
				this.m_Actor.transform.parent = this.m_Controller.m_Carry.transform;
				this.m_Controller.m_3DObject = this.m_Actor;
				this.m_Controller.SetActorScale(this.m_Controller.m_PinchMinSize);
				this.m_Controller.AdjustActorPos();
				this.m_Controller.EndLoad3DObject();
				this.m_Mode = PVSelectScene.SceneMode.Main;
			}
			break;
		case PVSelectScene.SceneMode.ShiftingNextScene:
			break;
		case PVSelectScene.SceneMode.ShiftingTutorial:
			this.SetTouchCtrl(false);
			this.m_Controller.SetTouchCtrl(false);
			this.ShowTutorialImg(true);
			this.m_Mode = PVSelectScene.SceneMode.Tutorial;
			break;
		case PVSelectScene.SceneMode.Tutorial:
			if (BaseScene.IsApplicationExit())
			{
				this.m_PreMode = this.m_Mode;
				DlgMan.Open(DialogType.YesNo, BaseScene.MSGApplicationExit);
				this.IsActiveTouch = false;
				this.m_Mode = PVSelectScene.SceneMode.ApplicationExitDialog;
				return;
			}
			break;
		case PVSelectScene.SceneMode.CloseTutorial:
			this.ShowTutorialImg(false);
			this.SetTouchCtrl(true);
			this.m_Controller.SetTouchCtrl(true);
			this.m_Mode = PVSelectScene.SceneMode.Main;
			break;
		}
	}

	private void ShowTutorialImg(bool _show)
	{
		TouchSprite tutorialImg = this.m_TutorialImgObj.GetComponent<TouchSprite>();
		tutorialImg.DrawCtrl(_show);
		tutorialImg.IsTouch = _show;
	}

	/// <summary>
	/// The back button is optional, and back or auto buttons in the Disable state keep their touch
	/// setting. The manual and tutorial buttons are always set.
	/// </summary>
	private void SetTouchCtrl(bool _enable)
	{
		if (this.m_BackBtn != null)
		{
			ButtonSprite backButton = this.m_BackBtn.GetComponent<ButtonSprite>();
			if (backButton.m_btnState != ButtonSprite.ButtonState.Disable)
			{
				backButton.IsTouch = _enable;
			}
		}
		this.m_CamManualBtn.IsTouch = _enable;
		ButtonSprite autoButton = this.m_CamAutoBtn.GetComponent<ButtonSprite>();
		if (autoButton.m_btnState != ButtonSprite.ButtonState.Disable)
		{
			this.m_CamAutoBtn.IsTouch = _enable;
		}
		this.m_TutorialBtn.IsTouch = _enable;
	}

	public override void CallCompleteFadeOut()
	{
		// Fade-outs not started by a scene change are ignored.
		if (this.m_Mode != PVSelectScene.SceneMode.ShiftingNextScene)
		{
			return;
		}
		this.ReleaseBGMResource();
		this.ResourceFree();
		// NextScene is the target set earlier by SceneChangePreparation.
		GameData.SceneChange(this.NextScene(), this);
	}

	public override void CallCompleteFadeIn()
	{
		// Only the fade-in that ends loading enables touch; the one started in Initialize arrives
		// while still in Initialize and is ignored.
		if (this.m_Mode == PVSelectScene.SceneMode.ShiftingMain)
		{
			this.m_Mode = PVSelectScene.SceneMode.Main;
			this.IsActiveTouch = true;
		}
	}

	public override void CallDialogDelegate(DialogEndType _type)
	{
		if (this.m_Mode == PVSelectScene.SceneMode.ApplicationExitDialog)
		{
			// Yes fades out toward the exit scene, and No returns to the saved mode with touch on.
			// Any other end type leaves the scene in ApplicationExitDialog.
			if (_type == DialogEndType.Yes)
			{
				this.SceneChangePreparation(SceneType.ExitAndroid);
				Fade.Instance.FadeOutNoLogo(Fade.DefaultTime());
				this.m_Mode = PVSelectScene.SceneMode.ShiftingNextScene;
			}
			else if (_type == DialogEndType.No)
			{
				this.m_Mode = this.m_PreMode;
				this.IsActiveTouch = true;
			}
		}
	}

	/// <summary>
	/// Acts only in Main, or in Tutorial for the close button. Returns true only when a scene
	/// change was started, so the tutorial button and controller-forwarded names return false.
	/// </summary>
	public override bool CallButton(string buttonName)
	{
		bool result = false;
		if (this.m_Mode == PVSelectScene.SceneMode.Main)
		{
			try
			{
				// A name matching a SceneType value goes straight to that scene; any other name
				// makes Enum.Parse throw ArgumentException and is handled below.
				SceneType type = (SceneType)Enum.Parse(Type.GetType("SceneType"), buttonName);
				this.SceneChangePreparation(Fade.DefaultTime(), type);
				this.IsActiveTouch = false;
				this.m_Mode = PVSelectScene.SceneMode.ShiftingNextScene;
				this.m_Controller.Save();
				result = true;
			}
			catch (ArgumentException)
			{
				if (buttonName == "CamManual")
				{
					// CamManual and CamAuto differ only in the UserMode flag set before going to
					// the PV scene.
					PVBaseScene.UserMode = true;
					this.SceneChangePreparation(Fade.DefaultTime(), SceneType.PV);
					this.IsActiveTouch = false;
					this.m_Mode = PVSelectScene.SceneMode.ShiftingNextScene;
					this.m_Controller.Save();
					result = true;
				}
				else if (buttonName == "CamAuto")
				{
					PVBaseScene.UserMode = false;
					this.SceneChangePreparation(Fade.DefaultTime(), SceneType.PV);
					this.IsActiveTouch = false;
					this.m_Mode = PVSelectScene.SceneMode.ShiftingNextScene;
					this.m_Controller.Save();
					result = true;
				}
				else if (buttonName == "Tutorial")
				{
					this.m_Mode = PVSelectScene.SceneMode.ShiftingTutorial;
				}
				else
				{
					// Names not recognized here are forwarded to the controller.
					this.m_Controller.CallButton(buttonName);
				}
			}
		}
		else if (this.m_Mode == PVSelectScene.SceneMode.Tutorial && buttonName == "btn_close_tutorial")
		{
			this.m_Mode = PVSelectScene.SceneMode.CloseTutorial;
		}
		return result;
	}

	protected override void OnTap(Vector3 pos)
	{
	}

	protected override void OnFlick(bool isLeft, float power, Vector3 pos)
	{
	}

	protected override void OnDrag(Vector3 now_pos)
	{
	}

	protected override void ContinueDrag(Vector3 now_pos)
	{
	}

	protected override void OffDrag(Vector3 now_pos)
	{
	}

	protected override void OnPinch(Vector3 pos1, Vector3 pos2)
	{
	}

	/// <summary>
	/// Pinch release is the only gesture forwarded; the other gesture overrides do nothing.
	/// </summary>
	protected override void OffPinch()
	{
		this.m_Controller.OffPinch();
	}

	public WA2Actress MainActor()
	{
		// Returns null when no actor exists, for example after ResetActor.
		if (this.m_Actor != null)
		{
			return this.m_Actor.GetComponent<WA2Actress>();
		}
		return null;
	}

	/// <summary>
	/// Saves the controller's accessory choices into the play data and rebuilds the actor with its
	/// costume. It then enters ResLoadWait, where SelfUpdate attaches the actor once it is ready.
	/// </summary>
	public void ReLoadActer()
	{
		if (this.m_Actor != null)
		{
			this.ResetActor();
		}
		CoreData.Instance.GetSaveData.GetPayload.GetPlayData().HeadAccessory = this.m_Controller.HeadAccesory;
		CoreData.Instance.GetSaveData.GetPayload.GetPlayData().FaceAccessory = this.m_Controller.FaceAccesory;
		int[] accessory = WA2Actress.AccessoriesArray();
		byte[] communication = WA2Actress.MotionLists[(int)GameData.Instance.PlayCharacter][0];
		this.m_Actor = WA2Actress.Initalize(GameData.Instance.PlayCharacter, WA2Data.MotionPackType.Communication, 1, WA2Actress.HairNumFromHeadAccessory(this.m_Controller.HeadAccesory), this.m_Controller.Costume, ref accessory, ref communication, null);
		Vector3 position = this.m_Actor.transform.position;
		position.y = this.m_ActorYofs[(int)GameData.Instance.PlayCharacter];
		this.m_Actor.transform.position = position;
		accessory = null;
		this.m_Mode = PVSelectScene.SceneMode.ResLoadWait;
	}

	/// <summary>
	/// Linear search returning the first entry whose ID matches, with its index in no. When nothing
	/// matches, no is left unchanged and a new default entry is returned.
	/// </summary>
	public AcPurchaseData.InPurchaseData FindPurchaseData(ArrayList arr, int _id, ref int no)
	{
		AcPurchaseData.InPurchaseData result = new AcPurchaseData.InPurchaseData();
		for (int i = 0; i < arr.Count; i++)
		{
			if (((AcPurchaseData.InPurchaseData)arr[i]).ID == _id)
			{
				result = (AcPurchaseData.InPurchaseData)arr[i];
				no = i;
				break;
			}
		}
		return result;
	}

	public ArrayList HaveClothes(WA2Data.CharacterType chara_type)
	{
		StoreManager.ProductType product_t = StoreManager.ProductType.ClothesKazusa;
		// Setuna gets her own product type; every other character uses the Kazusa type.
		if (chara_type == WA2Data.CharacterType.Setuna)
		{
			product_t = StoreManager.ProductType.ClothesSetuna;
		}
		AcClothes comp = base.GetComponent<AcClothes>();
		return GameData.GetHaveItems(product_t, chara_type, comp);
	}

	public ArrayList HaveHeadAccessories(WA2Data.CharacterType chara_type)
	{
		StoreManager.ProductType product_t = StoreManager.ProductType.HeadAccessoryKazusa;
		if (chara_type == WA2Data.CharacterType.Setuna)
		{
			product_t = StoreManager.ProductType.HeadAccessorySetuna;
		}
		AcHeadAccessory comp = base.GetComponent<AcHeadAccessory>();
		return GameData.GetHaveItems(product_t, chara_type, comp);
	}

	public ArrayList HaveFaceAccessories(WA2Data.CharacterType chara_type)
	{
		StoreManager.ProductType product_t = StoreManager.ProductType.FaceAccessoryKazusa;
		if (chara_type == WA2Data.CharacterType.Setuna)
		{
			product_t = StoreManager.ProductType.FaceAccessorySetuna;
		}
		AcFaceAccessory comp = base.GetComponent<AcFaceAccessory>();
		return GameData.GetHaveItems(product_t, chara_type, comp);
	}

	public ArrayList HaveBackground2D()
	{
		ArrayList arrayList = new ArrayList();
		StoreManager.ProductType product_t = StoreManager.ProductType.BG2D;
		AcBG2D component = base.GetComponent<AcBG2D>();
		ArrayList arrayList2 = component.ProductList();
		for (int i = 0; i < arrayList2.Count; i++)
		{
			AcPurchaseData.InPurchaseData inPurchaseData = (AcPurchaseData.InPurchaseData)arrayList2[i];
			// IsHaveItem receives the entry by ref, and the entry as it leaves that call is what
			// gets added.
			if (GameData.IsHaveItem(product_t, inPurchaseData.ID, ref inPurchaseData))
			{
				arrayList.Add(inPurchaseData);
			}
		}
		return arrayList;
	}

	public ArrayList HaveBackground3D()
	{
		ArrayList arrayList = new ArrayList();
		StoreManager.ProductType product_t = StoreManager.ProductType.BG3D;
		AcBG3D component = base.GetComponent<AcBG3D>();
		ArrayList arrayList2 = component.ProductList();
		for (int i = 0; i < arrayList2.Count; i++)
		{
			AcPurchaseData.InPurchaseData inPurchaseData = (AcPurchaseData.InPurchaseData)arrayList2[i];
			if (GameData.IsHaveItem(product_t, inPurchaseData.ID, ref inPurchaseData))
			{
				arrayList.Add(inPurchaseData);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// The owned PVs are filtered from the catalog for that character, using the Setuna or Kazusa
	/// product type.
	/// </summary>
	public ArrayList HavePV(WA2Data.CharacterType chara_type)
	{
		ArrayList arrayList = new ArrayList();
		StoreManager.ProductType product_t = StoreManager.ProductType.PVKazusa;
		if (chara_type == WA2Data.CharacterType.Setuna)
		{
			product_t = StoreManager.ProductType.PVSetuna;
		}
		AcPVData component = base.GetComponent<AcPVData>();
		ArrayList arrayList2 = component.ProductList(chara_type);
		for (int i = 0; i < arrayList2.Count; i++)
		{
			AcPurchaseData.InPurchaseData inPurchaseData = (AcPurchaseData.InPurchaseData)arrayList2[i];
			if (GameData.IsHaveItem(product_t, inPurchaseData.ID, ref inPurchaseData))
			{
				arrayList.Add(inPurchaseData);
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Maps each ID in id_list, which must hold ints, to its product entry in id_list order; IDs
	/// that are not found are skipped.
	/// </summary>
	public ArrayList GetHeadAccessoriesTarget(WA2Data.CharacterType chara_type, ArrayList id_list)
	{
		ArrayList targetList = new ArrayList();
		AcHeadAccessory component = base.GetComponent<AcHeadAccessory>();
		ArrayList productList = component.ProductList(chara_type);
		foreach (int _id in id_list)
		{
			int index = AcPurchaseData.FindItem(_id, ref productList);
			if (index != -1)
			{
				targetList.Add(productList[index]);
			}
		}
		return targetList;
	}
}

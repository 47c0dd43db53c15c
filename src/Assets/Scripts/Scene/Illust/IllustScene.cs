/*
 * Runs the illustration gallery scene. It loads a menu asset bundle and builds a paged thumbnail
 * grid of m_PictureMax illustrations at m_ListViewNum per page. It then loads one illustration
 * bundle per page of viewable entries and lets the player open a full-screen view that swipes
 * between illustrations. SelfUpdate drives a mode state machine (m_Mode) from Initalize through
 * ShiftingIllustList and LoadingIllustResource to IllustList and IllustView, while fade, dialog,
 * button and thumbnail callbacks arriving through IllustEventListener change the mode between
 * frames. View page flips pass through a second small state machine (m_IllustMoveMsg).
 * Illustration textures rotate through three sprite managers picked by page index modulo 3, and
 * everything loaded is released in _OnDestroy.
 */
using System;
using UnityEngine;

public class IllustScene : BaseScene
{
	public IllustScene()
	{
	}

	public override void Initialize()
	{
		base.Initialize();
		// Touch stays off until the first fade-in after loading completes; CallCompleteFadeIn
		// turns it back on.
		this.IsActiveTouch = false;
		this.mGameData = GameData.Instance;
		// The listener forwards fade, button, multi-touch and thumbnail events back to this scene,
		// which is why it needs SetScene before the event types are registered.
		this.m_EventListener = base.gameObject.AddComponent<IllustEventListener>();
		this.m_EventListener.SetScene(this);
		EventManager eventManager = EventManager.Instance;
		eventManager.AddListener(this.m_EventListener, EventFadeInEnd.eventType);
		eventManager.AddListener(this.m_EventListener, EventFadeOutEnd.eventType);
		eventManager.AddListener(this.m_EventListener, EventCommonButton.eventType);
		eventManager.AddListener(this.m_EventListener, EventMultiTouchCtrl.eventType);
		eventManager.AddListener(this.m_EventListener, EventThumbnailButton.eventType);
		this.m_BGMNo = BGM_Type.Menu;
		this.SetBGMResource(BGMRes_Type.BGM_Menu);
		this.SetBGM(this.m_BGMNo, true);
		// Each ResourceType name plus the build's version suffix forms a bundle name, and the
		// returned object lands at the slot equal to the enum's index, which MenuResource relies
		// on. ResourceLoad later polls each slot's Result until it is OK.
		int count = 0;
		foreach (string name in Enum.GetNames(typeof(IllustScene.ResourceType)))
		{
			string resourceName = string.Format("{0}{1}", name, ResourceMan.VersionName(this.m_BuildType));
			this.m_ResourceGameObjs[count++] = ResourceMan.Instance.ReadAssetBundle(ref resourceName);
		}
		// Resets the per-bundle loaded flags, which IllustResourceLoad, TouchThumbnailButton and
		// StartLoadIllustResource(int) all read.
		for (int i = 0; i < this.m_IsLoadIllustResources.Length; i++)
		{
			this.m_IsLoadIllustResources[i] = false;
		}
		Fade.Instance.FadeIn(0f);
	}

	protected override void _OnDestroy()
	{
		// Material textures are cleared before the bundles are destroyed so no sprite manager
		// still points at a texture owned by a destroyed bundle.
		this.m_MsgText = null;
		this.m_SpriteManMenu.material.mainTexture = null;
		this.m_SpriteManFrame.material.mainTexture = null;
		this.m_SpriteManThumb.material.mainTexture = null;
		this.m_SpriteManWindow.material.mainTexture = null;
		this.m_SpriteManBG.material.mainTexture = null;
		this.m_SpriteManView1.material.mainTexture = null;
		this.m_SpriteManView2.material.mainTexture = null;
		this.m_SpriteManView3.material.mainTexture = null;
		// Destroys each illustration bundle that was ever read; slots that were never loaded stay
		// null and are skipped.
		for (int i = 0; i < this.m_IllustResourceGameObjs.Length; i++)
		{
			GameObject goRes = this.m_IllustResourceGameObjs[i];
			if (!(goRes == null))
			{
				this.m_IllustResourceGameObjs[i] = null;
				ResourceMan.Instance.DestroyAssetBundle(ref goRes);
			}
		}
		this.m_IllustResourceGameObjs = null;
		this.m_IsLoadIllustResources = null;
		for (int j = 0; j < this.m_ResourceGameObjs.Length; j++)
		{
			GameObject goRes = this.m_ResourceGameObjs[j];
			if (!(goRes == null))
			{
				this.m_ResourceGameObjs[j] = null;
				ResourceMan.Instance.DestroyAssetBundle(ref goRes);
			}
		}
		this.m_ResourceGameObjs = null;
	}

	/// <summary>
	/// Looks up a menu bundle by enum index; the bundle must already have been read in Initialize.
	/// </summary>
	public ResourceObj MenuResource(IllustScene.ResourceType _type)
	{
		GameObject goRes = this.m_ResourceGameObjs[(int)_type];
		return ResourceMan.Resource(ref goRes);
	}

	/// <summary>
	/// Returns the loaded resource for one illustration bundle; the slot is filled by one of the
	/// StartLoadIllustResource overloads.
	/// </summary>
	public ResourceObj IllustResource(IllustScene.IllustResourceType _type)
	{
		GameObject goRes = this.m_IllustResourceGameObjs[(int)_type];
		return ResourceMan.Resource(ref goRes);
	}

	/// <summary>
	/// Polled once per frame in Initalize mode. It returns false until every menu bundle reports
	/// OK, and then binds textures, computes how many illustration bundles are needed and builds
	/// the thumbnail list, so this setup runs once.
	/// </summary>
	protected bool ResourceLoad()
	{
		int count = 0;
		foreach (GameObject obj in this.m_ResourceGameObjs)
		{
			if (ResourceMan.Resource(obj).Result == ResourceObj.ResultType.OK)
			{
				count++;
			}
		}
		if (count == Enum.GetNames(typeof(IllustScene.ResourceType)).Length)
		{
			ResourceObj resourceObj = this.MenuResource(IllustScene.ResourceType.ILLIL);
			// Sprite managers are looked up by scene object name, so these objects must exist in
			// the loaded scene before this point.
			this.m_SpriteManMenu = GameObject.Find("Menu").GetComponent<SpriteManager01>();
			this.m_SpriteManFrame = GameObject.Find("ThumbFrame").GetComponent<SpriteManager01>();
			this.m_SpriteManThumb = GameObject.Find("Thumbnail").GetComponent<SpriteManager01>();
			this.m_SpriteManWindow = GameObject.Find("Window").GetComponent<SpriteManager01>();
			this.m_SpriteManBG = GameObject.Find("BGSpriteMan").GetComponent<SpriteManager01>();
			this.m_SpriteManView1 = GameObject.Find("IllustView1").GetComponent<SpriteManager01>();
			this.m_SpriteManView2 = GameObject.Find("IllustView2").GetComponent<SpriteManager01>();
			this.m_SpriteManView3 = GameObject.Find("IllustView3").GetComponent<SpriteManager01>();
			// The view managers are also kept in an array so the view code can pick one with
			// pageNo % 3.
			this.m_SpriteManViews[0] = this.m_SpriteManView1;
			this.m_SpriteManViews[1] = this.m_SpriteManView2;
			this.m_SpriteManViews[2] = this.m_SpriteManView3;
			string menuName = "2D_01A_illustration_menu";
			Texture texMenu = resourceObj.GetTexture(ref menuName);
			// Menu and thumbnail frame share one texture, so both managers get the same texture.
			this.m_SpriteManMenu.material.SetTexture("_MainTex", texMenu);
			this.m_SpriteManFrame.material.SetTexture("_MainTex", texMenu);
			string thumbName = "2D_01A_illustration_thumbnail";
			Texture texThumb = resourceObj.GetTexture(ref thumbName);
			this.m_SpriteManThumb.material.SetTexture("_MainTex", texThumb);
			string windowName = "2D_01A_window_0";
			Texture texWindow = resourceObj.GetTexture(ref windowName);
			this.m_SpriteManWindow.material.SetTexture("_MainTex", texWindow);
			this.m_RootSpriteFrame.SetStart();
			this.m_RootSpriteMenu.SetStart();
			this.m_RootSpriteWindow.SetStart();
			string bgName = "2D_01A_mode_bg_0";
			Texture texBG = resourceObj.GetTexture(ref bgName);
			this.m_SpriteManBG.material.SetTexture("_MainTex", texBG);
			this.m_RootSpriteBG.SetStart();
			// One illustration bundle covers one page of m_ListViewNum entries, so the bundle
			// count is the page count rounded up. For example, 20 viewable illustrations give 20 /
			// 9 = 2 plus 1 for the remainder, so 3 bundles; 18 give exactly 2; 0 give 0, which
			// makes the loading mode skip loading.
			this.m_iShowIllustNums = GameData.Instance.ViewableIllust;
			this.m_iLoadAssetNums = this.m_iShowIllustNums / this.m_ListViewNum;
			int partialPage;
			if (this.m_iShowIllustNums % this.m_ListViewNum != 0)
			{
				partialPage = 1;
			}
			else
			{
				partialPage = 0;
			}
			this.m_iLoadAssetNums += partialPage;
			this.CreateThumbnailSpriteList();
			this.m_MsgText = GameObject.Find("msg_text").GetComponent<SpriteText>();
			// Keeps m_PageNo in step with the list's starting page so UpdateThumbnailSpriteList
			// does not treat the first frame as a page change.
			this.m_PageNo = this.m_SelectThumbList.Page;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Starts reading the first m_iLoadAssetNums illustration bundles in enum order. For example,
	/// with m_iLoadAssetNums 1 only ILLI1 is read, and with 3 all three are read. The loop breaks
	/// after storing a bundle, so at least one is read even if the count were 0.
	/// </summary>
	private void StartLoadIllustResource()
	{
		int count = 0;
		foreach (string name in Enum.GetNames(typeof(IllustScene.IllustResourceType)))
		{
			string resourceName = string.Format("{0}{1}", name, ResourceMan.VersionName(this.m_BuildType));
			this.m_IllustResourceGameObjs[count++] = ResourceMan.Instance.ReadAssetBundle(ref resourceName);
			if (count >= this.m_iLoadAssetNums)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Counts non-null bundle slots whose Result is OK and marks flags 0..count-1 as loaded. This
	/// matches slot indices only because the bundles were started contiguously from index 0. It
	/// returns true once that count equals m_iLoadAssetNums.
	/// </summary>
	private bool IllustResourceLoad()
	{
		int count = 0;
		foreach (GameObject goRes in this.m_IllustResourceGameObjs)
		{
			if (!(goRes == null))
			{
				if (ResourceMan.Resource(goRes).Result == ResourceObj.ResultType.OK)
				{
					this.m_IsLoadIllustResources[count] = true;
					count++;
				}
			}
		}
		return count == this.m_iLoadAssetNums;
	}

	/// <summary>
	/// Reads one bundle by enum index unless it is already flagged loaded; out-of-range indices are
	/// ignored, so callers may pass no + 1 past the last bundle.
	/// </summary>
	private void StartLoadIllustResource(int no)
	{
		if (no < 0 || no >= Enum.GetValues(typeof(IllustScene.IllustResourceType)).Length)
		{
			return;
		}
		if (!this.m_IsLoadIllustResources[no])
		{
			string name = ((IllustScene.IllustResourceType)no).ToString();
			string resourceName = string.Format("{0}{1}", name, ResourceMan.VersionName(this.m_BuildType));
			this.m_IllustResourceGameObjs[no] = ResourceMan.Instance.ReadAssetBundle(ref resourceName);
		}
	}

	/// <summary>
	/// Checks one bundle. On success it flags it and starts reading the next index, so polling this
	/// repeatedly would load bundles one after another. For the last index the next call receives
	/// an out-of-range value and does nothing.
	/// </summary>
	private bool IllustResourceLoad(int no)
	{
		if (no < 0 || no >= Enum.GetValues(typeof(IllustScene.IllustResourceType)).Length)
		{
			return false;
		}
		if (this.m_IllustResourceGameObjs[no] == null)
		{
			return false;
		}
		if (ResourceMan.Resource(this.m_IllustResourceGameObjs[no]).Result == ResourceObj.ResultType.OK)
		{
			if (Enum.GetValues(typeof(IllustScene.IllustResourceType)).Length >= no + 1)
			{
				this.StartLoadIllustResource(no + 1);
			}
			this.m_IsLoadIllustResources[no] = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Counts flags set so far; used to start the initial load only while nothing has loaded yet.
	/// </summary>
	private int GetLoadedIllustResourceNum()
	{
		int count = 0;
		foreach (bool isLoaded in this.m_IsLoadIllustResources)
		{
			if (isLoaded)
			{
				count++;
			}
		}
		return count;
	}

	public override void SelfUpdate()
	{
		base.SelfUpdate();
		// Each case runs at most one step per frame; modes named Shifting* last one frame or wait
		// for a fade callback.
		switch (this.m_Mode)
		{
		case IllustScene.IllustSceneMode.Initalize:
			// Stays in Initalize until ResourceLoad succeeds, then waits in ShiftingIllustList for
			// CallCompleteFadeIn.
			if (this.ResourceLoad())
			{
				this.m_Mode = IllustScene.IllustSceneMode.ShiftingIllustList;
				this.UpdatePageButtonIllustList();
				Fade.Instance.FadeIn(Fade.DefaultTime());
			}
			break;
		case IllustScene.IllustSceneMode.ShiftingIllustList:
			break;
		case IllustScene.IllustSceneMode.IllustList:
			// An exit request saves the current mode in m_PreMode so a No in CallDialogDelegate
			// can restore it.
			if (BaseScene.IsApplicationExit())
			{
				this.m_PreMode = this.m_Mode;
				DlgMan.Open(DialogType.YesNo, BaseScene.MSGApplicationExit);
				this.IsActiveTouch = false;
				this.m_Mode = IllustScene.IllustSceneMode.ApplicationExitDialog;
				return;
			}
			this.UpdateThumbnailSpriteList();
			break;
		case IllustScene.IllustSceneMode.ShiftingIllustView:
			// ShiftingIllustView lasts one frame after TouchThumbnailButton before view updates
			// begin.
			this.m_Mode = IllustScene.IllustSceneMode.IllustView;
			break;
		case IllustScene.IllustSceneMode.IllustView:
			if (BaseScene.IsApplicationExit())
			{
				this.m_PreMode = this.m_Mode;
				DlgMan.Open(DialogType.YesNo, BaseScene.MSGApplicationExit);
				this.IsActiveTouch = false;
				this.m_Mode = IllustScene.IllustSceneMode.ApplicationExitDialog;
				return;
			}
			this.UpdateIllustViewSpriteList();
			break;
		case IllustScene.IllustSceneMode.ShiftingBackIllustList:
			this.m_Mode = IllustScene.IllustSceneMode.IllustList;
			break;
		case IllustScene.IllustSceneMode.LoadingIllustResource:
			// With at least one bundle needed, the first pass starts loading and disables touch.
			// Later passes show the loading message once m_LoadWaitTime seconds have passed and
			// wait for all bundles.
			if (this.m_iLoadAssetNums >= 1)
			{
				if (!this.m_IsLoadingIllustResource)
				{
					if (0 >= this.GetLoadedIllustResourceNum())
					{
						this.StartLoadIllustResource();
						this.IsActiveTouch = false;
						this.m_IsLoadingIllustResource = true;
					}
				}
				else
				{
					if (!this.m_isLoadingMsg)
					{
						if (this.m_LoadingWait >= this.m_LoadWaitTime)
						{
							this.m_isLoadingMsg = true;
							// m_LoadingWait is reset here and then only grows in the completion
							// branch below, so it later measures time since loading finished.
							this.m_LoadingWait = 0f;
							this.m_MsgText.Text = IllustScene.MSGIllustLoading;
							this.m_MsgLightWait = 0f;
						}
						this.m_LoadingWait += GameData.deltaTime;
					}
					else
					{
						// Blink toggles whenever the accumulator reaches 1; with the default
						// m_MsgLightSpeed of 2 the message flips about every 0.5 seconds.
						if (this.m_MsgLightWait >= 1f)
						{
							this.m_MsgLightWait = 0f;
							this.m_MsgText.Hide(!this.m_MsgText.IsHidden());
						}
						this.m_MsgLightWait += GameData.deltaTime * this.m_MsgLightSpeed;
					}
					if (this.IllustResourceLoad())
					{
						// If the loading message was shown, the list stays hidden until
						// m_LoadWaitViewTime seconds have passed after completion, so a short load
						// does not just flash the message. If it was never shown, the list opens
						// at once.
						if (this.m_isLoadingMsg && this.m_LoadingWait <= this.m_LoadWaitViewTime)
						{
							this.m_LoadingWait += GameData.deltaTime;
							return;
						}
						// Builds the view items only after every needed bundle is loaded, because
						// CreateIllustViewList reads textures from ILLI1. It then hides them and
						// resets the message window to the title.
						this.CreateIllustViewList();
						this.HideIllustView();
						this.ShowIllustView(false);
						this.m_IsLoadingIllustResource = false;
						TouchSprite backSprite = this.m_RootSpriteWindow.GetSprite("btn_back");
						ButtonSprite backButton = backSprite.gameObject.GetComponent<ButtonSprite>();
						backButton.ButtonCTRL(true);
						this.m_Mode = IllustScene.IllustSceneMode.IllustList;
						this.IsActiveTouch = true;
					}
				}
			}
			else
			{
				// With no viewable illustrations nothing is loaded and the list opens straight
				// away with the title message.
				this.m_MsgText.Text = IllustScene.MSGIllustTitle;
				this.m_MsgText.Hide(false);
				TouchSprite backSprite = this.m_RootSpriteWindow.GetSprite("btn_back");
				ButtonSprite backButton = backSprite.gameObject.GetComponent<ButtonSprite>();
				backButton.ButtonCTRL(true);
				this.m_Mode = IllustScene.IllustSceneMode.IllustList;
				this.IsActiveTouch = true;
			}
			this.UpdateThumbnailSpriteList();
			break;
		}
		// Runs after the mode step in every frame. A button sets a *Load value, the next frame
		// turns it into *Move, and the frame after that moves the page, records the illustration
		// as seen and disables touch until scrolling settles.
		switch (this.m_IllustMoveMsg)
		{
		case IllustScene.IllustMoveMsg.None:
			break;
		case IllustScene.IllustMoveMsg.PrevLoad:
			this.m_IllustMoveMsg = IllustScene.IllustMoveMsg.PrevMove;
			break;
		case IllustScene.IllustMoveMsg.PrevMove:
			this.m_SelectViewList.PrevPage();
			this.UpdatePageButtonIllustView();
			CoreData.Instance.GetSaveData.GetPayload.SetLookedIllust(this.m_ViewPageNo);
			this.IsActiveTouch = false;
			this.m_IllustMoveMsg = IllustScene.IllustMoveMsg.None;
			break;
		case IllustScene.IllustMoveMsg.NextLoad:
			this.m_IllustMoveMsg = IllustScene.IllustMoveMsg.NextMove;
			break;
		case IllustScene.IllustMoveMsg.NextMove:
			this.m_SelectViewList.NextPage();
			this.UpdatePageButtonIllustView();
			CoreData.Instance.GetSaveData.GetPayload.SetLookedIllust(this.m_ViewPageNo);
			this.IsActiveTouch = false;
			this.m_IllustMoveMsg = IllustScene.IllustMoveMsg.None;
			break;
		}
	}

	/// <summary>
	/// Selects the page number glyph: each row holds the four values passed to ChangeUV for one
	/// page index. m_PageNo must therefore be 0, 1 or 2, the page count m_PictureMax /
	/// m_ListViewNum gives.
	/// </summary>
	private void UpdatePageNoSprite()
	{
		int[,] pageNumRect = new int[,]
		{
			{
				160,
				144,
				16,
				16
			},
			{
				176,
				144,
				16,
				16
			},
			{
				192,
				144,
				16,
				16
			}
		};
		TouchSprite sprite = this.m_RootSpriteFrame.GetSprite("page_line").GetSprite("page_num");
		sprite.ChangeUV(pageNumRect[this.m_PageNo, 0], pageNumRect[this.m_PageNo, 1], pageNumRect[this.m_PageNo, 2], pageNumRect[this.m_PageNo, 3]);
	}

	/// <summary>
	/// Makes both arrows pulse between m_ArrowZoomSize1 and m_ArrowZoomSize2, but only while
	/// neither arrow is active and both have finished their own animation.
	/// </summary>
	private void UpdatePageSprite()
	{
		if (!this.m_isArrowZoom)
		{
			return;
		}
		if (!this.m_ArrowLeft.IsActive && this.m_ArrowLeft.IsAnimEnd && !this.m_ArrowRight.IsActive && this.m_ArrowRight.IsAnimEnd)
		{
			// The progress runs from 0 to 1 at m_ArrowZoomSpeed per second and then reverses
			// direction. With the default speed of 1 each half of the pulse lasts about one
			// second.
			this.m_ArrowZoomWait += this.m_ArrowZoomSpeed * GameData.deltaTime;
			Vector3 localScale = this.m_ArrowLeft.transform.localScale;
			if (this.m_ArrowZooming1)
			{
				Vector2 zoom = this.m_ArrowZoomSize1 - this.m_ArrowZoomSize2;
				zoom = this.m_ArrowZoomSize2 + zoom * this.m_ArrowZoomWait;
				localScale.x = zoom.x;
				localScale.y = zoom.y;
				this.m_ArrowLeft.transform.localScale = localScale;
				this.m_ArrowRight.transform.localScale = localScale;
				this.m_ArrowLeft.TransformSprite();
				this.m_ArrowRight.TransformSprite();
			}
			else
			{
				Vector2 zoom = this.m_ArrowZoomSize2 - this.m_ArrowZoomSize1;
				zoom = this.m_ArrowZoomSize1 + zoom * this.m_ArrowZoomWait;
				localScale.x = zoom.x;
				localScale.y = zoom.y;
				this.m_ArrowLeft.transform.localScale = localScale;
				this.m_ArrowRight.transform.localScale = localScale;
				this.m_ArrowLeft.TransformSprite();
				this.m_ArrowRight.TransformSprite();
			}
			// The progress can pass 1 by up to one frame's step before it resets, so the scale
			// briefly overshoots the target size.
			if (this.m_ArrowZoomWait >= 1f)
			{
				this.m_ArrowZoomWait = 0f;
				this.m_ArrowZooming1 = !this.m_ArrowZooming1;
			}
		}
	}

	/// <summary>
	/// Fade-out completions are ignored unless a scene change was set up by the back button or the
	/// exit dialog.
	/// </summary>
	public override void CallCompleteFadeOut()
	{
		if (this.m_Mode != IllustScene.IllustSceneMode.ShiftingNextScene)
		{
			return;
		}
		this.ReleaseBGMResource();
		GameData.SceneChange(this.NextScene(), this);
	}

	/// <summary>
	/// The first fade-in after ResourceLoad moves the scene into loading and starts the BGM; later
	/// fade-ins in other modes do nothing here.
	/// </summary>
	public override void CallCompleteFadeIn()
	{
		if (this.m_Mode == IllustScene.IllustSceneMode.ShiftingIllustList)
		{
			this.m_Mode = IllustScene.IllustSceneMode.LoadingIllustResource;
			this.IsActiveTouch = true;
			this.PlayBGM();
		}
	}

	public override void CallDialogDelegate(DialogEndType _type)
	{
		if (this.m_Mode == IllustScene.IllustSceneMode.ApplicationExitDialog)
		{
			if (_type == DialogEndType.Yes)
			{
				// Yes on the exit dialog fades out and leaves through CallCompleteFadeOut.
				this.SceneChangePreparation(SceneType.ExitAndroid);
				Fade.Instance.FadeOutNoLogo(Fade.DefaultTime());
				this.m_Mode = IllustScene.IllustSceneMode.ShiftingNextScene;
			}
			else if (_type == DialogEndType.No)
			{
				this.m_Mode = this.m_PreMode;
				this.IsActiveTouch = true;
			}
		}
	}

	/// <summary>
	/// Only IllustList and IllustView react to buttons, and the method returns false in every case.
	/// </summary>
	public override bool CallButton(string buttonName)
	{
		if (this.m_Mode == IllustScene.IllustSceneMode.IllustList)
		{
			switch (buttonName)
			{
			case "btn_back":
				this.SceneChangePreparation(Fade.DefaultTime(), SceneType.SceneTypeTop);
				this.IsActiveTouch = false;
				this.m_Mode = IllustScene.IllustSceneMode.ShiftingNextScene;
				break;
			case "btn_page_pre":
				// Page arrows are bounded by m_PageNo; touch stays off until
				// UpdateThumbnailSpriteList sees scrolling stop.
				if (this.m_PageNo > 0)
				{
					this.m_SelectThumbList.PrevPage();
					this.IsActiveTouch = false;
				}
				break;
			case "btn_page_next":
				if (this.m_PageNo < this.m_SelectThumbList.PageNum() - 1)
				{
					this.m_SelectThumbList.NextPage();
					this.IsActiveTouch = false;
				}
				break;
			}
		}
		else if (this.m_Mode == IllustScene.IllustSceneMode.IllustView)
		{
			switch (buttonName)
			{
			case "btn_back":
				// Back from the view restores the thumbnail list at m_PageNo;
				// ShiftingBackIllustList turns into IllustList on the next frame.
				this.ShowIllustView(false);
				this.ShowThumbList(true);
				this.UpdatePageButtonIllustList();
				this.m_Mode = IllustScene.IllustSceneMode.ShiftingBackIllustList;
				break;
			case "btn_page_pre":
				// View page moves are only requested here; the actual PrevPage or NextPage happens
				// two frames later in SelfUpdate.
				if (this.m_ViewPageNo > 0)
				{
					this.m_IllustMoveMsg = IllustScene.IllustMoveMsg.PrevLoad;
				}
				break;
			case "btn_page_next":
				if (this.m_ViewPageNo < this.m_SelectViewList.PageNum() - 1)
				{
					this.m_IllustMoveMsg = IllustScene.IllustMoveMsg.NextLoad;
				}
				break;
			}
		}
		return false;
	}

	/// <summary>
	/// illustNo / m_ListViewNum picks the bundle that holds the illustration; for example illustNo
	/// 10 needs bundle 1 (ILLI2). Taps on illustrations whose bundle is not loaded are ignored.
	/// </summary>
	public void TouchThumbnailButton(int illustNo)
	{
		int resourceNo = illustNo / this.m_ListViewNum;
		if (!this.m_IsLoadIllustResources[resourceNo])
		{
			return;
		}
		if (this.m_Mode == IllustScene.IllustSceneMode.IllustList)
		{
			this.m_Mode = IllustScene.IllustSceneMode.ShiftingIllustView;
			this.ShowThumbList(false);
			this.ShowIllustView(true);
			this.m_FirstTouch = illustNo;
			this.m_SelectViewList.Page = illustNo;
			this.m_ViewPageNo = illustNo;
			// Loads textures for the tapped illustration and both neighbours so a swipe shows an
			// image straight away; out-of-range neighbours are skipped inside
			// ChangeIllustViewListLoad.
			this.ChangeIllustViewListNo(illustNo);
			this.ChangeIllustViewListNext(illustNo);
			this.ChangeIllustViewListPre(illustNo);
			CoreData.Instance.GetSaveData.GetPayload.SetLookedIllust(illustNo);
			this.UpdatePageButtonIllustView();
			GameData.Instance.SE_Play(1);
		}
	}

	protected override void OnTap(Vector3 pos)
	{
	}

	/// <summary>
	/// Builds one list item per thumbnail page and one thumbnail entry per illustration. Each row
	/// of thumbRect holds the pixelX, pixelY, pixelWidth and pixelHeight for the illustration with
	/// that index. For example, illustNo 10 uses the row {256, 200, 128, 200}.
	/// </summary>
	private void CreateThumbnailSpriteList()
	{
		int[,] thumbRect = new int[,]
		{
			{
				0,
				0,
				128,
				200
			},
			{
				128,
				0,
				128,
				200
			},
			{
				256,
				0,
				128,
				200
			},
			{
				384,
				0,
				128,
				200
			},
			{
				512,
				0,
				128,
				200
			},
			{
				640,
				0,
				128,
				200
			},
			{
				768,
				0,
				128,
				200
			},
			{
				896,
				0,
				128,
				200
			},
			{
				0,
				200,
				128,
				200
			},
			{
				128,
				200,
				128,
				200
			},
			{
				256,
				200,
				128,
				200
			},
			{
				384,
				200,
				128,
				200
			},
			{
				512,
				200,
				128,
				200
			},
			{
				640,
				200,
				128,
				200
			},
			{
				768,
				200,
				128,
				200
			},
			{
				896,
				200,
				128,
				200
			},
			{
				0,
				400,
				128,
				200
			},
			{
				128,
				400,
				128,
				200
			},
			{
				256,
				400,
				128,
				200
			},
			{
				384,
				400,
				128,
				200
			},
			{
				512,
				400,
				128,
				200
			},
			{
				640,
				400,
				128,
				200
			},
			{
				768,
				400,
				128,
				200
			},
			{
				896,
				400,
				128,
				200
			},
			{
				0,
				600,
				128,
				200
			},
			{
				128,
				600,
				128,
				200
			},
			{
				256,
				600,
				128,
				200
			}
		};
		// Page count is m_PictureMax / m_ListViewNum rounded up; with 27 and 9 this is 3 full
		// pages.
		int pageNum = this.m_PictureMax / this.m_ListViewNum;
		int partialPage;
		if (this.m_PictureMax % this.m_ListViewNum != 0)
		{
			partialPage = 1;
		}
		else
		{
			partialPage = 0;
		}
		pageNum += partialPage;
		GameObject[][] listObjects = new GameObject[1][];
		listObjects[0] = new GameObject[pageNum];
		for (int i = 0; i < pageNum; i++)
		{
			GameObject itemObj = UnityEngine.Object.Instantiate(this.m_ThumbnailViewItem) as GameObject;
			IllustThumbnailViewItem viewItem = itemObj.GetComponent<IllustThumbnailViewItem>();
			itemObj.transform.parent = base.transform2D;
			viewItem.mParentSelectList = this.m_SelectThumbList;
			listObjects[0][i] = itemObj;
			int dataNum = this.m_ListViewNum;
			// Only a last page with a remainder gets fewer entries; with 27 pictures every page
			// has 9.
			if (i == pageNum - 1 && this.m_PictureMax % this.m_ListViewNum != 0)
			{
				dataNum = this.m_PictureMax % this.m_ListViewNum;
			}
			viewItem.m_IllustDataList = new IllustThumbnailData[dataNum];
			for (int j = 0; j < dataNum; j++)
			{
				int illustNo = i * this.m_ListViewNum + j;
				bool isShow = false;
				// An entry is shown only when its index is below the viewable count; for example,
				// with 20 viewable, illustNo 19 shows and illustNo 20 does not.
				if (this.m_iShowIllustNums >= illustNo + 1)
				{
					isShow = true;
				}
				GameObject dataObj = UnityEngine.Object.Instantiate(this.m_ThumbnailData) as GameObject;
				viewItem.m_IllustDataList[j] = dataObj.GetComponent<IllustThumbnailData>();
				viewItem.m_IllustDataList[j].transform.parent = viewItem.transform;
				IllustThumbnailData illustThumbnailData = viewItem.m_IllustDataList[j];
				illustThumbnailData.m_QuestionSprite.parentScene = this;
				illustThumbnailData.m_QuestionSprite.parentManager = this.m_SpriteManFrame;
				illustThumbnailData.m_QuestionSprite.parentScene = this;
				illustThumbnailData.m_QuestionSprite.width = 160f;
				illustThumbnailData.m_QuestionSprite.height = 240f;
				illustThumbnailData.m_QuestionSprite.pixelX = 0;
				illustThumbnailData.m_QuestionSprite.pixelY = 0;
				illustThumbnailData.m_QuestionSprite.pixelWidth = 160;
				illustThumbnailData.m_QuestionSprite.pixelHeight = 240;
				illustThumbnailData.m_QuestionSprite.SetStart();
				EventThumbnailButton thumbButton = illustThumbnailData.m_IllustSprite.gameObject.GetComponent<EventThumbnailButton>();
				thumbButton.m_IllustNo = illustNo;
				thumbButton.m_bShow = isShow;
				illustThumbnailData.m_IllustSprite.parentScene = this;
				illustThumbnailData.m_IllustSprite.parentManager = this.m_SpriteManThumb;
				illustThumbnailData.m_IllustSprite.parentScene = this;
				illustThumbnailData.m_IllustSprite.width = 128f;
				illustThumbnailData.m_IllustSprite.height = 200f;
				illustThumbnailData.m_IllustSprite.pixelX = thumbRect[illustNo, 0];
				illustThumbnailData.m_IllustSprite.pixelY = thumbRect[illustNo, 1];
				illustThumbnailData.m_IllustSprite.pixelWidth = thumbRect[illustNo, 2];
				illustThumbnailData.m_IllustSprite.pixelHeight = thumbRect[illustNo, 3];
				// Locked entries keep the question sprite but do not draw the illustration, and
				// the required WP text is unhidden for them.
				if (!isShow)
				{
					illustThumbnailData.m_IllustSprite.isDraw = false;
				}
				illustThumbnailData.m_IllustSprite.SetStart();
				illustThumbnailData.m_RequireWP.Text = string.Format("WP {0}", GameData.Instance.ViewableIllustWP(illustNo));
				if (!isShow)
				{
					illustThumbnailData.m_RequireWP.Hide(false);
				}
			}
		}
		// The list takes ownership of the created items, and later code reaches them through
		// mListObject[0].
		this.m_SelectThumbList.Initialize(listObjects);
		thumbRect = null;
	}

	private void UpdateThumbnailSpriteList()
	{
		if (this.m_PageNo != this.m_SelectThumbList.Page)
		{
			this.m_PageNo = this.m_SelectThumbList.Page;
			this.UpdatePageNoSprite();
			this.UpdatePageButtonIllustList();
		}
		if (!this.IsActiveTouch && !this.m_SelectThumbList.IsScrolling)
		{
			this.IsActiveTouch = true;
		}
		this.UpdatePageSprite();
	}

	private void ShowThumbList(bool bShow)
	{
		if (bShow)
		{
			this.m_SelectThumbList.IsTouch = true;
			this.m_SelectThumbList.TouchFullScreen = true;
			this.m_SelectThumbList.IsScroll = true;
			this.m_SelectThumbList.Page = this.m_PageNo;
		}
		else
		{
			this.m_SelectThumbList.IsTouch = false;
			this.m_SelectThumbList.TouchFullScreen = false;
			this.m_SelectThumbList.Page = -1;
		}
	}

	/// <summary>
	/// Creates one full-screen item per viewable illustration. The first three textures come from
	/// ILLI1 and go to the three view managers, and item j draws through manager j % 3, so items 0,
	/// 3, 6 share a manager.
	/// </summary>
	private void CreateIllustViewList()
	{
		int illustNum = this.m_iShowIllustNums;
		GameObject[][] listObjects = new GameObject[1][];
		listObjects[0] = new GameObject[illustNum];
		ResourceObj resourceObj = this.IllustResource(IllustScene.IllustResourceType.ILLI1);
		for (int i = 0; i < 3; i++)
		{
			string name = string.Format("2D_01A_illustration_{0:D2}", i + 1);
			Texture texture = resourceObj.GetTexture(ref name);
			this.m_SpriteManViews[i % 3].material.SetTexture("_MainTex", texture);
		}
		for (int j = 0; j < illustNum; j++)
		{
			GameObject itemObj = UnityEngine.Object.Instantiate(this.m_ViewItem) as GameObject;
			IllustViewItem viewItem = itemObj.GetComponent<IllustViewItem>();
			viewItem.mParentSelectList = this.m_SelectViewList;
			itemObj.transform.parent = base.transform2D;
			viewItem.m_ViewSprite.parentScene = this;
			viewItem.m_ViewSprite.transform.parent = itemObj.transform;
			// Default builds use a 640 by 960 sprite; any other build type uses 640 by 1136.
			if (this.m_BuildType == SceneBuildType.Default)
			{
				viewItem.m_ViewSprite.width = 640f;
				viewItem.m_ViewSprite.height = 960f;
				viewItem.m_ViewSprite.pixelX = 0;
				viewItem.m_ViewSprite.pixelY = 0;
				viewItem.m_ViewSprite.pixelWidth = 640;
				viewItem.m_ViewSprite.pixelHeight = 960;
			}
			else
			{
				viewItem.m_ViewSprite.width = 640f;
				viewItem.m_ViewSprite.height = 1136f;
				viewItem.m_ViewSprite.pixelX = 0;
				viewItem.m_ViewSprite.pixelY = 0;
				viewItem.m_ViewSprite.pixelWidth = 640;
				viewItem.m_ViewSprite.pixelHeight = 1136;
			}
			viewItem.m_ViewSprite.parentManager = this.m_SpriteManViews[j % 3];
			viewItem.m_ViewSprite.SetStart();
			listObjects[0][j] = itemObj;
		}
		this.m_SelectViewList.Initialize(listObjects);
	}

	/// <summary>
	/// Maps a page to its bundle by integer division; for example page 10 goes to bundle 1. Page -1
	/// divides to 0 in C#, so it reaches ChangeIllustViewListLoad, which rejects negative pages.
	/// </summary>
	private void ChangeIllustViewListNo(int nowPage)
	{
		int resourceNo = nowPage / this.m_ListViewNum;
		if (resourceNo >= Enum.GetValues(typeof(IllustScene.IllustResourceType)).Length)
		{
			return;
		}
		ResourceObj resource = this.IllustResource((IllustScene.IllustResourceType)resourceNo);
		this.ChangeIllustViewListLoad(nowPage, resource);
	}

	private void ChangeIllustViewListPre(int nowPage)
	{
		this.ChangeIllustViewListNo(nowPage - 1);
	}

	private void ChangeIllustViewListNext(int nowPage)
	{
		this.ChangeIllustViewListNo(nowPage + 1);
	}

	/// <summary>
	/// Rebinds the manager for pageNo % 3 only when it holds a different illustration's texture.
	/// The replaced texture is unloaded after the swap, so each of the three managers keeps one
	/// illustration texture at a time.
	/// </summary>
	private void ChangeIllustViewListLoad(int pageNo, ResourceObj resObj)
	{
		if (pageNo >= 0 && pageNo < this.m_iShowIllustNums)
		{
			GameObject itemObj = this.m_SelectViewList.mListObject[0][pageNo];
			IllustViewItem viewItem = itemObj.GetComponent<IllustViewItem>();
			string name = string.Format("2D_01A_illustration_{0:D2}", pageNo + 1);
			if (name != this.m_SpriteManViews[pageNo % 3].material.mainTexture.name)
			{
				Texture mainTexture = this.m_SpriteManViews[pageNo % 3].material.mainTexture;
				Texture texture = resObj.GetTexture(ref name);
				this.m_SpriteManViews[pageNo % 3].material.SetTexture("_MainTex", texture);
				viewItem.m_ViewSprite.parentManager = this.m_SpriteManViews[pageNo % 3];
				Resources.UnloadAsset(mainTexture);
				mainTexture = null;
			}
			// DrawCtrl(true) runs while the sprite sits at (-640, 960, 0), and the sprite's
			// earlier position is put back afterwards.
			Vector3 position = viewItem.m_ViewSprite.transform.position;
			viewItem.m_ViewSprite.transform.position = new Vector3(-640f, 960f, 0f);
			viewItem.m_ViewSprite.DrawCtrl(true);
			viewItem.m_ViewSprite.transform.position = position;
		}
	}

	/// <summary>
	/// While a release-driven scroll is moving to another page, touch is disabled. After it stops,
	/// the page change is handled one frame later, when m_IsFlickChanged is already set: the
	/// current and neighbouring textures are refreshed, the arrows are updated and the illustration
	/// is recorded as seen.
	/// </summary>
	private void UpdateIllustViewSpriteList()
	{
		if (this.m_SelectViewList.IsScrolling && this.m_SelectViewList.IsNoTouch)
		{
			if (this.m_ViewPageNo != this.m_SelectViewList.Page)
			{
				this.IsActiveTouch = false;
			}
		}
		else if (!this.m_SelectViewList.IsScrolling && this.m_SelectViewList.IsNoTouch)
		{
			if (this.m_ViewPageNo != this.m_SelectViewList.Page)
			{
				if (!this.m_IsFlickChanged)
				{
					this.m_IsFlickChanged = true;
					return;
				}
				// m_IsFirstView starts true and is only cleared here, so for the first change
				// handled after opening at a nonzero illustration the list page is put back to the
				// tapped one. That change is then not recorded as seen.
				if (this.m_IsFirstView && this.m_FirstTouch != 0)
				{
					this.m_SelectViewList.Page = this.m_ViewPageNo;
				}
				this.m_ViewPageNo = this.m_SelectViewList.Page;
				this.m_SelectViewList.Page = this.m_ViewPageNo;
				this.ChangeIllustViewListPre(this.m_ViewPageNo);
				this.ChangeIllustViewListNext(this.m_ViewPageNo);
				this.ChangeIllustViewListNo(this.m_ViewPageNo);
				this.UpdatePageButtonIllustView();
				if (this.m_IsFirstView)
				{
					this.m_IsFirstView = false;
				}
				else
				{
					CoreData.Instance.GetSaveData.GetPayload.SetLookedIllust(this.m_ViewPageNo);
				}
				this.m_IsFlickChanged = false;
			}
			if (!this.IsActiveTouch)
			{
				this.IsActiveTouch = true;
			}
		}
		this.UpdatePageSprite();
	}

	/// <summary>
	/// Hides the left arrow on the first thumbnail page and the right arrow on the last; the view
	/// version below does the same with m_ViewPageNo.
	/// </summary>
	private void UpdatePageButtonIllustList()
	{
		if (this.m_PageNo <= 0)
		{
			this.m_ArrowLeft.DrawCtrl(false);
		}
		else
		{
			this.m_ArrowLeft.DrawCtrl(true);
		}
		if (this.m_PageNo >= this.m_SelectThumbList.PageNum() - 1)
		{
			this.m_ArrowRight.DrawCtrl(false);
		}
		else
		{
			this.m_ArrowRight.DrawCtrl(true);
		}
	}

	private void UpdatePageButtonIllustView()
	{
		if (this.m_ViewPageNo <= 0)
		{
			this.m_ArrowLeft.DrawCtrl(false);
		}
		else
		{
			this.m_ArrowLeft.DrawCtrl(true);
		}
		if (this.m_ViewPageNo >= this.m_SelectViewList.PageNum() - 1)
		{
			this.m_ArrowRight.DrawCtrl(false);
		}
		else
		{
			this.m_ArrowRight.DrawCtrl(true);
		}
	}

	/// <summary>
	/// Switching views moves the shared message text between blank and the title and toggles the
	/// msg_win sprite. Hiding also stops drawing every view item.
	/// </summary>
	private void ShowIllustView(bool bShow)
	{
		if (bShow)
		{
			this.m_SelectViewList.IsTouch = true;
			this.m_SelectViewList.TouchFullScreen = true;
			this.m_SelectViewList.IsScroll = true;
			this.m_MsgText.Hide(true);
			this.m_MsgText.Text = string.Empty;
			this.m_RootSpriteWindow.SetIsDrawSprite("msg_win", false);
			this.m_SelectViewList.Page = this.m_ViewPageNo;
		}
		else
		{
			this.m_SelectViewList.IsTouch = false;
			this.m_SelectViewList.TouchFullScreen = false;
			this.m_MsgText.Text = IllustScene.MSGIllustTitle;
			this.m_MsgText.Hide(false);
			this.m_RootSpriteWindow.SetIsDrawSprite("msg_win", true);
			// Page -1 takes the list off every page while it is hidden; the thumbnail list uses
			// the same value.
			this.m_SelectViewList.Page = -1;
			this.HideIllustView();
		}
	}

	/// <summary>
	/// Redraws the question sprite on every thumbnail and the illustration only where its button's
	/// m_bShow is set.
	/// </summary>
	private void ShowThumbnailList()
	{
		for (int i = 0; i < this.m_SelectThumbList.mListObject[0].Length; i++)
		{
			GameObject itemObj = this.m_SelectThumbList.mListObject[0][i];
			IllustThumbnailViewItem viewItem = itemObj.GetComponent<IllustThumbnailViewItem>();
			int j = 0;
			while (j < viewItem.m_IllustDataList.Length)
			{
				IllustThumbnailData illustThumbnailData = viewItem.m_IllustDataList[j];
				illustThumbnailData.m_QuestionSprite.DrawCtrl(true);
				EventThumbnailButton thumbButton = illustThumbnailData.m_IllustSprite.gameObject.GetComponent<EventThumbnailButton>();
				if (thumbButton.m_bShow)
				{
					illustThumbnailData.m_IllustSprite.DrawCtrl(true);
				}
				j++;
			}
		}
	}

	private void HideIllustView()
	{
		for (int i = 0; i < this.m_SelectViewList.mListObject[0].Length; i++)
		{
			GameObject itemObj = this.m_SelectViewList.mListObject[0][i];
			IllustViewItem viewItem = itemObj.GetComponent<IllustViewItem>();
			viewItem.m_ViewSprite.DrawCtrl(false);
		}
	}

	protected IllustScene.IllustSceneMode m_Mode;

	protected IllustEventListener m_EventListener;

	/// <summary>
	/// Prompt shown in the message window over the thumbnail list.
	/// </summary>
	private const string MSGIllustTitle = "閲覧したいイラストを\n選択してください";

	/// <summary>
	/// Message that blinks while illustration bundles are still loading.
	/// </summary>
	private const string MSGIllustLoading = "読み込み中です";

	/// <summary>
	/// Mode to restore when the exit dialog is answered No.
	/// </summary>
	private IllustScene.IllustSceneMode m_PreMode;

	public TouchSprite m_RootSpriteFrame;

	public TouchSprite m_RootSpriteMenu;

	public TouchSprite m_RootSpriteWindow;

	public TouchSprite m_RootSpriteBG;

	private SpriteManager01 m_SpriteManMenu;

	private SpriteManager01 m_SpriteManFrame;

	private SpriteManager01 m_SpriteManThumb;

	private SpriteManager01 m_SpriteManWindow;

	private SpriteManager01 m_SpriteManBG;

	private SpriteManager01 m_SpriteManView1;

	private SpriteManager01 m_SpriteManView2;

	private SpriteManager01 m_SpriteManView3;

	/// <summary>
	/// The three view managers indexed by page % 3; filled in ResourceLoad.
	/// </summary>
	private SpriteManager01[] m_SpriteManViews = new SpriteManager01[3];

	/// <summary>
	/// One slot per ResourceType value, indexed by the enum value.
	/// </summary>
	private GameObject[] m_ResourceGameObjs = new GameObject[Enum.GetValues(typeof(IllustScene.ResourceType)).Length];

	/// <summary>
	/// One slot per IllustResourceType value; slot n holds the illustrations for thumbnail page n.
	/// </summary>
	private GameObject[] m_IllustResourceGameObjs = new GameObject[Enum.GetValues(typeof(IllustScene.IllustResourceType)).Length];

	private bool[] m_IsLoadIllustResources = new bool[Enum.GetValues(typeof(IllustScene.IllustResourceType)).Length];

	/// <summary>
	/// True from the start of the initial bundle load until the view list is built.
	/// </summary>
	private bool m_IsLoadingIllustResource;

	/// <summary>
	/// Seconds of loading before the loading message appears.
	/// </summary>
	public float m_LoadWaitTime = 1.5f;

	private float m_LoadingWait;

	/// <summary>
	/// Seconds the loading message stays after all bundles finish, counted only if it was shown.
	/// </summary>
	public float m_LoadWaitViewTime = 1f;

	private bool m_isLoadingMsg;

	private BGM_Type m_BGMNo;

	/// <summary>
	/// Number of illustrations the player may view, read from GameData in ResourceLoad.
	/// </summary>
	private int m_iShowIllustNums;

	/// <summary>
	/// Number of illustration bundles to load, the viewable count divided by m_ListViewNum and
	/// rounded up.
	/// </summary>
	private int m_iLoadAssetNums;

	public SelectSpriteList m_SelectThumbList;

	public GameObject m_ThumbnailViewItem;

	public GameObject m_ThumbnailData;

	/// <summary>
	/// Total illustrations in the grid; it must not exceed the 27 rows of thumbRect.
	/// </summary>
	private int m_PictureMax = 27;

	/// <summary>
	/// Illustrations per thumbnail page and per illustration bundle.
	/// </summary>
	private int m_ListViewNum = 9;

	/// <summary>
	/// Current thumbnail page; replaced by the list's page in ResourceLoad.
	/// </summary>
	private int m_PageNo = 1;

	public SelectSpriteList m_SelectViewList;

	public GameObject m_ViewItem;

	/// <summary>
	/// Index of the illustration shown in the view; it also picks the bundle and the view manager.
	/// </summary>
	private int m_ViewPageNo;

	private bool m_IsFirstView = true;

	/// <summary>
	/// Illustration tapped to open the view, checked on the first page change.
	/// </summary>
	private int m_FirstTouch;

	/// <summary>
	/// Delays handling of a settled page change by one frame.
	/// </summary>
	private bool m_IsFlickChanged;

	public ButtonZoomAnimSprite m_ArrowLeft;

	public ButtonZoomAnimSprite m_ArrowRight;

	public Vector2 m_ArrowZoomSize1 = Vector2.one;

	public Vector2 m_ArrowZoomSize2 = Vector2.one;

	public float m_ArrowZoomSpeed = 1f;

	/// <summary>
	/// Progress from 0 to 1 of the current half of the arrow pulse.
	/// </summary>
	private float m_ArrowZoomWait;

	private bool m_ArrowZooming1 = true;

	public bool m_isArrowZoom = true;

	/// <summary>
	/// Pending view page move; see the second switch in SelfUpdate.
	/// </summary>
	private IllustScene.IllustMoveMsg m_IllustMoveMsg;

	private SpriteText m_MsgText;

	/// <summary>
	/// Blink accumulator for the loading message; it toggles visibility at 1.
	/// </summary>
	private float m_MsgLightWait;

	public float m_MsgLightSpeed = 2f;

	/// <summary>
	/// Menu bundle names; each value's name is the bundle name prefix.
	/// </summary>
	public enum ResourceType
	{
		ILLIL
	}

	/// <summary>
	/// Illustration bundles in page order; the names are also the bundle name prefixes used by both
	/// StartLoadIllustResource overloads.
	/// </summary>
	public enum IllustResourceType
	{
		ILLI1,
		ILLI2,
		ILLI3
	}

	public enum IllustSceneMode
	{
		Initalize,
		ShiftingIllustList,
		IllustList,
		ShiftingIllustView,
		IllustView,
		ShiftingBackIllustList,
		ShiftingNextScene,
		ApplicationExitDialog,
		LoadingIllustResource,
		Max
	}

	/// <summary>
	/// Each move takes a Load frame and then a Move frame before the page changes.
	/// </summary>
	private enum IllustMoveMsg
	{
		None,
		PrevLoad,
		PrevMove,
		NextLoad,
		NextMove
	}
}

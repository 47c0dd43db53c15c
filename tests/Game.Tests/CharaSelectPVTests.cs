/*
 * Each scene's level file is imitated by a layout method handed to Layout<T> in the constructor;
 * it builds sprite roots, buttons with colliders and prefabs and wires them into the scene's
 * fields. Ownership of store products is arranged first, through GoogleIAB test hooks and
 * StoreManager.purchaseProduct, then a level is started and run until its scene takes touches.
 * Tests tap sprites at their world positions, run frames until the scene or a level change
 * settles, and check the scene's sprites, the StoreManager state, the PVBaseScene statics and the
 * saved Payload.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static WA2Data;

/// <summary>
/// キャラ選択（ヒロインとモード、アイテムショップ）、PV選択、PV再生
/// レベルの共通部分は Player（Levels.Load）、シーンごとの配置はこのファイルのフィクスチャ
/// </summary>
public class CharaSelectPVTests : LevelTests
{
	public CharaSelectPVTests()
	{
		// 商品一覧のキャッシュ（3時間有効）はシーンをまたいで残る
		const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
		// Both fields are private statics of BaseScene, so they are reached by reflection; the
		// time is passed as 0L because SetValue on a long field throws for a boxed int.
		typeof(BaseScene).GetField("m_OldProductList", flags).SetValue(null, null);
		typeof(BaseScene).GetField("m_OldProductListTime", flags).SetValue(null, 0L);
		// These statics carry the chosen PV, stage and camera mode into the PV level, so they are
		// cleared before every test.
		PVBaseScene.PVNum = PVBaseScene.StageNum = 0;
		PVBaseScene.UserMode = false;
		// One layout per scene type, standing in for the content of that scene's level file.
		Layout<CharaSelectScene>(CharaSelectLayout);
		Layout<PVSelectScene>(PVSelectLayout);
		Layout<PVBaseScene>(PVLayout);
	}

	/// <summary>
	/// Queues the level, lets one Step lay it out, casts the current scene object to T, which
	/// throws if another scene was loaded, then waits until it takes touches.
	/// </summary>
	static T StartLevel<T>(string level) where T : BaseScene
	{
		Application.LoadLevel(level);
		UnityHost.Step();
		var scene = (T)BaseScene.SceneObject;
		RunUntil(() => scene.IsActiveTouch);
		return scene;
	}

	static void Tap(BaseScene scene, Component sprite)
	{
		// The tap hits the sprite's world position as seen through the scene's own camera.
		Levels.Tap(scene.targetCamera, sprite.transform.position);
		UnityHost.Run(10);	// ボタンが元の大きさに戻って通知するまで
	}

	static Payload Payload
	{
		// A property, not a cached field, so each read goes through CoreData.Instance as it is at
		// that moment.
		get { return CoreData.Instance.GetSaveData.GetPayload; }
	}

	/// <summary>テスト自身の購入：ストアに売らせて応答を受け取る（購入情報がセーブされる）</summary>
	static void Own(string productId)
	{
		// The store is told to sell the product, the purchase is made, and the assert checks the
		// event the store queued as a result.
		GoogleIAB.TestSell(productId);
		StoreManager.purchaseProduct(productId);
		Assert.Equal(PurchaseQue.PurchaseEventType.PurchaseSuccessful, StoreManager.Instance.PurchaseQuePick().EvType);
	}

	// ---------------------------------------------------------------- フィクスチャ

	/// <summary>SpriteManager01 とその下のルートスプライト</summary>
	static TouchSprite Root(string name, out SpriteManager01 man, GameObject parent = null)
	{
		// The root is made by the Root overload without an out parameter; its parentManager is
		// handed back as the manager.
		TouchSprite root = Root(name, parent);
		man = root.parentManager;
		return root;
	}

	/// <summary>タップできるスプライト（GUI0、当たり 120x80）</summary>
	static T Button<T>(string name, TouchSprite parent, float x, float y) where T : TouchSprite
	{
		T b = Add<T>(name, parent.gameObject, x, y);
		// Sprite size and collider are both 120x80, so the tap area matches the drawn button.
		b.ChangeSize(120f, 80f);
		b.gameObject.layer = Levels.LayerGUI0;
		b.gameObject.AddComponent<BoxCollider>().size = new Vector3(120f, 80f, 1f);
		if (b is ButtonSprite bs) {
			// A zoom to 1.1 over 0.1 seconds; Tap's 10 frames are 10/60, about 0.17 seconds, so
			// the zoom has finished when Tap returns.
			bs.targetScale = new Vector2(1.1f, 1.1f);
			bs.animTime = 0.1f;
		}
		return b;
	}

	/// <summary>CharaSelect のシーンファイル：6つのルート、モードボタン、キャラ、枠、メッセージ、
	/// ショップ（スクロールリストと商品のプレハブ、コントローラ）、商品データ</summary>
	static void CharaSelectLayout(CharaSelectScene s)
	{
		GameObject g = s.gameObject;
		g.AddComponent<AcClothes>();
		g.AddComponent<AcHeadAccessory>();
		g.AddComponent<AcFaceAccessory>();
		g.AddComponent<AcPVData>();
		g.AddComponent<AcBG2D>();
		g.AddComponent<AcBG3D>();
		g.AddComponent<AcPVEdit>();
		s.m_RootSpriteButton = Root("ButtonMan", out s.m_SpriteManButton);
		string[] modes = { "btn_communicate", "btn_minigame", "btn_pv", "btn_item_shop", "btn_restore" };
		for (int i = 0; i < modes.Length; i++) {
			// i % 2 picks the column and i / 2 the row: i = 0 at (160, -600), i = 3 at (480,
			// -700), i = 4 (btn_restore) at (160, -800).
			Button<ButtonSprite>(modes[i], s.m_RootSpriteButton, 160f + 320f * (i % 2), -600f - 100f * (i / 2));
		}
		s.m_RootSpriteChara = Root("CharaMan", out s.m_SpriteManChara);
		Button<TouchSprite>("chara_setuna", s.m_RootSpriteChara, 464f, -300f);
		Button<TouchSprite>("chara_kazusa", s.m_RootSpriteChara, 176f, -300f);
		// The frame starts over chara_setuna at x 464; tapping chara_kazusa should move it to 176.
		s.m_CharaFrame = Add<TouchSprite>("chara_frame", s.m_RootSpriteChara.gameObject, 464f, -300f);
		s.m_RootSpriteFrame = Root("FrameMan", out s.m_SpriteManFrame);
		Add<TouchSprite>("frame_back", s.m_RootSpriteFrame.gameObject, 320f, -480f);
		s.m_RootSpriteFrame2 = Root("Frame2Man", out s.m_SpriteManFrame2);
		Add<TouchSprite>("frame_top", s.m_RootSpriteFrame2.gameObject, 320f, -100f);
		s.m_RootSpriteWindow = Root("WindowMan", out s.m_SpriteManWindow);
		Button<ButtonSprite>("btn_back", s.m_RootSpriteWindow, 80f, -900f);
		s.m_RootSpriteBG = Root("BGMan", out s.m_SpriteManBG);
		// Found by name later to read the shop message.
		new GameObject("msg_text").AddComponent<SpriteText>();

		// No parent, so the list is a root; its collider is the same 600x600 as its viewable area.
		s.m_scrollListEZGUI = Add<UIScrollList>("ScrollList", null, 320f, -480f);
		s.m_scrollListEZGUI.gameObject.AddComponent<BoxCollider>().size = new Vector3(600f, 600f, 1f);
		s.m_scrollListEZGUI.viewableArea = new Vector2(600f, 600f);
		s.m_scrollListEZGUI.itemSpacing = 10f;
		s.m_ProductItem = ProductItem();
		// Only the lengths are set, 6 and 5; every entry stays null.
		s.m_TexPurchaseBtnList = new Texture[6];
		s.m_TexDisplayBtnList = new Texture[5];
		s.m_ItemShopController = g.AddComponent<ItemShopController>();
		s.m_ItemShopController.parentScene = s;
		// Both controllers sit on the scene object and hold the scene back as their parent.
		ItemViewController view = s.m_ItemViewController = g.AddComponent<ItemViewController>();
		view.ParentScene = s;
		Root("ItemWinMan", out view.m_SpriteManItemWin);
		Root("ItemViewMan", out view.m_SpriteManItemView);
		view.m_ItemViewSprite = ItemView();
	}

	/// <summary>EZ GUIのボタン（当たり 160x80）：タップで script の method を呼ぶ</summary>
	static UIButton EZButton(string name, GameObject parent, float x, float y, MonoBehaviour script, string method)
	{
		UIButton b = Add<UIButton>(name, parent, x, y);
		b.gameObject.AddComponent<BoxCollider>().size = new Vector3(160f, 80f, 1f);
		// Each EZ button gets a MeshRenderer next to its 160x80 collider; the tap calls
		// methodToInvoke on scriptWithMethodToInvoke.
		b.gameObject.AddComponent<MeshRenderer>();
		b.scriptWithMethodToInvoke = script;
		b.methodToInvoke = method;
		return b;
	}

	/// <summary>商品1件のプレハブ（名前・価格の文字、購入ボタン、見るボタン）</summary>
	static GameObject ProductItem()
	{
		var go = new GameObject("ProductItem");
		go.AddComponent<UIListItemContainer>();
		go.AddComponent<SimpleSprite>();
		ProductItemSprite p = go.AddComponent<ProductItemSprite>();
		p.m_ItemBigName = Add<SpriteText>("big", go, 0f, 0f);
		p.m_ItemSmallName = Add<SpriteText>("small", go, 0f, 0f);
		p.m_ItemMoney = Add<SpriteText>("money", go, 0f, 0f);
		p.m_Button = EZButton("buy", go, 180f, 0f, p, "OnClickButton");
		// Made with no target; the ProductItemDisplayButton added next becomes the target, so its
		// OnClickButton runs with parentProductItemSprite pointing at this product.
		p.m_Display = EZButton("display", go, -180f, 0f, null, "OnClickButton");
		ProductItemDisplayButton display = p.m_Display.gameObject.AddComponent<ProductItemDisplayButton>();
		display.parentProductItemSprite = p;
		p.m_Display.scriptWithMethodToInvoke = display;
		// Inactive, so the template gets no frame messages: UnityHost.Step calls them only on
		// components active in the hierarchy.
		go.active = false;
		return go;
	}

	/// <summary>商品の説明のプレハブ（窓、名前・価格の文字、購入ボタン、戻るボタン）。非アクティブの親の下に置き、複製だけが動く</summary>
	static GameObject ItemView()
	{
		var prefabs = new GameObject("ItemViewPrefab");
		// The parent is made inactive first, so ItemView and its children are never active in the
		// hierarchy; the test looks for the copy named "ItemView(Clone)".
		prefabs.active = false;
		ItemViewSprite v = Add<ItemViewSprite>("ItemView", prefabs, 320f, -480f);
		GameObject go = v.gameObject;
		v.m_Window = Add<TouchSprite>("window", go, 0f, 0f);
		v.m_NameText = Add<SpriteText>("name", go, 0f, 0f);
		v.m_MoneyText = Add<SpriteText>("money", go, 0f, 0f);
		v.m_PurchaseBtn = EZButton("buy", go, 0f, -300f, v, "OnClickButton");
		v.m_BackButton = Add<ButtonSprite>("btn_back_mode", go, -200f, -300f);
		return go;
	}

	/// <summary>PVSelect のシーンファイル：商品データ、コントローラ（メニューのタブ、背景2枚、名前、矢印、曲名）、
	/// メニューの下のカメラ・チュートリアルのボタンと戻るボタン（CharaSelect）</summary>
	static void PVSelectLayout(PVSelectScene s)
	{
		GameObject g = s.gameObject;
		g.AddComponent<AcClothes>();
		g.AddComponent<AcHeadAccessory>();
		g.AddComponent<AcFaceAccessory>();
		g.AddComponent<AcBG2D>();
		g.AddComponent<AcBG3D>();
		g.AddComponent<AcPVData>();
		PVSelectController c = s.m_Controller = Add<PVSelectController>("Controller", g, 0f, 0f);
		c.m_RootMenu = Root("MenuMan", out _);
		Transform tabs = Add<TouchSprite>("frame_btn", c.m_RootMenu.gameObject, 0f, 0f).transform;
		string[] names = { "btn_clothes", "btn_headaccessories", "btn_faceaccessories", "btn_background", "btn_music" };
		for (int i = 0; i < names.Length; i++) {
			// Each tab is created under the menu root, then moved under frame_btn; x = 64 + 128 *
			// i gives 64, 192, 320, 448 and 576.
			Button<ButtonSprite>(names[i], c.m_RootMenu, 64f + 128f * i, -850f).transform.parent = tabs;
		}
		Add<TouchSprite>("display_line", c.m_RootMenu.gameObject, 320f, -700f);
		c.m_ArrowLeft = Button<ButtonZoomAnimSprite>("btn_arrow_l", c.m_RootMenu, 60f, -500f);
		c.m_ArrowRight = Button<ButtonZoomAnimSprite>("btn_arrow_r", c.m_RootMenu, 580f, -500f);
		c.m_MusicFrame = Add<TouchSprite>("music_frame", c.m_RootMenu.gameObject, 320f, -200f);
		c.m_Inote = Add<TouchSprite>("inote", c.m_RootMenu.gameObject, 100f, -200f);
		c.m_CoordinateName = Add<SpriteText>("name", c.gameObject, 0f, 0f);
		c.m_CoordinateNum = Add<SpriteText>("num", c.gameObject, 0f, 0f);
		c.m_MusicName = Add<SpriteText>("music_name", c.gameObject, 0f, 0f);
		c.m_RootBG1 = Root("BG1Man", out _);
		// The two backgrounds are 640 apart (x 320 and 960), one default screen width.
		Add<TouchSprite>("BG", c.m_RootBG1.gameObject, 320f, -480f);
		c.m_RootBG2 = Root("BG2Man", out _);
		Add<TouchSprite>("BG", c.m_RootBG2.gameObject, 960f, -480f);
		c.m_Carry = new GameObject("Carry");
		s.m_MainCamera = new GameObject("MainCamera");
		s.m_MainCamera.AddComponent<Camera>();
		TouchSprite buttons = c.m_RootMenu;
		// The scene's own buttons are also placed under the menu root.
		s.m_BackBtn = Button<ButtonSprite>("CharaSelect", buttons, 80f, -40f);
		s.m_CamManualBtn = Button<ButtonSprite>("CamManual", buttons, 200f, -120f);
		s.m_CamAutoBtn = Button<ButtonSprite>("CamAuto", buttons, 440f, -120f);
		s.m_TutorialBtn = Button<ButtonSprite>("Tutorial", buttons, 580f, -40f);
		s.m_TutorialImgObj = Root("TutorialMan", out s.m_TutorialMan).gameObject;
	}

	/// <summary>
	/// Index order matters: PVLayout disables every entry from index 3 on (BtnMove, BtnZoomIn,
	/// BtnZoomOut).
	/// </summary>
	static readonly string[] PVModeButtons = { "BtnNear", "BtnMiddle", "BtnFar", "BtnMove", "BtnZoomIn", "BtnZoomOut" };

	/// <summary>PV のシーンファイル：遷移でBGMをフェードアウト、視点ボタン（移動・ズームは無効で置かれる）と戻るボタン</summary>
	static void PVLayout(PVBaseScene s)
	{
		// This 1-second fade is the last second of the 5 seconds that
		// ThePVSequenceRunsToItsEndAndReturnsToPVSelect expects.
		s.BGMFadeOut = true;
		s.BGMFadeOutTime = 1f;
		s.m_PlayMenuSpriteRoot = Root("PlayMenuMan", out _);
		for (int i = 0; i < PVModeButtons.Length; i++) {
			// x = 60 + 104 * i places the six buttons from 60 to 580 along y -880.
			FAButtonSprite b = Button<FAButtonSprite>(PVModeButtons[i], s.m_PlayMenuSpriteRoot, 60f + 104f * i, -880f);
			if (i >= 3) {
				b.m_btnState = ButtonSprite.ButtonState.Disable;
			}
		}
		Button<TouchSprite>("b_return", s.m_PlayMenuSpriteRoot, 60f, -60f);
	}

	// ---------------------------------------------------------------- CharaSelect

	[Theory]
	[InlineData("btn_communicate", "Communicate")]
	[InlineData("btn_minigame", "TrainingTop")]
	[InlineData("btn_pv", "PVSelect")]
	public void ChoosingAHeroineSetsTheSlotAndAModeLeadsToItsLevel(string button, string level)
	{
		// Only Kazusa's PV 1 is owned, so the PV button is disabled for the default Setuna slot
		// and enabled once Kazusa is chosen.
		Own("pvkazusa_01");
		var scene = StartLevel<CharaSelectScene>("CharaSelect");
		var pv = (ButtonSprite)scene.m_RootSpriteButton.GetSprite("btn_pv");
		// 雪菜（既定のスロット）のPVは持っていない
		Assert.Equal(CharacterType.Setuna, Payload.SaveSlot);
		Assert.Equal(ButtonSprite.ButtonState.Disable, pv.m_btnState);

		Tap(scene, scene.m_RootSpriteChara.GetSprite("chara_kazusa"));

		Assert.Equal(CharacterType.Kazusa, Payload.SaveSlot);
		Assert.Equal(176f, scene.m_CharaFrame.transform.position.x);
		Assert.NotEqual(ButtonSprite.ButtonState.Disable, pv.m_btnState);
		// The play data is empty until a mode is chosen and filled once its level is reached.
		Assert.True(Payload.GetPlayData(CharacterType.Kazusa).IsEmpty());
		Tap(scene, scene.m_RootSpriteButton.GetSprite(button));
		RunUntil(() => UnityHost.LoadedLevel == level);
		Assert.False(Payload.GetPlayData(CharacterType.Kazusa).IsEmpty());
	}

	/// <summary>かずさを選んでアイテムショップを開き、一覧からかずさのPV 1 の商品を返す</summary>
	static ProductItemSprite ShopPV(out CharaSelectScene scene)
	{
		// The SKU's title and price are what the list item shows.
		GoogleIAB.TestAddSku(new GoogleSkuInfo { productId = "pvkazusa_01", title = "届かない恋", price = "￥170" });
		var s = scene = StartLevel<CharaSelectScene>("CharaSelect");
		Tap(s, s.m_RootSpriteChara.GetSprite("chara_kazusa"));
		Tap(s, s.m_RootSpriteButton.GetSprite("btn_item_shop"));
		// Waits for both the list to fill and the scene to take touches again.
		RunUntil(() => s.m_scrollListEZGUI.Count > 0 && s.IsActiveTouch);
		return Item(s.m_scrollListEZGUI, StoreManager.ProductType.PVKazusa, 1);
	}

	/// <summary>一覧の商品（ID が負なら種類の最初のもの）。せつなの商品は並ばない</summary>
	static ProductItemSprite Item(UIScrollList list, StoreManager.ProductType type, int id)
	{
		// Walks every item; any item for Setuna fails the test, and a negative id takes the first
		// item of the type.
		for (int i = 0; i < list.Count; i++) {
			ProductItemSprite item = list.GetItem(i).gameObject.GetComponent<ProductItemSprite>();
			Assert.NotEqual(CharacterType.Setuna, item.m_Info.Charatype);
			if (item.m_Info.productType == type && (id < 0 || item.m_Info.ID == id)) {
				return item;
			}
		}
		return null;
	}

	[Fact]
	public void TheShopListsTheHeroinesProductsAndATappedPurchaseAnsweredUnpaidLeavesTheItemUnowned()
	{
		ProductItemSprite pv = ShopPV(out CharaSelectScene scene);
		Assert.Equal(CharaSelectScene.MSGSceneItemShop, GameObject.Find("msg_text").GetComponent<SpriteText>().Text);
		Assert.Equal("かずさ　ＰＶ", pv.m_ItemBigName.Text);
		Assert.Equal("届かない恋", pv.m_ItemSmallName.Text);
		Assert.Equal("￥170", pv.m_ItemMoney.Text);
		Assert.True(pv.m_Button.controlIsEnabled);
		// PVを持つまでPV機能は買えない
		Assert.False(Item(scene.m_scrollListEZGUI, StoreManager.ProductType.PVEdit, -1).m_Button.controlIsEnabled);

		// No TestSell is set up for this product, so the purchase made by the tap does not leave
		// it owned.
		Tap(scene, pv.m_Button);
		RunUntil(() => scene.IsActiveTouch);

		// PreConnectType records that the last store request was a purchase.
		Assert.Equal(ItemShopController.ConnectType.Purchase, scene.m_ItemShopController.PreConnectType);
		Assert.False(StoreManager.Instance.IsPVKazusa(1));
		Assert.False(pv.IsHave);
		Assert.Equal("￥170", pv.m_ItemMoney.Text);
		Assert.True(scene.m_scrollListEZGUI.controlIsEnabled);
		// After 30 more frames there is still no dialog and the shop still takes touches.
		UnityHost.Run(30);
		Assert.False(scene.IsActiveTouchDialog);
		Assert.True(scene.IsActiveTouch);
	}

	[Fact]
	public void TheDisplayButtonOpensTheItemViewWhoseBuyButtonBuysIt()
	{
		ProductItemSprite pv = ShopPV(out CharaSelectScene scene);

		Tap(scene, pv.m_Display);
		RunUntil(() => GameObject.Find("ItemView(Clone)") != null && scene.IsActiveTouch);
		ItemViewSprite view = GameObject.Find("ItemView(Clone)").GetComponent<ItemViewSprite>();
		Assert.Equal("届かない恋", view.m_NameText.Text);
		Assert.False(pv.m_Button.GetComponent<BoxCollider>().enabled);	// 一覧は止まる
		// The sale is set up only now, so only the view's buy button can account for the purchase.
		GoogleIAB.TestSell("pvkazusa_01");
		Tap(scene, view.m_PurchaseBtn);

		Assert.True(StoreManager.Instance.IsPVKazusa(1));
		Assert.True(view.IsHave);
		Assert.Equal(ProductItemSprite.MSGPurchased, view.m_MoneyText.Text);
	}

	[Fact]
	public void APurchaseTimeOutShowsItsMessageAndTheShopTakesTouchesAgain()
	{
		ProductItemSprite pv = ShopPV(out CharaSelectScene scene);
		// Set before the tap so the purchase request gets no answer from the store.
		GoogleIAB.TestSilent();

		Tap(scene, pv.m_Button);
		Dialog dialog = scene.DlgMan.GetDialogObject().GetComponent<Dialog>();
		// Seconds become frames at 60 a second, plus 60 frames, one second past the timeout.
		UnityHost.Run((int)(BaseScene.m_ProductTimeOutSec * 60f) + 60);

		Assert.Equal(BaseScene.MSGIAPTimeOut, dialog.m_textSprite.Text);
		Tap(scene, dialog.m_yesButtonCenter);
		RunUntil(() => scene.IsActiveTouch);
		Assert.True(pv.m_Button.GetComponent<BoxCollider>().enabled);
		Assert.False(StoreManager.Instance.IsPVKazusa(1));
	}

	// ---------------------------------------------------------------- PVSelect

	[Fact]
	public void ChoosingCostumeStageAndMusicThenCamAutoStartsThePVWithThemSaved()
	{
		// PV 2, stage 2 and Kazusa's costume 2 are owned, so one right arrow on each tab moves
		// that choice from 1 to 2.
		foreach (string id in new[] { "pvkazusa_01", "pvkazusa_02", "bg3d_02", "clotheskazusa_02" }) {
			Own(id);
		}
		Started(CharacterType.Kazusa);	// キャラ選択でかずさを選んで来た
		var scene = StartLevel<PVSelectScene>("PVSelect");
		PVSelectController c = scene.m_Controller;
		Assert.Equal("届かない恋", c.m_MusicName.Text);

		foreach (string tab in new[] { "btn_clothes", "btn_background", "btn_music" }) {
			Tap(scene, c.m_RootMenu.GetSprite(tab));
			Tap(scene, c.m_ArrowRight);
			RunUntil(() => scene.IsActiveTouch);
		}
		// The music tab's arrow changed the song from PV 1's to PV 2's.
		Assert.Equal("Im fallin in love", c.m_MusicName.Text);
		Tap(scene, scene.m_CamAutoBtn);
		RunUntil(() => UnityHost.LoadedLevel == "PV");

		Assert.Equal(2, PVBaseScene.PVNum);
		Assert.Equal(2, PVBaseScene.StageNum);
		Assert.False(PVBaseScene.UserMode);
		Assert.Equal(2, CoreData.Instance.GetSelectPVNum(CharacterType.Kazusa));
		// Reloading the save from storage shows the costume was saved, not just held in memory.
		SaveData.Instance.Load();
		Assert.Equal(2, Payload.GetPlayData(CharacterType.Kazusa).Costume);
	}

	// ---------------------------------------------------------------- PV

	/// <summary>PVSelect から（かずさ、PV 1 か pv、ステージ 2、カメラの編集あり／なし）</summary>
	static PVBaseScene StartPV(bool userMode, int pv = 1)
	{
		Started(CharacterType.Kazusa);
		// Sets the statics that PVSelect would set before loading the PV level.
		PVBaseScene.PVNum = pv;
		PVBaseScene.StageNum = 2;
		PVBaseScene.UserMode = userMode;
		Application.LoadLevel("PV");
		UnityHost.Step();
		var scene = (PVBaseScene)BaseScene.SceneObject;
		// Waits until the scene is in its Main mode and taking touches.
		RunUntil(() => scene.m_Mode == PVBaseScene.PVSceneMode.Main && scene.IsActiveTouch);
		return scene;
	}

	[Fact]
	public void ThePVSequenceRunsToItsEndAndReturnsToPVSelect()
	{
		PVBaseScene scene = StartPV(false);
		float start = Time.time;
		TouchSprite title = GameObject.Find("title_bg").GetComponent<TouchSprite>();

		// k01: 0.5秒でタイトル表示、1.5秒で消す、3秒でBGM停止と END（1秒後に終わり、BGMを1秒でフェードアウトして遷移）
		Assert.False(title.IsDraw);
		RunUntil(() => title.IsDraw);
		// 0.45 to 0.55 seconds is about three frames either side of 0.5 seconds.
		Assert.InRange(Time.time - start, 0.45f, 0.55f);
		RunUntil(() => UnityHost.LoadedLevel == "PVSelect");

		// Title at 0.5 s, END at 3 s, the end 1 s later and a 1 s BGM fade: 3 + 1 + 1 = 5 s,
		// within 4.9 to 5.2.
		Assert.InRange(Time.time - start, 4.9f, 5.2f);
		// 続けて再生する PV 2 は自分のカメラを読む
		StartPV(false, 2);
		// The PV 2 run must have created its own camera object.
		Assert.NotNull(GameObject.Find("PVCam02_01A"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ACameraButtonPicksItsCameraAndTheMoveAndZoomOnesWorkOnlyWithThePaidPVEditItems(bool bought)
	{
		// PVLayout places BtnMove and BtnZoomIn disabled; with these two items owned the scene
		// should turn them to Normal.
		if (bought) {
			Own("pvedit_01");
			Own("pvedit_04");
		}
		PVBaseScene scene = StartPV(true);
		TouchSprite menu = scene.m_PlayMenuSpriteRoot;
		var state = ButtonSprite.ButtonState.Disable;
		Assert.Equal(bought ? ButtonSprite.ButtonState.Normal : state, ((ButtonSprite)menu.GetSprite("BtnMove")).m_btnState);
		Assert.Equal(bought ? ButtonSprite.ButtonState.Normal : state, ((ButtonSprite)menu.GetSprite("BtnZoomIn")).m_btnState);
		// BtnNear is never placed disabled, so it works with or without the items.
		Assert.NotEqual(state, ((ButtonSprite)menu.GetSprite("BtnNear")).m_btnState);

		// The camera buttons live in a copy of the PVEditV6 prefab.
		PVEdit edit = GameObject.Find("PVEditV6(Clone)").GetComponent<PVEdit>();
		TouchSprite cams = edit.m_SpriteRoot;

		Tap(scene, menu.GetSprite("BtnMove"));

		Assert.Equal(bought ? PVEdit.EditCameraMode.Move : PVEdit.EditCameraMode.None, PVEdit.NowEditCamera);
		// Without the items the Move tap leaves the camera mode None and its camera buttons
		// hidden.
		Assert.Equal(bought, cams.GetSprite("Btn101").IsDraw);
		if (bought) {
			Tap(scene, cams.GetSprite("Btn101"));
			Assert.Equal(101, edit.MoveCameraID);
			Tap(scene, menu.GetSprite("BtnZoomIn"));
			Tap(scene, cams.GetSprite("BtnZoomInCam107"));
			Assert.Equal(107, edit.ZoomCameraID);
			Assert.Equal(PVEdit.PVEditMode.Free, edit.GetMenu());
		}
		// 近：固定カメラを選ぶとメニューが閉じる
		Tap(scene, menu.GetSprite("BtnNear"));
		// Choosing a fixed camera sets FixCameraID, drops the camera mode to None and hides the
		// buttons.
		Assert.Equal(PVEdit.EditCameraMode.Near, PVEdit.NowEditCamera);
		Tap(scene, cams.GetSprite("BtnCam03"));
		Assert.Equal(3, edit.FixCameraID);
		Assert.Equal(PVEdit.EditCameraMode.None, PVEdit.NowEditCamera);
		Assert.False(cams.GetSprite("BtnCam03").IsDraw);
		// 遠：キャンセルで閉じる
		Tap(scene, menu.GetSprite("BtnFar"));
		// The far menu shows its camera buttons; Cancel closes it and puts the edit back in Free
		// mode.
		Assert.True(cams.GetSprite("BtnCam01").IsDraw);
		Tap(scene, cams.GetSprite(PVEdit.strBTNCancel));
		Assert.Equal(PVEdit.PVEditMode.Free, edit.GetMenu());
		Assert.False(cams.GetSprite("BtnCam01").IsDraw);
	}
}

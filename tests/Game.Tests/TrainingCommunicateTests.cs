/*
 * Drives the TrainingTop list, the Training00 and Training01 mini games, Communicate and
 * Coordinate through UnityHost, and checks the values each one writes to CoreData, GameData and
 * the save. The constructor registers prefab factories in UnityHost.Prefabs and a layout callback
 * per scene type; the layouts then fill the fields a scene file would hold and ask Resources.Load
 * for the same prefab keys. Each test seeds save or static state, loads a level with Scene<T>,
 * advances frames with RunUntil or UnityHost.Run, taps through Levels.Tap, and reloads SaveData to
 * prove a value reached storage rather than only memory. Dispose removes exactly the prefab keys
 * the constructor added before handing off to the base class.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// ミニゲーム選択（TrainingTop）、ダンスのミニゲーム（Training00）、着替え（Coordinate）、コミュニケーション（Communicate）
/// レベルは Player（Unityのプレイヤーの代役）で作り、各シーンがシーンファイルで持つ値はここで足す
/// </summary>
public class TrainingCommunicateTests : LevelTests
{
	/// <summary>
	/// Prefabs are registered before any layout runs, because MiniGameLayout and TrainingTopLayout
	/// load them by these same key strings.
	/// </summary>
	public TrainingCommunicateTests()
	{
		UnityHost.Prefabs[Ball] = MakeBall;
		UnityHost.Prefabs[Popup] = () => Add<PopupGameValueSprite>("popup", null).gameObject;
		for (int i = 0; i < 4; i++) {
			// The rank key is built from the GameRank value's enum name for 0 to 3, so the clone
			// names checked later follow the enum's names. `name` is declared inside the loop, so
			// each lambda captures its own copy rather than the last one.
			string name = "Rank" + (GameRank)i;
			UnityHost.Prefabs["Fixture/" + name] = () => Add<RankImgSprite>(name, null).gameObject;
		}
		UnityHost.Prefabs[ScrollItem] = MakeScrollItem;
		// Each Layout call supplies the values a scene of that type would otherwise read from its
		// scene file.
		Layout<Training00Scene>(Training00Layout);
		Layout<Training01Scene>(Training01Layout);
		Layout<CommunicateScene>(CommunicateLayout);
		Layout<CoordinateScene>(CoordinateLayout);
		Layout<MiniGameSelectScene>(TrainingTopLayout);
	}

	/// <summary>
	/// UnityHost state is static and shared across the serial test run, so any key left here would
	/// still resolve in other test classes.
	/// </summary>
	public override void Dispose()
	{
		foreach (string key in new[] { Ball, Popup, ScrollItem }) {
			UnityHost.Prefabs.Remove(key);
		}
		for (int i = 0; i < 4; i++) {
			UnityHost.Prefabs.Remove("Fixture/Rank" + (GameRank)i);
		}
		base.Dispose();
	}

	const string Ball = "Fixture/MiniGameBall", Popup = "Fixture/Popup", ScrollItem = "Fixture/ScrollItem";

	/// <summary>
	/// One Step lets the load happen and BaseScene.SceneObject be set. The cast throws if the level
	/// holds a different scene type.
	/// </summary>
	static T Scene<T>(string level) where T : BaseScene
	{
		Application.LoadLevel(level);
		UnityHost.Step();
		return (T)BaseScene.SceneObject;
	}

	// ---- 部品 ----

	/// <summary>マネージャー（マテリアル付き）の下の、名前の付いたルートスプライト</summary>
	static TouchSprite Root(BaseScene scene, string name)
	{
		// Builds a manager called name + "Man" under the scene object, with a root sprite called
		// `name` beneath it, so Root(s, "menu") yields "menuMan" and "menu".
		return Root(name + "Man", scene.gameObject, name);
	}

	/// <summary>タップできるボタン（レイヤーGUI0、コライダー付き）</summary>
	static T Button<T>(string name, TouchSprite root, float x, float y) where T : ButtonSprite
	{
		// The 120×80 sprite size matches the collider, and the GUI0 layer plus collider make the
		// button reachable by Levels.Tap at its own position.
		T b = Add<T>(name, root.gameObject, x, y);
		b.ChangeSize(120f, 80f);
		b.animTime = 0.1f;
		b.gameObject.layer = Levels.LayerGUI0;
		b.gameObject.AddComponent<BoxCollider>().size = new Vector3(120f, 80f, 1f);
		return b;
	}

	static void Tap(BaseScene scene, Component target)
	{
		Levels.Tap(scene.targetCamera, target.transform.position);
		// Returns only after the button's action has started, so callers can assert on its effect
		// straight away.
		UnityHost.Run(15);	// ボタンは戻りのアニメーションが終わってから働く
	}

	// ---- TrainingTop ----

	/// <summary>リストの項目：コンテナの最初の子がボタン（項目の情報・当たり判定）、その下に説明の文字</summary>
	static UnityEngine.Object MakeScrollItem()
	{
		// The test reaches the UIListButton through GetChild(0) and the description through
		// Find("info_text"), so the button must stay the first child and the text must sit beneath
		// it.
		var item = new GameObject("item");
		item.AddComponent<UIListItemContainer>();
		var button = new GameObject("button");
		button.transform.parent = item.transform;
		button.AddComponent<TTItemInfo>();
		button.AddComponent<UIListButton>();
		button.AddComponent<BoxCollider>().size = new Vector3(400f, 80f, 1f);
		var info = new GameObject("info_text");
		info.transform.parent = button.transform;
		info.AddComponent<SpriteText>();
		return item;
	}

	/// <summary>TrainingTopのシーンファイル：5つのルートスプライトとマネージャー、チュートリアルのボタンと画像（全面、リストの手前）、リスト、項目のプレハブ、3D背景の商品、WPの文字</summary>
	static void TrainingTopLayout(MiniGameSelectScene s)
	{
		s.gameObject.AddComponent<AcBG3D>();
		s.m_RootSpriteCmn = Root(s, "cmn");
		s.m_RootSpriteMenu = Root(s, "menu");
		s.m_RootSpriteMenu2 = Root(s, "menu2");
		s.m_RootSpriteTutorial = Root(s, "tutorial");
		s.m_RootSpriteBG = Root(s, "bg");
		// Each manager is taken from its root's parentManager, so each manager field stays paired
		// with the root built for it.
		s.m_SpriteManCmn = s.m_RootSpriteCmn.parentManager;
		s.m_SpriteManMenu = s.m_RootSpriteMenu.parentManager;
		s.m_SpriteManMenu2 = s.m_RootSpriteMenu2.parentManager;
		s.m_SpriteManTutorial = s.m_RootSpriteTutorial.parentManager;
		s.m_SpriteManBG = s.m_RootSpriteBG.parentManager;
		s.m_TutorialImg = Add<TouchSprite>("tutorial_img", s.m_RootSpriteTutorial.gameObject, 320f, -480f);
		// The full-screen collider at a nearer z covers every list item, so a tap on a list button
		// while the image is shown lands on the image. The test relies on this when its tap closes
		// the tutorial instead of starting a game.
		s.m_TutorialImg.transform.localPosition += new Vector3(0f, 0f, -1f);	// リストの手前
		s.m_TutorialImg.gameObject.layer = Levels.LayerGUI0;
		s.m_TutorialImg.gameObject.AddComponent<BoxCollider>().size = new Vector3(640f, 960f, 1f);
		Button<ButtonSprite>("btn_tutorial", s.m_RootSpriteMenu, 580f, -40f);
		Transform item = ((GameObject)Resources.Load(ScrollItem)).transform;
		// The same prefab serves both item kinds.
		s.m_ScrollItemPrefabs = new[] { item, item };
		s.m_UIScrollList = Add<UIScrollList>("list", s.gameObject, 320f, -480f);
		s.m_UIScrollList.viewableArea = new Vector2(400f, 800f);
		s.m_UIScrollList.itemSpacing = 10f;
		// The test finds this text by its name with GameObject.Find.
		new GameObject("wp_now").AddComponent<SpriteText>().transform.parent = s.transform;
	}

	[Fact]
	public void TrainingTopListsTheGamesOpenByWPAndATrainingItemLeadsToTraining00()
	{
		// WP is saved before the level loads, so the scene reads 5000 from the save.
		SaveData.Instance.GetPayload.WP = 5000;
		SaveData.Instance.Save();
		var scene = Scene<MiniGameSelectScene>("TrainingTop");
		RunUntil(() => scene.IsActiveTouch);

		Assert.Equal("WP 5000", GameObject.Find("wp_now").GetComponent<SpriteText>().Text);
		// Eight games are listed; index 1 shows "1" and, when chosen, sets TrainingNo to 2.
		Assert.Equal(8, scene.m_UIScrollList.Count);
		UIListButton[] buttons = new UIListButton[8];
		for (int i = 0; i < 8; i++) {
			buttons[i] = scene.m_UIScrollList.GetItem(i).transform.GetChild(0).GetComponent<UIListButton>();
		}
		Assert.Equal("1", buttons[1].Text);
		Assert.True(buttons[1].controlIsEnabled);
		Assert.False(buttons[2].controlIsEnabled);	// トレーニング3はWP10000から
		Assert.Equal("WP 10000", buttons[2].transform.Find("info_text").GetComponent<SpriteText>().Text);
		// Index 3 is a PV entry, disabled because nothing has been bought.
		Assert.False(buttons[3].controlIsEnabled);	// PVは買っていない
		Assert.Equal(MiniGameSelectScene.MSGNoPurchesed, buttons[3].transform.Find("info_text").GetComponent<SpriteText>().Text);

		// チュートリアルの画像を押すと閉じるだけで、下の項目は始まらない
		Tap(scene, scene.m_RootSpriteMenu.GetSprite("btn_tutorial"));
		Assert.True(scene.m_TutorialImg.IsDraw);
		Tap(scene, buttons[1]);
		Assert.False(scene.m_TutorialImg.IsDraw);
		Assert.True(scene.IsActiveTouch);
		// Calls Levels.Tap directly because RunUntil already waits for the level change, so the
		// fixed 15-frame wait is not needed.
		Levels.Tap(scene.targetCamera, buttons[1].transform.position);
		RunUntil(() => UnityHost.LoadedLevel == "Training00");
		Assert.Equal(MiniGameType.Training, Training00Scene.MGType);
		Assert.Equal(2, Training00Scene.TrainingNo);
	}

	// ---- Training00 ----

	/// <summary>ミニゲームのボタン：当たり判定とPerfect・リングの子スプライト</summary>
	static UnityEngine.Object MakeBall()
	{
		// isMultiTouch, the GUI0 layer and a collider make the ball tappable. The Perfect and ring
		// sprites are assigned to the fields the ball uses.
		MiniGameBallSprite ball = Add<MiniGameBallSprite>("ball", null);
		ball.isMultiTouch = true;
		ball.gameObject.layer = Levels.LayerGUI0;
		ball.gameObject.AddComponent<BoxCollider>();
		ball.m_PerfectSprite = Add<TouchSprite>("perfect", ball.gameObject);
		ball.m_RingSprite = Add<TouchSprite>("ring", ball.gameObject);
		return ball.gameObject;
	}

	/// <summary>Training00のシーンファイル：メニュー・結果のスプライトとボタン、譜面（タップ1つ）、ランク別WP</summary>
	static void Training00Layout(Training00Scene t)
	{
		// The controller is created with `new` and handed to the scene, not added as a component.
		var c = new TrainingMiniGameController();
		t.m_Controller = c;
		t.m_AudioSourceSE10 = MiniGameLayout(t, c);
		// One score holding a single tap at 0.5 s at screen centre; the end motion comes at 1.5 s,
		// the end voice at 2 s and the game end at 3 s.
		c.m_TrainingScores = new[] { new BaseMiniGameController.GameScore {
			m_Buttons = new[] { new BaseMiniGameController.ButtonScore { time = 0.5f, type = MiniGameButtonType.Tap, num = 1, pos = new Vector3(320f, -480f, 0f) } },
			m_EndMotionTime = 1.5f, m_EndVoiceTime = 2f, m_GameEndTime = 3f } };
		// Rank WP for training ID 1. The rank-S result in the Training00 test awards 40, the
		// fourth entry.
		c.m_WPData.m_TrainingWP = new[] { new MiniGameWPDataItem { m_ID = 1, m_RankWP = new[] { 10, 20, 30, 40 } } };
		c.m_DanceSpeedWait = new[] { 1f };
		c.m_DanceSpeedRhythm = new[] { 1f };
	}

	/// <summary>Training00・01のシーンファイルに共通：シーンの名前、メニュー・結果のスプライトとボタン、プレハブ、ボタンの時間とUV、WPのデータ</summary>
	static AudioSource MiniGameLayout(BaseScene t, BaseMiniGameController c)
	{
		t.gameObject.name = "Scene";	// MiniGameBallSprite が名前で探す
		c.parentScene = t;
		c.m_MenuTextureName = "2D_01A_game_menu";
		c.m_RootSpriteMenu = Root(t, "menu");
		c.m_RootSpriteComboMenu = Root(t, "combo");
		c.m_RootSpriteFilter = Root(t, "filter");
		c.m_RootSpriteResult = Root(t, "result");
		c.m_RootSpriteBG = Root(t, "bg");
		c.m_SpriteManBG = c.m_RootSpriteBG.parentManager;
		c.m_BackButton = Button<ButtonSprite>("btn_back", c.m_RootSpriteMenu, 60f, -60f);
		string[] results = { "btn_retry", "btn_situation", "btn_game" };
		for (int i = 0; i < results.Length; i++) {
			// The result buttons are laid out at y = -700, -800 and -900.
			Button<ButtonSprite>(results[i], c.m_RootSpriteResult, 320f, -700f - 100f * i);
		}
		c.m_ButtonPrefab = (GameObject)Resources.Load(Ball);
		c.m_PopupPrefab = (GameObject)Resources.Load(Popup);
		c.m_RankImgPrefabs = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			c.m_RankImgPrefabs[i] = (GameObject)Resources.Load("Fixture/Rank" + (GameRank)i);
		}
		// With five states of 0.3 s each, Bad1 and Good1 cover the first 0.6 s, so Perfect runs
		// from 0.6 s to 0.9 s after the ball appears.
		c.m_ButtonStateTimes = new[] { 0.3f, 0.3f, 0.3f, 0.3f, 0.3f };	// タップ1: Bad1, Good1, Perfect, Good2, Bad2
		// The UV arrays are only sized, so every Rect stays at its default.
		c.m_ButtonUV = new Rect[4];
		c.m_PerfectUV = new Rect[1];
		c.m_RingUV = new Rect[1];
		c.m_WPData = t.gameObject.AddComponent<MinigameWPData>();
		// The caller stores the returned source as m_AudioSourceSE10.
		return t.gameObject.AddComponent<AudioSource>();
	}

	[Fact]
	public void Training00RunsFromStartToResultATapOnTimeScoresRankSAndItsWPWithKazusasVoices()
	{
		Started(WA2Data.CharacterType.Kazusa);
		// These static fields carry the choice the TrainingTop list makes, as its test shows, so
		// they are set before the level loads.
		Training00Scene.MGType = MiniGameType.Training;
		Training00Scene.TrainingNo = 1;
		var scene = Scene<Training00Scene>("Training00");
		TrainingMiniGameController c = scene.m_Controller;

		RunUntil(() => Voice() != null);
		Assert.Matches("VO_01A_k140[5-7]", Voice());	// 開始のボイスは3つから
		RunUntil(() => c.m_RootSpriteComboMenu.GetComponentInChildren<MiniGameBallSprite>() != null);
		// The back button accepts touch while the game is running.
		Assert.True(c.m_BackButton.IsTouch);
		MiniGameBallSprite ball = c.m_RootSpriteComboMenu.GetComponentInChildren<MiniGameBallSprite>();
		UnityHost.Run(44);	// Bad1・Good1（0.6秒）の後のPerfectの中ほど（タップは押した時に判定）
		Tap(scene, ball);
		RunUntil(() => Voice() == "VO_01A_k1404");	// ランクSのボイス
		RunUntil(() => c.m_RootSpriteResult.GetComponentInChildren<RankImgSprite>() != null);

		// The clone name is the prefab key's last part plus "(Clone)".
		Assert.Equal("RankRANK_S(Clone)", c.m_RootSpriteResult.GetComponentInChildren<RankImgSprite>().name);
		// 40 is the fourth rank-WP entry for ID 1.
		Assert.Equal(40, CoreData.Instance.WP);
		// The back button is off once the result shows.
		Assert.False(c.m_BackButton.IsTouch);
		Tap(scene, c.m_RootSpriteResult.GetSprite("btn_situation"));
		RunUntil(() => UnityHost.LoadedLevel == "TrainingTop");
		// Reloading reads the stored payload, so the assert proves the save happened on leaving.
		SaveData.Instance.Load();
		Assert.Equal(40, SaveData.Instance.GetPayload.WP);	// 出る時にセーブする
	}

	/// <summary>鳴っているボイスのクリップ名（なければ null）</summary>
	static string Voice()
	{
		// GameObject.Find returns only one match, so if several OneShot clones exist only one of
		// them is checked.
		GameObject shot = GameObject.Find("OneShot(Clone)");
		// A non-voice one-shot or one that is not playing counts as no voice.
		AudioSource audio = shot != null && shot.GetComponent<OneShot>().isVoice ? shot.GetComponent<AudioSource>() : null;
		return audio != null && audio.isPlaying ? audio.clip.name : null;
	}

	// ---- Training01 ----

	/// <summary>Training01のシーンファイル：遷移でBGMをフェードアウト（消えるまで次のシーンを待つ）、Training00と同じ部品、
	/// PV 1の譜面（ボタンなし、PVより先に終わる）とランク別WP</summary>
	static void Training01Layout(Training01Scene t)
	{
		// The BGM fades out over 1 s on transition, and the next scene waits for it.
		t.BGMFadeOut = true;
		t.BGMFadeOutTime = 1f;
		var c = new PVMiniGameController();
		t.m_Controller = c;
		t.m_AudioSourceSE10 = MiniGameLayout(t, c);
		// No buttons, and the game ends at 2 s.
		c.m_PVScores = new[] { new BaseMiniGameController.GameScore { m_Buttons = new BaseMiniGameController.ButtonScore[0], m_GameEndTime = 2f } };
		// PV rank WP for ID 1. The test gets 50, the first entry.
		c.m_WPData.m_PVWP = new[] { new MiniGameWPDataItem { m_ID = 1, m_RankWP = new[] { 50, 60, 70, 80 } } };
	}

	[Fact]
	public void Training01PlaysThePVWithTheGameThenShowsTheResultAwardsItsWPAndSavesOnLeaving()
	{
		// TrainingTopのPV 1の項目から（かずさ、ステージ1）
		Started(WA2Data.CharacterType.Kazusa);
		Training01Scene.MGType = MiniGameType.PV;
		Training01Scene.TrainingNo = Training01Scene.PVNum = Training01Scene.StageNum = 1;
		// Time.time is read before loading so the elapsed time includes the load.
		float start = Time.time;
		var scene = Scene<Training01Scene>("Training01");
		PVMiniGameController c = scene.m_Controller;

		RunUntil(() => c.m_RootSpriteResult.GetComponentInChildren<RankImgSprite>() != null);

		// 読み込み（約0.6秒）の後、ゲームは2秒で終わってもPV（k01：3秒でEND、その1秒後まで）を待つ
		Assert.InRange(Time.time - start, 4.4f, 4.8f);
		Assert.Equal(50, CoreData.Instance.WP);
		Tap(scene, c.m_RootSpriteResult.GetSprite("btn_situation"));
		RunUntil(() => UnityHost.LoadedLevel == "TrainingTop");
		SaveData.Instance.Load();
		Assert.Equal(50, SaveData.Instance.GetPayload.WP);
	}

	// ---- Communicate ----

	/// <summary>Communicateのシーンファイル：コックピット（メニュー・隠しメニュー・会話ウィンドウ・背景・日時と会話の文字）と全画面のタッチ</summary>
	static void CommunicateLayout(CommunicateScene s)
	{
		s.m_MainCamera = new GameObject("MainCamera");
		s.m_MainCamera.transform.parent = s.transform;
		var k = new GameObject("Cockpit").AddComponent<CommunicateCockpit>();
		k.transform.parent = s.transform;
		s.m_Cockpit = k;
		k.m_MenuRootSprite = Root(s, "menu");
		k.m_MenuHideRootSprite = Root(s, "menuHide");
		// This must be set before the loop, which reads root.isDraw to place the hidden menu's
		// buttons at y = -900 and hide them, while the visible menu's go to y = -60.
		k.m_MenuHideRootSprite.isDraw = false;
		foreach (TouchSprite root in new[] { k.m_MenuRootSprite, k.m_MenuHideRootSprite }) {
			Add<TouchSprite>("week", root.gameObject);
			string[] names = { "b_win", "b_clothes", "b_return" };
			for (int i = 0; i < names.Length; i++) {
				// The three buttons sit at x = 100, 250 and 400.
				Button<ButtonSprite>(names[i], root, 100f + 150f * i, root.isDraw ? -900f : -60f).isDraw = root.isDraw;
			}
		}
		k.m_TalkRootSprite = Root(s, "talk");
		Add<TouchSprite>("Name", k.m_TalkRootSprite.gameObject);
		Add<TouchSprite>("TalkWindow", k.m_TalkRootSprite.gameObject);
		k.m_BGRootSprite = Root(s, "bg");
		// Index 2, "Text", is the line the tests read for dialogue.
		k.m_DispCTRLTexts = new SpriteText[3];
		string[] texts = { "Date", "Time", "Text" };
		for (int i = 0; i < texts.Length; i++) {
			k.m_DispCTRLTexts[i] = new GameObject(texts[i]).AddComponent<SpriteText>();
			k.m_DispCTRLTexts[i].transform.parent = k.transform;
		}
		var window = new GameObject("TalkWindowMan");
		window.transform.parent = k.transform;
		Animation anim = window.AddComponent<Animation>();
		foreach (string clip in new[] { "TalkWindowOpen", "TalkWindowClose" }) {
			// Both window clips are 0.25 s long and named as added.
			anim.AddClip(new AnimationClip { name = clip, length = 0.25f }, clip);
		}
		k.m_TalkWindowMan = window.AddComponent<TalkWindowMan>();
		k.m_EffectParent = k.transform;
		k.m_EfeTouchEventColor = new Color[3];
		TouchPad(s);
	}

	/// <summary>全画面の MultiTouchCtrl（シーンのリスナーが TouchControl に渡す）</summary>
	static void TouchPad(BaseScene s)
	{
		MultiTouchCtrl pad = Add<MultiTouchCtrl>("MultiTouchCtrl", s.gameObject, 320f, -480f);
		// A z of 5 puts the pad behind the buttons, so a button's collider takes the tap and the
		// pad gets taps elsewhere.
		pad.transform.localPosition = new Vector3(320f, -480f, 5f);	// ボタンより奥
		pad.gameObject.layer = Levels.LayerGUI0;
		pad.gameObject.AddComponent<BoxCollider>().size = new Vector3(640f, 960f, 1f);
		// eventData is a component on the pad's own object.
		pad.eventData = pad.gameObject.AddComponent<EventMultiTouchCtrl>();
	}

	[Fact]
	public void CommunicateShowsTheHeroineATouchPlaysATalkThatMovesFavorabilityAndWPAndReturnGoesToCharaSelect()
	{
		Started(WA2Data.CharacterType.Setuna);
		var scene = Scene<CommunicateScene>("Communicate");
		UnityHost.Step();	// Initialize：キャンペーンのサーバーはこのマシン上（ファイルが無いので通信エラー）
		scene.GetComponent<EvCountdownNet>().serverURL = "file://" + System.IO.Path.Combine(UnityHost.PersistentDataPath, "campaign.html");
		RunUntil(() => scene.IsActiveTouch);
		Assert.True(scene.MainActor().IsReady);
		Assert.Equal(WA2Actress.FacialExpressionType.Impassivity, scene.MainActor().Expression);	// 好感度1500（レベル2）の顔
		Talk(scene, DateTime.Now.Hour + "時");	// 入室時の時間帯の会話（1日なら記念日の後）
		float favorable = GameData.Instance.Favorable;
		int wp = CoreData.Instance.WP;

		// The fixed seed makes the draw predictable for the assertions below.
		UnityEngine.Random.seed = 1;	// 応援・衣装別の抽選は外れる
		Levels.Tap(scene.targetCamera, new Vector3(320f, -480f, 0f));
		SpriteText text = scene.m_Cockpit.m_DispCTRLTexts[2];
		// Text index 2 shows the tap talk "タップ" once the tap is handled.
		RunUntil(() => text.Text == "タップ");

		// The tap talk adds 10 favorability and 5 WP.
		Assert.Equal(favorable + 10, GameData.Instance.Favorable);
		Assert.Equal(wp + 5, CoreData.Instance.WP);
		// The return button only accepts touch after the talk window has closed.
		RunUntil(() => !scene.m_Cockpit.TalkWindowEnable && scene.m_Cockpit.m_MenuRootSprite.GetSprite("b_return").IsTouch);
		Tap(scene, scene.m_Cockpit.m_MenuRootSprite.GetSprite("b_return"));
		Dialog dialog = scene.DlgMan.GetDialogObject().GetComponent<Dialog>();
		RunUntil(() => dialog.Status == DialogState.Opened);
		Assert.Equal(BaseScene.MSGCommunicateExit, dialog.Text);
		Tap(scene, dialog.m_yesButtonLeft);
		RunUntil(() => UnityHost.LoadedLevel == "CharaSelect");
		SaveData.Instance.Load();
		// The +5 WP is only in the reloaded save if leaving saved it.
		Assert.Equal(wp + 5, SaveData.Instance.GetPayload.WP);
	}

	/// <summary>セリフが出て、キャラのボイス（空のクリップ）が鳴り、会話が終わる（次の会話が始まるか窓が閉じる）</summary>
	static void Talk(CommunicateScene scene, string text)
	{
		SpriteText shown = scene.m_Cockpit.m_DispCTRLTexts[2];
		RunUntil(() => shown.Text == text);
		// The character letter is taken by the enum's integer value, so only values 0 and 1 index
		// the two-letter string.
		Assert.StartsWith("VO_01A_" + "sk"[(int)GameData.Instance.PlayCharacter], Voice());	// せつなは s、かずさは k
		// A talk ends when the text changes to the next talk or the window closes.
		RunUntil(() => shown.Text != text || !scene.m_Cockpit.TalkWindowEnable);
	}

	/// <summary>マウスで右へ払う（0.05秒で240ドット）</summary>
	static void Flick()
	{
		// Two presses, then a release at the far point, give a rightward drag of 240 dots.
		Parts.Press(200f, 480f);
		Parts.Press(440f, 480f);
		Parts.Release(440f, 480f);
	}

	[Theory]
	[InlineData(WA2Data.CharacterType.Setuna, 0, "好感度ゼロのタッチ", "お別れ1")]
	[InlineData(WA2Data.CharacterType.Kazusa, 1500, "フリック", "お別れ2")]
	public void CommunicatePlaysTheEnteringTouchComboCheerAndFarewellTalksOfEachHeroine(WA2Data.CharacterType chara, int favorable, string flick, string farewell)
	{
		// Favorability is saved before the level loads, so the scene reads it.
		Started(chara).Favorable = favorable;
		SaveData.Instance.Save();
		string campaign = Path.Combine(UnityHost.PersistentDataPath, "campaign.html");
		// The file's content is what the countdown request reads as the campaign ID.
		File.WriteAllText(campaign, "1");	// キャンペーン中（ID1）
		var scene = Scene<CommunicateScene>("Communicate");
		UnityHost.Step();
		scene.GetComponent<EvCountdownNet>().serverURL = "file://" + campaign;
		DateTime now = DateTime.Now;
		EvDateTalk date = scene.GetComponent<EvDateTalk>();
		RunUntil(() => date.IsReady);
		// m_usCtrl packs the month in the high byte and the day in the low byte; June 15 gives 6
		// << 8 | 15 = 1551. This makes the entry for the 1st of this month fire today.
		date.EventItem(1, now.Month).m_usCtrl = (ushort)(now.Month << 8 | now.Day);	// 今月1日の記念日を今日に
		// The scene is still playing its entering talks, not yet in Main mode.
		Assert.NotEqual(CommunicateScene.SceneMode.Main, scene.m_Mode);

		// 入室：好感度ゼロの会話、記念日、カウントダウン、時間帯（好感度ゼロでない時）の順
		if (favorable == 0) {
			// The zero-favorability talk only plays for the heroine set to 0.
			Talk(scene, "好感度ゼロ");
		}
		Talk(scene, now.Month + "月1日");
		Talk(scene, "カウントダウン1");
		if (favorable != 0) {
			Talk(scene, now.Hour + "時");
		}
		UnityEngine.Random.seed = 1;	// 応援・衣装別の抽選は外れる
		// Two flicks and a tap in a row make the combo talk.
		Flick();
		Talk(scene, flick);	// 好感度ゼロならゼロのタッチ会話
		Flick();
		Talk(scene, "フリック");
		Levels.Tap(scene.targetCamera, new Vector3(320f, -480f, 0f));
		Talk(scene, "フリック、フリック、タップ");	// コンボ
		// A chance of 1 forces the cheer talk on the next tap.
		CoreData.Instance.GetSaveData.GetPayload.GetPlayData().EvChances[(int)CommunicateScene.GameEventType.CheerTalk] = 1f;
		Levels.Tap(scene.targetCamera, new Vector3(320f, -480f, 0f));
		Talk(scene, "応援1");

		TouchSprite back = scene.m_Cockpit.m_MenuRootSprite.GetSprite("b_return");
		RunUntil(() => back.IsTouch);
		Tap(scene, back);
		Dialog dialog = scene.DlgMan.GetDialogObject().GetComponent<Dialog>();
		RunUntil(() => dialog.Status == DialogState.Opened);
		Tap(scene, dialog.m_yesButtonLeft);
		// The farewell text differs per heroine and plays before CharaSelect loads.
		Talk(scene, farewell);
		RunUntil(() => UnityHost.LoadedLevel == "CharaSelect");
	}

	// ---- Coordinate ----

	/// <summary>Coordinateのシーンファイル：商品データ、コントローラー（メニューのボタンと矢印、背景2枚、名前と番号、キャリア）</summary>
	static void CoordinateLayout(CoordinateScene s)
	{
		s.gameObject.AddComponent<AcClothes>();
		s.gameObject.AddComponent<AcHeadAccessory>();
		s.gameObject.AddComponent<AcFaceAccessory>();
		s.gameObject.AddComponent<AcBG2D>();
		s.m_MainCamera = new GameObject("MainCamera");
		var c = new GameObject("Controller").AddComponent<CoordinateController>();
		c.transform.parent = s.transform;
		s.m_Controller = c;
		c.m_RootMenu = Root(s, "menu");
		// The last tab, "Communicate", is the exit that opens the confirm dialog.
		string[] tabs = { "btn_clothes", "btn_headaccessories", "btn_faceaccessories", "btn_background", "Communicate" };
		for (int i = 0; i < tabs.Length; i++) {
			Button<ButtonSprite>(tabs[i], c.m_RootMenu, 64f + 128f * i, -60f);
		}
		Add<TouchSprite>("display_line", c.m_RootMenu.gameObject);
		c.m_ArrowLeft = Button<ButtonZoomAnimSprite>("btn_arrow_l", c.m_RootMenu, 60f, -800f);
		c.m_ArrowRight = Button<ButtonZoomAnimSprite>("btn_arrow_r", c.m_RootMenu, 580f, -800f);
		c.m_RootBG1 = Root(s, "bg1");
		c.m_RootBG2 = Root(s, "bg2");
		Add<TouchSprite>("BG", c.m_RootBG1.gameObject);
		Add<TouchSprite>("BG", c.m_RootBG2.gameObject);
		c.m_CoordinateName = new GameObject("name").AddComponent<SpriteText>();
		c.m_CoordinateNum = new GameObject("num").AddComponent<SpriteText>();
		// Carry is parented to the scene object.
		c.m_Carry = new GameObject("Carry");
		c.m_Carry.transform.parent = s.transform;
		TouchPad(s);
	}

	[Fact]
	public void CoordinateChangesToABoughtCostumeAndConfirmingWritesItToThePlayData()
	{
		Started(WA2Data.CharacterType.Setuna);
		// The item is made sellable and then purchased, so the costume counts as owned.
		GoogleIAB.TestSell("clothessetuna_02");
		StoreManager.purchaseProduct("clothessetuna_02");	// 制服の他に1着買ってある
		var scene = Scene<CoordinateScene>("Coordinate");
		CoordinateController c = scene.m_Controller;
		RunUntil(() => scene.IsActiveTouch);

		Tap(scene, c.m_RootMenu.GetSprite("btn_clothes"));
		// The two costumes are the uniform and the bought one.
		Assert.Equal("1 / 2", c.m_CoordinateNum.Text);
		Tap(scene, c.m_ArrowRight);
		RunUntil(() => scene.IsActiveTouch);
		Assert.Equal("2 / 2", c.m_CoordinateNum.Text);
		// Body02 appears as a child once the actress is rebuilt in the new costume.
		Assert.NotNull(scene.MainActor().transform.Find("Body02"));	// 新しい衣装で作り直した女優

		// 2本の指を120ドットから220ドットへ10フレームで広げると、女優が1.0倍から1.2倍になる
		UnityHost.Platform = RuntimePlatform.IPhonePlayer;
		// Screen centre is converted to pixels so the fingers can be placed around the actress.
		Vector3 v = scene.targetCamera.WorldToViewportPoint(new Vector3(320f, -480f, 0f));
		float x = v.x * Screen.width, y = v.y * Screen.height;
		Assert.Equal(1f, scene.MainActor().transform.localScale.x);
		UnityHost.SetTouches(ScenePartsTests.Finger(0, x - 60f, y, TouchPhase.Began));
		UnityHost.Step();
		for (int i = 0; i <= 10; i++) {
			// Finger 1 starts 120 dots from finger 0 at i = 0 and gains 10 dots each step,
			// reaching 220 at i = 10.
			UnityHost.SetTouches(ScenePartsTests.Finger(0, x - 60f, y, TouchPhase.Stationary), ScenePartsTests.Finger(1, x + 60f + 10f * i, y, i == 0 ? TouchPhase.Began : TouchPhase.Moved));
			UnityHost.Step();
		}
		UnityHost.SetTouches(ScenePartsTests.Finger(0, x - 60f, y, TouchPhase.Ended), ScenePartsTests.Finger(1, x + 160f, y, TouchPhase.Ended));
		UnityHost.Step();
		// Clearing the touches stops later steps from seeing the ended fingers.
		UnityHost.SetTouches();
		Assert.InRange(scene.MainActor().transform.localScale.x, 1.19f, 1.21f);
		Tap(scene, c.m_RootMenu.GetSprite("Communicate"));
		Dialog dialog = scene.DlgMan.GetDialogObject().GetComponent<Dialog>();
		RunUntil(() => dialog.Status == DialogState.Opened);
		Assert.Equal(BaseScene.MSGCoordinateExit, dialog.Text);
		Tap(scene, dialog.m_yesButtonLeft);

		// Confirming writes costume 2 before the level change.
		Assert.Equal(2, CoreData.Instance.GetSaveData.GetPayload.GetPlayData().Costume);
		RunUntil(() => UnityHost.LoadedLevel == "Communicate");
	}

	[Fact]
	public void CoordinateWithKazusaLoadsHerTwoBackgroundsAndConfirmingTheNextOneWritesIt()
	{
		Started(WA2Data.CharacterType.Kazusa);
		var scene = Scene<CoordinateScene>("Coordinate");
		CoordinateController c = scene.m_Controller;
		RunUntil(() => scene.IsActiveTouch);	// かずさの既定の背景1と、その隣の背景2（COMBG0201A）を読み込んだ

		Tap(scene, c.m_RootMenu.GetSprite("btn_background"));
		Assert.Equal("1 / 4", c.m_CoordinateNum.Text);	// 既定の背景1・2・8・9
		Tap(scene, c.m_ArrowRight);
		RunUntil(() => scene.IsActiveTouch);
		Assert.Equal("2 / 4", c.m_CoordinateNum.Text);
		// The right arrow loads the next background into the second root's material.
		Assert.Equal("2D_01A_communication_bg_02", c.m_RootBG2.parentManager.material.mainTexture.name);
		Tap(scene, c.m_RootMenu.GetSprite("Communicate"));
		Dialog dialog = scene.DlgMan.GetDialogObject().GetComponent<Dialog>();
		RunUntil(() => dialog.Status == DialogState.Opened);
		Tap(scene, dialog.m_yesButtonLeft);

		// Confirming writes background 2 before the level change.
		Assert.Equal(2, CoreData.Instance.GetSaveData.GetPayload.GetPlayData().BGPicture);
		RunUntil(() => UnityHost.LoadedLevel == "Communicate");
	}
}

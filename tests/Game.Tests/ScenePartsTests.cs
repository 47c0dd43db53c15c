/*
 * Fixtures and tests for the shared scene parts: buttons and their sprite trees, screen-wide
 * touch, gestures, drag items, alpha cut-ins, tap pointers and scroll lists, all driven frame by
 * frame through the UnityHost double. Parts.World rebuilds the engine state with a UI camera,
 * Fade, GameData, BGMController and a PartsScene. Each test class calls it in its constructor and
 * steps one frame so that the scene's Start reaches Initialize. Input is given as mouse presses or
 * touches, one Step per call, and reaches the scene through its CommonEventListener. PartsScene
 * records what arrives in lists, which the tests compare in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// 部品テスト用のシーン（テストの備品）：各シーンと同じく CommonEventListener でイベントを受け、
/// BaseScene の受け口（ボタン・ダイアログ・フェード・ジェスチャー）に届いたものを記録する
/// </summary>
public class PartsScene : BaseScene
{
	/// <summary>
	/// Button names in arrival order; tests compare the whole list, so a duplicated notification
	/// would fail them.
	/// </summary>
	public List<string> m_Buttons = new List<string>();
	public List<DialogEndType> m_Dialogs = new List<DialogEndType>();
	/// <summary>
	/// Fades and gestures as short strings, such as "Flick isLeft=True", or "FadeOut" followed by
	/// the next scene.
	/// </summary>
	public List<string> m_Log = new List<string>();

	/// <summary>
	/// Registers one CommonEventListener for fade ends, common buttons and multi-touch; Parts.World
	/// clears the EventManager beforehand, so no listener from an earlier world remains.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();
		IsActiveTouch = true;
		CommonEventListener listener = gameObject.AddComponent<CommonEventListener>();
		listener.SetScene(this);
		EventManager em = EventManager.Instance;
		em.AddListener(listener, EventFadeInEnd.eventType);
		em.AddListener(listener, EventFadeOutEnd.eventType);
		em.AddListener(listener, EventCommonButton.eventType);
		em.AddListener(listener, EventMultiTouchCtrl.eventType);
	}

	public void ChangeScene(float fadeTime, SceneType next) { SceneChangePreparation(fadeTime, next); }

	public override bool CallButton(string buttonName) { m_Buttons.Add(buttonName); return true; }
	public override void CallDialogDelegate(DialogEndType _type) { m_Dialogs.Add(_type); }
	public override void CallCompleteFadeIn() { m_Log.Add("FadeIn"); }
	public override void CallCompleteFadeOut() { m_Log.Add("FadeOut " + NextScene()); }
	protected override void OnTap(Vector3 pos) { m_Log.Add("Tap"); }
	protected override void OnFlick(bool isLeft, float power) { m_Log.Add("Flick isLeft=" + isLeft); }
	protected override void OnDrag(Vector3 now_pos) { m_Log.Add("Drag"); }
	protected override void OffDrag(Vector3 now_pos) { m_Log.Add("OffDrag"); }
	/// <summary>
	/// Only the sign of size is logged: positive is "out", and zero or negative is "in".
	/// </summary>
	protected override void OnPinch(Vector3 pos, float size) { m_Log.Add("Pinch " + (size > 0f ? "out" : "in")); }
	protected override void OffPinch() { m_Log.Add("OffPinch"); }
}

/// <summary>
/// シーンの共通部品の備品：UIカメラ（画面の点 (x, y) がワールドの (x, y-960) に写る）、Core Data、
/// Fade、GameData、BGMController、ダイアログのプレハブ、部品テスト用シーン
/// </summary>
public static class Parts
{
	/// <summary>
	/// One directory per test process, shared by every class that calls World; World deletes it
	/// each time, so every world starts as a first launch.
	/// </summary>
	static readonly string s_Data = Path.Combine(Path.GetTempPath(), "parts-" + Guid.NewGuid().ToString("N"));

	/// <summary>Unity の代役と共有の状態を戻し、シーンが探す物を並べてシーンを作る（Start は次のフレーム）</summary>
	public static PartsScene World()
	{
		// The data path is set before GameData is created, and Levels.Install registers the
		// prefabs before Resources.Load fetches OneShot and BGMShot from them.
		UnityHost.Reset();
		EventManager.Instance.Clear();
		if (Directory.Exists(s_Data)) {
			Directory.Delete(s_Data, true);	// セーブデータ無し（初回起動）から
		}
		UnityHost.PersistentDataPath = s_Data;
		LevelTests.ResetResourceMan();
		Levels.Install();	// ダイアログとBGM・SEのプレハブ

		// A half-height of 480 makes the view 960 tall, centred on world y −480. Screen y 0..960
		// therefore maps to world y −960..0, and screen (320, 480) lands on the camera centre
		// (320, −480), the mapping World(x, y, z) reproduces.
		Camera cam = new GameObject("UICamera").AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 480f;
		cam.transform.position = new Vector3(320f, -480f, -100f);

		GameObject fade = new GameObject("Fade");
		fade.AddComponent<GUITexture>();
		fade.AddComponent<Fade>().nowLoadingTextures = new Texture[0];

		new GameObject("GameData").AddComponent<GameData>().OneShot = (GameObject)Resources.Load(Levels.OneShotPath);
		GameObject bgm = new GameObject("BGMController");
		// The object stays inactive while BGMController is added, so its Awake, which runs on
		// activation, already sees OneShot set.
		bgm.active = false;
		bgm.AddComponent<BGMController>().OneShot = (GameObject)Resources.Load(Levels.BGMShotPath);
		bgm.active = true;

		PartsScene scene = new GameObject("Scene").AddComponent<PartsScene>();
		// Start runs on the next frame, which is why every caller Steps once before testing.
		scene.targetCamera = cam;
		return scene;
	}

	/// <summary>スプライトを作る（size が 0 ならコライダー無し）</summary>
	public static T Sprite<T>(Transform parent, string name, Vector3 localPos, Vector2 size, string layer) where T : TouchSprite
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPos;
		go.layer = LayerMask.NameToLayer(layer);
		// Only size.x decides the collider: (0, 50) gets none, while (50, 0) would get a collider
		// of zero height. Width and height are set either way.
		if (size.x > 0f) {
			go.AddComponent<BoxCollider>().size = new Vector3(size.x, size.y, 1f);
		}
		T sp = go.AddComponent<T>();
		sp.width = size.x;
		sp.height = size.y;
		return sp;
	}

	/// <summary>スプライトマネージャー（マテリアル付き）とその下のルートスプライト</summary>
	public static TouchSprite Root(string name)
	{
		// The root sprite has no collider and sits under a manager object holding a new Material;
		// callers reach the manager through transform.parent, as the pointer test does.
		SpriteManager01 man = new GameObject(name + "Man").AddComponent<SpriteManager01>();
		man.material = new Material();
		return Sprite<TouchSprite>(man.transform, name, Vector3.zero, new Vector2(0f, 0f), "GUI0");
	}

	/// <summary>画面の点からワールドの点（UIカメラの写し方）</summary>
	public static Vector3 World(float x, float y, float z) { return new Vector3(x, y - 960f, z); }

	/// <summary>
	/// Each call holds or lifts the mouse at a screen point for exactly one frame; consecutive
	/// Press calls at different points model a moving finger.
	/// </summary>
	public static void Press(float x, float y) { UnityHost.SetMouse(new Vector3(x, y, 0f), true); UnityHost.Step(); }
	public static void Release(float x, float y) { UnityHost.SetMouse(new Vector3(x, y, 0f), false); UnityHost.Step(); }

	/// <summary>押して frames フレーム後に離す</summary>
	public static void Tap(float x, float y, int frames = 2)
	{
		// With the default frames = 2, there is one Step on press, then Run(1), then one Step on
		// release. The mouse is therefore down for two frames before the release frame; frames = 1
		// runs nothing in between.
		Press(x, y);
		UnityHost.Run(frames - 1);
		Release(x, y);
	}
}

public class ScenePartsTests
{
	PartsScene m_Scene;
	TouchSprite m_Root;
	ButtonSprite m_Button;

	public ScenePartsTests()
	{
		m_Scene = Parts.World();
		UnityHost.Step();	// シーンの Start → Initialize
	}

	/// <summary>画面中央 (320, 480) に 200x80 のボタン "Illust"（子に "f_new"）</summary>
	void Menu()
	{
		// The 200x80 collider is centred on the button, so screen x 220..420 and y 440..520 hit
		// it; 1.2 is the scale the tests expect while it is held.
		m_Root = Parts.Root("menu");
		m_Button = Parts.Sprite<ButtonSprite>(m_Root.transform, "Illust", Parts.World(320f, 480f, 0f), new Vector2(200f, 80f), "GUI0");
		m_Button.targetScale = new Vector2(1.2f, 1.2f);
		m_Button.animTime = 0.1f;
		Parts.Sprite<TouchSprite>(m_Button.transform, "f_new", new Vector3(80f, 30f, -1f), new Vector2(20f, 20f), "GUI0");
		m_Root.SetStart();
	}

	/// <summary>
	/// Holding for 8 frames reaches the 1.2 scale. Release plays SE 3 at once, but CallButton waits
	/// until the scale is back to 1, which is checked after 20 more frames.
	/// </summary>
	[Fact]
	public void TappedButtonScalesThenReachesCallButtonByName()
	{
		Menu();
		m_Button.iSeNo = 3;
		Parts.Press(320f, 480f);
		UnityHost.Run(8);
		Assert.Equal(1.2f, m_Button.transform.localScale.x, 2);
		Parts.Release(320f, 480f);
		Assert.False(GameData.Instance.SE_IsStop(3));	// 離した時のSE
		Assert.Empty(m_Scene.m_Buttons);	// 元の大きさに戻ってから通知

		UnityHost.Run(20);
		Assert.Equal(1f, m_Button.transform.localScale.x, 2);
		Assert.Equal(new[] { "Illust" }, m_Scene.m_Buttons);
	}

	/// <summary>
	/// Moving the held mouse to y 700, outside 440..520, cancels the press, with no notification
	/// even after 30 frames. The later tap proves the button's pressed state was cleared and not
	/// left stuck.
	/// </summary>
	[Fact]
	public void DraggingOffTheButtonCancelsItAndTheNextTapStillWorks()
	{
		Menu();
		Parts.Press(320f, 480f);
		UnityHost.Run(3);
		Parts.Press(320f, 700f);	// 押したままボタンの外へ
		Parts.Release(320f, 700f);
		UnityHost.Run(30);
		Assert.Empty(m_Scene.m_Buttons);

		Parts.Tap(320f, 480f);
		UnityHost.Run(30);
		Assert.Equal(new[] { "Illust" }, m_Scene.m_Buttons);
	}

	[Fact]
	public void ChildSpriteFoundByNameIsHiddenAndShownWithItsButton()
	{
		Menu();
		// GetSprite finds "f_new" by name even though it is a child of the button, not of the
		// root.
		TouchSprite badge = m_Root.GetSprite("f_new");
		Assert.Same(m_Button.transform, badge.transform.parent);

		// Hiding the button by name also hides its child badge.
		m_Root.SetIsDrawSprite("Illust", false);
		Assert.False(m_Button.IsDraw);
		Assert.False(badge.IsDraw);
		Parts.Tap(320f, 480f);
		UnityHost.Run(30);
		Assert.Empty(m_Scene.m_Buttons);	// 隠れたボタンは当たらない

		m_Root.SetIsDrawSprite("Illust", true);
		Assert.True(badge.IsDraw);
		Parts.Tap(320f, 480f);
		UnityHost.Run(30);
		Assert.Equal(new[] { "Illust" }, m_Scene.m_Buttons);
	}

	/// <summary>
	/// The pair's UV is given while its button is Disable. SetStart leaves it at zero width, and
	/// ButtonCTRL(true) is what applies the stored 64, 16, 32, 48.
	/// </summary>
	[Fact]
	public void PairSpriteOfAButtonStartingDisabledGetsItsOwnUVWhenEnabled()
	{
		m_Root = Parts.Root("menu");
		ButtonPairSprite button = Parts.Sprite<ButtonPairSprite>(m_Root.transform, "b_win", Parts.World(320f, 480f, 0f), new Vector2(200f, 80f), "GUI0");
		button.m_btnState = ButtonSprite.ButtonState.Disable;
		TouchSprite pair = Parts.Sprite<TouchSprite>(button.transform, "icon", Vector3.zero, new Vector2(0f, 0f), "GUI0");
		pair.ChangeUV(64, 16, 32, 48);
		button.m_PairSprite = pair;
		m_Root.SetStart();
		Assert.Equal(0, pair.pixelWidth);	// 無効のUV（指定なし）は見えない

		button.ButtonCTRL(true);	// コックピットのメニューを使えるようにする時と同じ
		Assert.Equal(new[] { 64, 16, 32, 48 }, new[] { pair.pixelX, pair.pixelY, pair.pixelWidth, pair.pixelHeight });
	}

	/// <summary>
	/// The screen collider covers the whole 640x960 view at z 10, behind the button at z 0; with
	/// the camera at z −100, the smaller z is nearer. Taps outside the button are ignored until
	/// IsActiveTouchScreenButton is on, and then report "screen". A tap inside both colliders is
	/// taken by the button alone.
	/// </summary>
	[Fact]
	public void TouchScreenLayerIsHitOnlyWhenEnabledAndTheNearestSpriteWins()
	{
		Menu();
		TouchSprite screen = Parts.Root("screen");
		screen.transform.position = Parts.World(320f, 480f, 10f);
		screen.gameObject.layer = LayerMask.NameToLayer("TouchScreen");
		screen.gameObject.AddComponent<BoxCollider>().size = new Vector3(640f, 960f, 1f);
		screen.SetStart();

		Parts.Tap(100f, 100f);
		UnityHost.Run(2);
		Assert.Empty(m_Scene.m_Buttons);

		m_Scene.IsActiveTouchScreenButton = true;
		Parts.Tap(100f, 100f);
		UnityHost.Run(2);
		Parts.Tap(320f, 480f);	// 手前（zが小さい）のボタンが取る
		UnityHost.Run(30);
		Assert.Equal(new[] { "screen", "Illust" }, m_Scene.m_Buttons);
	}

	/// <summary>全画面の MultiTouchCtrl（シーンのリスナーが TouchControl に渡す）</summary>
	void TouchPad()
	{
		// A 640x960 MultiTouchCtrl at z 5 over the whole view; its EventMultiTouchCtrl is added on
		// the same object before SetStart.
		TouchSprite root = Parts.Root("pad");
		MultiTouchCtrl pad = Parts.Sprite<MultiTouchCtrl>(root.transform, "touch", Parts.World(320f, 480f, 5f), new Vector2(640f, 960f), "GUI0");
		pad.eventData = pad.gameObject.AddComponent<EventMultiTouchCtrl>();
		root.SetStart();
	}

	/// <summary>
	/// A still touch of 3 frames logs only Tap. A press moved 300 px right over consecutive frames
	/// and then lifted logs Drag, OffDrag and a flick; the reverse direction flips isLeft.
	/// </summary>
	[Fact]
	public void QuickStillTouchIsTapAndQuickLongMoveIsFlick()
	{
		TouchPad();
		Parts.Tap(320f, 480f, 3);
		Assert.Equal(new[] { "Tap" }, m_Scene.m_Log);

		m_Scene.m_Log.Clear();
		Parts.Press(100f, 480f);
		Parts.Press(400f, 480f);
		Parts.Release(400f, 480f);
		Assert.Equal(new[] { "Drag", "OffDrag", "Flick isLeft=True" }, m_Scene.m_Log);	// 右へ動かすと isLeft が true

		m_Scene.m_Log.Clear();
		Parts.Press(400f, 480f);
		Parts.Press(100f, 480f);
		Parts.Release(100f, 480f);
		Assert.Contains("Flick isLeft=False", m_Scene.m_Log);
	}

	/// <summary>
	/// Hold times of 60 and 100 frames fall on either side of the tap-cancel limit; a 20-frame
	/// pause before the move is enough to lose the flick.
	/// </summary>
	[Fact]
	public void SlowTouchesKeepTheTimeLimits()
	{
		TouchPad();
		// フリック判定時間を過ぎても、タップキャンセル時間内で近ければタップ
		Parts.Tap(320f, 480f, 60);
		Assert.Equal(new[] { "Tap" }, m_Scene.m_Log);

		// タップキャンセル時間を過ぎた長押しは何でもない
		m_Scene.m_Log.Clear();
		Parts.Tap(320f, 480f, 100);
		Assert.Empty(m_Scene.m_Log);

		// ゆっくり遠くへ動かしたものはフリックにならない
		Parts.Press(100f, 480f);
		UnityHost.Run(20);
		Parts.Press(400f, 480f);
		Parts.Release(400f, 480f);
		Assert.Equal(new[] { "Drag", "OffDrag" }, m_Scene.m_Log);
	}

	[Fact]
	public void SecondFingerTurnsTheTouchIntoAPinch()
	{
		// The platform is set before the pad is built, and input is then given only as touches.
		UnityHost.Platform = RuntimePlatform.IPhonePlayer;
		TouchPad();
		// The fingers start 40 px apart and spread to 200 px apart, so the growing distance is
		// logged as a pinch out. Ending both fingers must log OffPinch last and no Tap.
		UnityHost.SetTouches(Finger(0, 300f, 480f, TouchPhase.Began));
		UnityHost.Step();
		UnityHost.SetTouches(Finger(0, 300f, 480f, TouchPhase.Stationary), Finger(1, 340f, 480f, TouchPhase.Began));
		UnityHost.Step();
		UnityHost.SetTouches(Finger(0, 300f, 480f, TouchPhase.Stationary), Finger(1, 500f, 480f, TouchPhase.Moved));
		UnityHost.Step();
		UnityHost.SetTouches(Finger(0, 300f, 480f, TouchPhase.Ended), Finger(1, 500f, 480f, TouchPhase.Ended));
		UnityHost.Step();
		Assert.Contains("Pinch out", m_Scene.m_Log);
		Assert.Equal("OffPinch", m_Scene.m_Log[m_Scene.m_Log.Count - 1]);
		Assert.DoesNotContain("Tap", m_Scene.m_Log);
	}

	internal static Touch Finger(int id, float x, float y, TouchPhase phase)
	{
		// Fields that are not set keep the Touch struct's defaults.
		Touch t = new Touch();
		t.fingerId = id;
		t.position = new Vector2(x, y);
		t.phase = phase;
		return t;
	}

	[Fact]
	public void TapPointersAreCappedAtFourAndFadeAway()
	{
		// Resources.Load on "Test/Pointer" calls this factory, so the pointer prefab is just an
		// object with a PointerSprite.
		UnityHost.Prefabs["Test/Pointer"] = () => {
			GameObject go = new GameObject("pointer");
			go.AddComponent<PointerSprite>();
			return go;
		};
		m_Scene.pointerSprite = ((GameObject)Resources.Load("Test/Pointer")).transform;
		m_Scene.pointerSpriteMan = Parts.Root("pointer").transform.parent.gameObject;
		m_Scene.transform2D = new GameObject("2D").transform;

		// Five one-frame taps at different points; only four pointers exist at once, counted both
		// as children of transform2D and in PointerSprite.sCounter.
		for (int i = 0; i < 5; i++) {
			Parts.Tap(100f + i * 50f, 100f, 1);
		}
		Assert.Equal(4, m_Scene.transform2D.childCount);
		Assert.Equal(4, PointerSprite.sCounter);

		UnityHost.Run(90);	// 拡大（1秒）の後に消える（1/3秒）
		Assert.Equal(0, m_Scene.transform2D.childCount);
		Assert.Equal(0, PointerSprite.sCounter);
	}
}

/// <summary>
/// EventCommonMessage の中身（種別:ID）を届いた時点で記録するリスナー（テスト用）
/// </summary>
public class MessageLog : IEventListener
{
	public List<string> m_Log = new List<string>();

	/// <summary>
	/// The cast holds because this listener is registered only for EventCommonMessage; an entry
	/// reads "Message:Data", for example "3:7" for message 3 from item 7.
	/// </summary>
	public override bool HandleEvent(BaseEventData _event)
	{
		EventCommonMessage msg = (EventCommonMessage)_event;
		m_Log.Add(msg.Message + ":" + msg.Data);
		return true;
	}

	public override string GetName()
	{
		// name is the GameObject's name.
		return name;
	}
}

public class DragSpriteTests
{
	PartsScene m_Scene;

	public DragSpriteTests()
	{
		m_Scene = Parts.World();
		UnityHost.Step();
	}

	/// <summary>
	/// While dragged, the item scales to 2, follows the finger even outside its collider, and turns
	/// IsTouchAddSprite off. Moving from world y −660 to −460 crosses −600 and reports message 3;
	/// the further move to −360 adds nothing. On release it reports 2 and returns to its start
	/// position and scale 1.
	/// </summary>
	[Fact]
	public void DraggedSpriteFollowsTheFingerTellsThePassedLineOnceAndGoesHome()
	{
		MessageLog log = new GameObject("log").AddComponent<MessageLog>();
		EventManager.Instance.AddListener(log, EventCommonMessage.eventType);
		TouchSprite root = Parts.Root("drag");
		GameObject go = new GameObject("item");
		go.active = false;		// プレハブと同じく、Awake の前にイベントを持たせる
		go.transform.parent = root.transform;
		go.transform.position = Parts.World(320f, 160f, 0f);
		go.layer = LayerMask.NameToLayer("GUI0");
		go.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
		DragDropScript item = go.AddComponent<DragDropScript>();
		item.eventData = new GameObject("itemEvent").AddComponent<EventCommonMessage>();
		item.ID = 7;
		go.active = true;
		root.SetStart();

		Parts.Press(320f, 160f);
		Assert.False(m_Scene.IsTouchAddSprite);
		Assert.Equal(2f, go.transform.localScale.x);
		Parts.Press(500f, 300f);	// コライダーの外でも付いてくる
		Assert.Equal(Parts.World(500f, 300f, 0f), go.transform.position);
		Parts.Press(500f, 500f);	// y = -600 の線を越える
		Parts.Press(500f, 600f);
		Parts.Release(500f, 600f);

		Assert.Equal(new[] { "1:7", "3:7", "2:7" }, log.m_Log);
		Assert.Equal(Parts.World(320f, 160f, 0f), go.transform.position);
		Assert.Equal(1f, go.transform.localScale.x);
		Assert.True(m_Scene.IsTouchAddSprite);
	}

	/// <summary>
	/// The clips are empty, so m_MyAlpha is set by hand. At 0.5 the sprite stays drawn, and the
	/// first frame at 0 hides it; OpenAnime shows it again at once.
	/// </summary>
	[Fact]
	public void AlphaSpriteHidesWhenItsAnimatedAlphaReachesZero()
	{
		TouchSprite root = Parts.Root("cutin");
		AlphaSprite cutin = Parts.Sprite<AlphaSprite>(root.transform, "cutin", new Vector3(0f, 0f, 0f), new Vector2(0f, 0f), "GUI0");
		Animation anim = cutin.gameObject.AddComponent<Animation>();
		anim.AddClip(new AnimationClip(), "Open");
		anim.AddClip(new AnimationClip(), "Close");
		root.SetStart();

		cutin.CloseAnime();
		Assert.True(anim.IsPlaying("Close"));
		cutin.m_MyAlpha = 0.5f;		// クリップが動かす値
		UnityHost.Run(2);
		Assert.True(cutin.IsDraw);
		cutin.m_MyAlpha = 0f;
		UnityHost.Step();
		Assert.False(cutin.IsDraw);

		cutin.OpenAnime();
		Assert.True(cutin.IsDraw);
		Assert.True(anim.IsPlaying("Open"));
	}
}

public class ScrollListTests
{
	PartsScene m_Scene;

	public ScrollListTests()
	{
		m_Scene = Parts.World();
		UnityHost.Step();
	}

	/// <summary>画面中央の 600x200 の枠に 200 幅のセル9個（3ページ）を並べたリスト</summary>
	SelectSpriteList List(enListSctollType type, UISlider slider = null)
	{
		// Nine 200-wide cells in a 600-wide page give three pages and a scroll range of 9 × 200 −
		// 600 = 1200. The cell prefab is a factory that returns an object with SpriteItemListData.
		UnityHost.Prefabs["Test/Cell"] = () => {
			GameObject cell = new GameObject("cell");
			cell.AddComponent<SpriteItemListData>();
			return cell;
		};
		GameObject go = new GameObject("list");
		go.transform.position = Parts.World(320f, 480f, 0f);
		go.AddComponent<BoxCollider>();
		SelectSpriteList list = go.AddComponent<SelectSpriteList>();
		list.parentScene = m_Scene;
		list.targetCamera = m_Scene.targetCamera;
		list.viewableArea = new Vector2(600f, 200f);
		list.pageSize = new Vector2(600f, 200f);
		list.mItemSize = new Vector3(200f, 200f, 0f);
		list.objectPrefab = (GameObject)Resources.Load("Test/Cell");
		list.mScrollType = type;
		list.mSlider = slider;
		list.Initialize(1, 9);
		return list;
	}

	/// <summary>セルの並びから読むスクロール位置（0～1、先頭セル x = 20 - 1200 × 位置）</summary>
	static float Rate(SelectSpriteList list)
	{
		// The 20 is the left edge of the 600-wide frame centred on x 320; at rate 0.5 the first
		// cell is at 20 − 600 = −580.
		return (20f - list.mListObject[0][0].transform.position.x) / 1200f;
	}

	static void Swipe(float fromX, float toX)
	{
		// Three presses on consecutive frames and then a release make a fast move, passing through
		// the halfway point first.
		Parts.Press(fromX, 480f);
		Parts.Press((fromX + toX) * 0.5f, 480f);
		Parts.Press(toX, 480f);
		Parts.Release(toX, 480f);
	}

	/// <summary>
	/// Swiping 400 px left turns to page 1, where cell 3 sits at the frame's left edge. A 50 px
	/// drag the other way is too short, and the list settles back on the same page.
	/// </summary>
	[Fact]
	public void FlickTurnsToTheNextPageAndAShortDragSpringsBack()
	{
		SelectSpriteList list = List(enListSctollType.Flick);
		Swipe(500f, 100f);
		Assert.True(list.IsScrolling);
		UnityHost.Run(90);
		Assert.False(list.IsScrolling);
		Assert.Equal(1, list.Page);
		Assert.Equal(0.5f, Rate(list), 3);
		// 2ページ目の先頭のセルが枠の左端に来る
		Assert.Equal(20f, list.mListObject[0][3].transform.position.x, 1);

		Swipe(300f, 350f);
		UnityHost.Run(90);
		Assert.Equal(1, list.Page);
		Assert.Equal(0.5f, Rate(list), 3);
	}

	[Fact]
	public void AfterTheSliderIsLetGoThePageButtonsTurnTheListAgain()
	{
		// UIManager goes on the camera. The slider at screen y 800 spans x 20..620, so pressing x
		// 20 puts its thumb at the left end, which is rate 0.
		m_Scene.targetCamera.gameObject.AddComponent<UIManager>();
		UISlider slider = new GameObject("slider").AddComponent<UISlider>();	// 画面下の幅 600 のスライダー
		slider.transform.position = Parts.World(320f, 800f, 0f);
		slider.gameObject.AddComponent<BoxCollider>().size = new Vector3(600f, 40f, 1f);
		SelectSpriteList list = List(enListSctollType.Flick, slider);
		Parts.Press(20f, 800f);	// つまみを左端へ
		UnityHost.Run(5);
		Parts.Release(20f, 800f);
		Assert.Equal(0f, Rate(list), 3);

		list.NextPage();
		UnityHost.Run(90);
		Assert.Equal(0.5f, Rate(list), 3);	// 2ページ目へ送られ、つまみも付いて来る
		Assert.Equal(0.5f, slider.Value, 3);
	}

	/// <summary>
	/// Swiping 500 px on an Over list pushes it past the end: the highest rate seen over 180 frames
	/// exceeds 1, and the list then comes back to within 0.99..1.001.
	/// </summary>
	[Fact]
	public void OverScrollGoesOnByInertiaPastTheEndAndComesBack()
	{
		SelectSpriteList list = List(enListSctollType.Over);
		Swipe(600f, 100f);
		float max = 0f;
		for (int i = 0; i < 180; i++) {
			UnityHost.Step();
			max = System.Math.Max(max, Rate(list));
		}
		Assert.True(max > 1f);
		Assert.InRange(Rate(list), 0.99f, 1.001f);
	}
}

// Stands in for Unity's player: the build's level list (level name -> the scene class its scene file
// holds, as Unity's build settings list the scenes) and, as Unity reads a scene file, the level's objects.
// Scene and prefab files are not written: every scene level gets its scene class, a UI camera and the
// managers each scene holds (Fade, BGMController, GameData); the title level alone is laid out in full,
// with blank art. The prefabs with child objects or object values that the scenes load (Dialog/Dialog00, the BGM
// and SE players, PV/PVComp, PV/PVEditV6 with its camera buttons, the PV cameras' DirectionCam, stage 3's animated BG3) are built here;
// plain ones ship as files.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Levels
{
	/// <summary>Level name (the iPhone 5 builds add "5") -> the scene class of its scene file.</summary>
	public static readonly Dictionary<string, Func<GameObject, MonoBehaviour>> Table = new Dictionary<string, Func<GameObject, MonoBehaviour>> {
		{ "Title", g => g.AddComponent<TitleScene>() },
		{ "Communicate", g => g.AddComponent<CommunicateScene>() },
		{ "Coordinate", g => g.AddComponent<CoordinateScene>() },
		{ "TrainingTop", g => g.AddComponent<MiniGameSelectScene>() },
		{ "CharaSelect", g => g.AddComponent<CharaSelectScene>() },
		{ "Training00", g => g.AddComponent<Training00Scene>() },
		{ "Training01", g => g.AddComponent<Training01Scene>() },
		{ "Illust", g => g.AddComponent<IllustScene>() },
		{ "Copyright", g => g.AddComponent<CopyrightScene>() },
		{ "Rank", g => g.AddComponent<RankScene>() },
		{ "AndroidTop", g => g.AddComponent<AndroidTop>() },
		{ "ExitAndroid", g => g.AddComponent<ExitApplication>() },
		{ "PV", g => g.AddComponent<PVBaseScene>() },
		{ "PVSelect", g => g.AddComponent<PVSelectScene>() },
		{ "ZZZ_StoreService", g => g.AddComponent<DbgStoreFunction>() },
		{ "ZZZ_ModelCheck", g => g.AddComponent<DbgModelCheck>() },
	};

	/// <summary>The title's mode buttons, named as TitleScene.CallButton parses them (SceneType names).</summary>
	public static readonly string[] TitleModes = { "CharaSelect", "Illust", "Rank", "Copyright" };

	public const int LayerGUI0 = 8, LayerGUI1 = 9;
	public const string BGMShotPath = "Sound/BGMShot", OneShotPath = "Sound/OneShot";

	/// <summary>Registers the prefabs the scenes load.</summary>
	public static void Install()
	{
		UnityHost.Prefabs["Dialog/Dialog00"] = Dialog00;
		UnityHost.Prefabs[BGMShotPath] = BGMOneShot;
		UnityHost.Prefabs[OneShotPath] = SEOneShot;
		UnityHost.Prefabs["PV/PVComp"] = UnityHost.Prefabs["PV/PVComp5"] = PVComp;
		UnityHost.Prefabs["PV/PVEditV6"] = UnityHost.Prefabs["PV/PVEdit5V6"] = PVEditV6;
		for (int pv = 1; pv <= 5; pv++) {
			for (int i = 1; i <= 3; i++) {
				UnityHost.Prefabs[string.Format("PVCam{0:D2}_01A/DirectionCam{1}", pv, i)] = () => Animated("DirectionCam");
			}
		}
		UnityHost.Prefabs["PVSTG0301A/BG3"] = () => Animated("BG3");	// EfeStg03 slows the stage's animations
	}

	/// <summary>Lays out a level's objects and switches them on (Awake after the serialized values are in,
	/// as in Unity); returns the scene component, or null for a level not in the build.</summary>
	public static MonoBehaviour Load(string level)
	{
		string name = level.EndsWith("5") ? level.Substring(0, level.Length - 1) : level;
		Func<GameObject, MonoBehaviour> make;
		if (!Table.TryGetValue(name, out make)) {
			Debug.LogError("Level '" + level + "' is not in the build");
			return null;
		}
		var roots = new List<GameObject>();
		MonoBehaviour scene = make(Root(roots, name));
		var bs = scene as BaseScene;
		if (bs != null) {
			GameObject fade = Root(roots, "Fade");
			fade.AddComponent<GUITexture>();
			fade.AddComponent<Fade>().nowLoadingTextures = new Texture[0];
			Root(roots, "BGMController").AddComponent<BGMController>().OneShot = (GameObject)Resources.Load(BGMShotPath);
			Root(roots, "GameData").AddComponent<GameData>().OneShot = (GameObject)Resources.Load(OneShotPath);
			GameObject cam = Root(roots, "UICamera");
			cam.transform.position = new Vector3(Screen.width / 2f, -Screen.height / 2f, -10f);
			bs.targetCamera = cam.AddComponent<Camera>();
			bs.targetCamera.orthographic = true;
			bs.targetCamera.orthographicSize = Screen.height / 2f;
			cam.AddComponent<UICamera>();
			cam.AddComponent<UIManager>();	// EZ GUI's: the pointer to its controls
			bs.m_BuildType = name == level ? BaseScene.SceneBuildType.Default : BaseScene.SceneBuildType.iPhone5;
			bs.sceneType = (SceneType)Enum.Parse(typeof(SceneType), name);
			if (bs is TitleScene t) {
				TitleLayout(t, roots);
			}
		}
		foreach (GameObject r in roots) {
			r.active = true;
		}
		return scene;
	}

	/// <summary>The objects TitleScene looks up: its three root sprites with their managers and materials
	/// (textures come from the TITMN bundle), the WP text, title_0 / f_new / f_newRank and the mode buttons.</summary>
	static void TitleLayout(TitleScene t, List<GameObject> roots)
	{
		t.m_BGRootSprite = RootSprite(Root(roots, "BGMan"), "bg");
		t.m_ChRootSprite = RootSprite(Root(roots, "ChMan"), "ch");
		t.m_RootSprite = RootSprite(Root(roots, "MenuMan"), "menu");
		GameObject menu = t.m_RootSprite.gameObject;
		t.m_TextWPValue = Add<SpriteText>("wp_value", menu, 400f, -250f);
		Add<TouchSprite>("title_0", menu, 320f, -330f).ChangeSize(512f, 48f);
		Add<TouchSprite>("f_new", menu, 560f, -660f);
		Add<TouchSprite>("f_newRank", menu, 560f, -330f);
		for (int i = 0; i < TitleModes.Length; i++) {
			ButtonSprite b = Add<ButtonSprite>(TitleModes[i], menu, 320f, -560f - 100f * i);
			b.ChangeSize(400f, 80f);
			b.targetScale = new Vector2(1.1f, 1.1f);
			b.animTime = 0.1f;
			b.gameObject.layer = LayerGUI0;
			b.gameObject.AddComponent<BoxCollider>().size = new Vector3(400f, 80f, 1f);
		}
	}

	static TouchSprite RootSprite(GameObject man, string sprite)
	{
		man.AddComponent<SpriteManager01>().material = new Material();
		TouchSprite ts = Add<TouchSprite>(sprite, man, 0f, 0f);
		ts.parentManager = man.GetComponent<SpriteManager01>();
		return ts;
	}

	/// <summary>Dialog/Dialog00: the Dialog with its open/close clips, text, plate and yes/yes/no buttons (layer GUI1).</summary>
	public static UnityEngine.Object Dialog00()
	{
		var go = new GameObject("Dialog00");
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in new[] { "open", "close" }) {
			anim.AddClip(new AnimationClip { name = clip, length = 0.25f }, clip);
		}
		Dialog d = go.AddComponent<Dialog>();
		d.m_eventListener = go.AddComponent<DialogEventListener>();
		d.m_rootSprite = Add<TouchSprite>("root", go, 0f, 0f);
		GameObject root = d.m_rootSprite.gameObject;
		d.m_plateSprite = Add<TouchSprite>("plate", root, 0f, 0f);
		d.m_textSprite = Add<SpriteText>("text", root, 0f, 50f);
		d.m_yesButtonLeft = DialogButton("yes", root, -120f);
		d.m_yesButtonCenter = DialogButton("yes", root, 0f);
		d.m_noButton = DialogButton("no", root, 120f);
		return go;
	}

	static TouchSprite DialogButton(string name, GameObject root, float x)
	{
		TouchSprite b = Add<TouchSprite>(name, root, x, -80f);
		b.gameObject.layer = LayerGUI1;
		b.gameObject.AddComponent<BoxCollider>().size = new Vector3(200f, 80f, 1f);
		return b;
	}

	/// <summary>BGMController.OneShot: the object each BGM plays on.</summary>
	static UnityEngine.Object BGMOneShot()
	{
		var go = new GameObject("BGMShot");
		go.AddComponent<AudioSource>();
		go.AddComponent<BGMShot>();
		return go;
	}

	/// <summary>GameData.OneShot: the object each SE or voice plays on.</summary>
	static UnityEngine.Object SEOneShot()
	{
		var go = new GameObject("OneShot");
		go.AddComponent<AudioSource>();
		go.AddComponent<OneShot>();
		return go;
	}

	/// <summary>PV/PVComp (and PV/PVComp5): the PVComponent with its title (title_bg, clips Open/Close), the PV camera,
	/// the fixed camera, the look-at points and the look-at camera.</summary>
	static UnityEngine.Object PVComp()
	{
		var go = new GameObject("PVComp");
		PVComponent pc = go.AddComponent<PVComponent>();
		pc.m_PVTitleSpriteRoot = RootSprite(Child("PVTitleMan", go), "root");
		Animation anim = Add<Animation>("title_bg", pc.m_PVTitleSpriteRoot.gameObject, 320f, -480f);
		foreach (string clip in new[] { "Open", "Close" }) {
			anim.AddClip(new AnimationClip { name = clip, length = 0.5f }, clip);
		}
		anim.gameObject.AddComponent<AlphaSprite>().isDraw = false;	// shown at TITLE_ON
		pc.m_PVCamera = CameraRig<PVCamera>(go, "PVCamera", "StageCamera", "VistaCamera");
		pc.m_MainCamera = CameraRig<PVFixCamera>(go, "FixCamera", "VistaCamera");
		pc.m_LookAtObject = Add<LookAtObject>("LookAt", go, 0f, 0f);
		pc.m_LookAtZoomObject = Add<LookAtObject>("LookAtZoom", go, 0f, 0f);
		pc.m_LookCamera = CameraRig<PVCameraLookAnime>(go, "LookCamera", "VistaCamera");
		pc.m_LookCamera.m_LookatPoint = pc.m_LookAtObject.transform;
		return go;
	}

	/// <summary>A camera rig with its cameras as children (PVCameraBase switches every child Camera); the look-at
	/// camera holds them under its AnimationPlayer.</summary>
	static T CameraRig<T>(GameObject parent, string name, params string[] cameras) where T : PVCameraBase
	{
		GameObject go = Child(name, parent), holder = go;
		if (typeof(T) == typeof(PVCameraLookAnime)) {
			holder = Add<Animation>("AnimationPlayer", go, 0f, 0f).gameObject;
		}
		foreach (string cam in cameras) {
			Add<Camera>(cam, holder, 0f, 0f);
		}
		T rig = go.AddComponent<T>();
		if (rig is PVFixCamera fix) {
			fix.m_Positions = new Vector3[27];
		}
		return rig;
	}

	/// <summary>PVCamNN_01A/DirectionCam1..3 (a camera clip) and PVSTG0301A/BG3: an object whose Animation holds a clip of its name.</summary>
	static UnityEngine.Object Animated(string name)
	{
		var go = new GameObject(name);
		go.AddComponent<Animation>().clip = new AnimationClip { name = name, length = 1f };
		return go;
	}

	/// <summary>PV/PVEditV6 (and PV/PVEdit5V6): PVEdit with its product data and the camera choice buttons, hidden until
	/// their menu opens: fixed BtnCam01-09, move Btn101-106, zoom in BtnZoomInCam107-115 and out 116-124 (three to a row,
	/// each menu in the same places), and BtnCancel.</summary>
	static UnityEngine.Object PVEditV6()
	{
		var go = new GameObject("PVEditV6");
		go.AddComponent<AcPVEdit>();
		PVEdit edit = go.AddComponent<PVEdit>();
		edit.m_SpriteRoot = RootSprite(Child("PVEditMan", go), "root");
		EditButton(edit.m_SpriteRoot, PVEdit.strBTNCancel, 10);	// below the menus
		for (int i = 0; i < 9; i++) {
			EditButton(edit.m_SpriteRoot, string.Format("BtnCam{0:D2}", i + 1), i);
		}
		for (int id = 101; id <= 106; id++) {
			EditButton(edit.m_SpriteRoot, "Btn" + id, id - 101);
		}
		for (int id = 107; id <= 124; id++) {
			EditButton(edit.m_SpriteRoot, "BtnZoomInCam" + id, (id - 107) % 9);
		}
		return go;
	}

	// A camera choice button in the i-th place of its menu: hidden, tappable on GUI0 when shown.
	static void EditButton(TouchSprite root, string name, int i)
	{
		FATouchSprite b = Add<FATouchSprite>(name, root.gameObject, 120f + 200f * (i % 3), -240f - 120f * (i / 3));
		b.ChangeSize(160f, 100f);
		b.isDraw = false;
		b.gameObject.layer = LayerGUI0;
		b.gameObject.AddComponent<BoxCollider>().size = new Vector3(160f, 100f, 1f);
	}

	/// <summary>A user's tap on a world point as the camera sees it: a touch on a device, else the mouse.</summary>
	public static void Tap(Camera camera, Vector3 world)
	{
		Vector3 v = camera.WorldToViewportPoint(world);
		var p = new Vector2(v.x * Screen.width, v.y * Screen.height);
		bool device = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
		for (int i = 0; i < 2; i++) {
			if (device) {
				UnityHost.SetTouches(new Touch { fingerId = 0, position = p, phase = i == 0 ? TouchPhase.Began : TouchPhase.Ended });
			} else {
				UnityHost.SetMouse(p, i == 0);
			}
			UnityHost.Run(i == 0 ? 6 : 1);
		}
	}

	// A root object of the level, off until the whole level is laid out.
	static GameObject Root(List<GameObject> roots, string name)
	{
		var go = new GameObject(name);
		go.active = false;
		roots.Add(go);
		return go;
	}

	static T Add<T>(string name, GameObject parent, float x, float y) where T : Component
	{
		GameObject go = Child(name, parent);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go.AddComponent<T>();
	}

	static GameObject Child(string name, GameObject parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}

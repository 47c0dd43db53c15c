// Stand-in for what only Unity's player does: the one place with host-only members. Tests and the
// Player drive the game through it: step frames, set input, platform, screen and folders, lay out a
// level's objects (LevelLoader) and register prefabs for Resources.Load. Script messages (Awake, Start,
// Update, ...) are called by name via reflection, private ones too; an exception in one is logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class UnityHost
	{
		// ---- settings ----
		public static RuntimePlatform Platform = RuntimePlatform.WindowsEditor;
		public static int ScreenWidth = 640, ScreenHeight = 960;
		public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		static string s_AssetsPath, s_StreamingAssetsPath, s_PersistentDataPath;
		/// <summary>The asset folder (src/Assets, found upwards from the working folder unless set).</summary>
		public static string AssetsPath { get { return s_AssetsPath ?? (s_AssetsPath = FindAssets()); } set { s_AssetsPath = value; } }
		public static string StreamingAssetsPath { get { return s_StreamingAssetsPath ?? Path.Combine(AssetsPath, "StreamingAssets"); } set { s_StreamingAssetsPath = value; } }
		public static string PersistentDataPath
		{
			get { return Directory.CreateDirectory(s_PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "UnityPersistentData")).FullName; }
			set { s_PersistentDataPath = value; }
		}
		/// <summary>Prefab factories for Resources.Load(path), or "&lt;bundle&gt;/&lt;name&gt;" for AssetBundle.Load.</summary>
		public static Dictionary<string, Func<Object>> Prefabs = new Dictionary<string, Func<Object>>();
		/// <summary>Lays out the objects of the level being loaded.</summary>
		public static Action<string> LevelLoader;
		public static string LoadedLevel;
		public static bool QuitRequested;

		// ---- input ----
		public static void SetMouse(Vector3 screenPos, bool pressed) { Input.s_MousePosition = screenPos; Input.s_Mouse = pressed; }
		public static void SetKey(KeyCode key, bool down) { if (down) Input.s_Keys.Add(key); else Input.s_Keys.Remove(key); }
		/// <summary>Seen from the next frame on; after a frame Began/Moved become Stationary and Ended/Canceled go away.</summary>
		public static void SetTouches(params Touch[] touches) { Input.s_Touches = touches == null ? new Touch[0] : (Touch[])touches.Clone(); }

		// ---- frames ----
		public static void Run(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Step(); }

		public static void Step()
		{
			s_Frame++;
			Time.s_Time += 1f / 60f;
			Input.s_MouseDown = Input.s_Mouse && !Input.s_MousePrev;
			Input.s_MouseUp = !Input.s_Mouse && Input.s_MousePrev;
			if (Input.s_MouseDown) Input.s_MousePressPosition = Input.s_MousePosition;
			var all = new List<Component>();
			foreach (var go in s_Objects.ToArray()) foreach (var c in go.m_Components) if (!(c is Transform)) all.Add(c);
			foreach (var b in all)
				if (Live(b) && !b.m_Started) {
					b.m_Started = true;
					object r;
					Call(b, "Start", null, false, out r);
					if (r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
				}
			Message(all, "FixedUpdate");
			Message(all, "Update");
			foreach (var c in all) {
				var b = c as MonoBehaviour;
				if ((object)b == null || b.m_Destroyed || !b.m_GameObject.ActiveInHierarchy) continue;
				foreach (var co in b.m_Coroutines.ToArray()) if (co.Ready) co.MoveNext();
				b.m_Coroutines.RemoveAll(co => co.m_Done);
			}
			Message(all, "LateUpdate");
			Message(all, "OnGUI");
			for (var due = s_DestroyQueue.FindAll(p => p.Value <= Time.time); due.Count > 0; due = s_DestroyQueue.FindAll(p => p.Value <= Time.time)) {
				s_DestroyQueue.RemoveAll(p => p.Value <= Time.time);
				foreach (var p in due) DestroyNow(p.Key);
			}
			if (s_PendingLevel != null) LoadLevel();
			Input.s_MousePrev = Input.s_Mouse;
			var kept = new List<Touch>();
			foreach (var t in Input.s_Touches) {
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
				var s = t;
				s.phase = TouchPhase.Stationary;
				kept.Add(s);
			}
			Input.s_Touches = kept.ToArray();
		}

		/// <summary>Destroys every object and clears time, input, level state and the Resources cache;
		/// the platform, screen and reachability go back to their defaults (Prefabs, LevelLoader and folders stay).</summary>
		public static void Reset()
		{
			foreach (var go in s_Objects.ToArray()) if ((object)go.transform.m_Parent == null) DestroyNow(go);
			s_Objects.Clear();
			s_DestroyQueue.Clear();
			s_Frame = 0; s_AssetDepth = 0;
			Time.s_Time = 0f;
			Input.s_MousePosition = new Vector3(0f, 0f, 0f);
			Input.s_Mouse = Input.s_MousePrev = Input.s_MouseDown = Input.s_MouseUp = false;
			Input.s_Touches = new Touch[0];
			Input.s_Keys.Clear();
			s_PendingLevel = null; s_PendingLoad = null;
			LoadedLevel = null; QuitRequested = false;
			Resources.s_Cache.Clear();
			Platform = RuntimePlatform.WindowsEditor;
			ScreenWidth = 640; ScreenHeight = 960;
			Screen.s_Orientation = ScreenOrientation.Portrait;
			InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		// ---- the player's own work (internal) ----
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		internal static int s_Frame, s_AssetDepth;
		internal static string s_PendingLevel;
		internal static AsyncOperation s_PendingLoad;
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();

		static void LoadLevel()
		{
			string level = s_PendingLevel;
			var op = s_PendingLoad;
			s_PendingLevel = null; s_PendingLoad = null;
			foreach (var go in s_Objects.ToArray())
				if (!go.m_Destroyed && (object)go.transform.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
			s_DestroyQueue.RemoveAll(p => p.Key.m_Destroyed);
			LoadedLevel = level;
			try { LevelLoader?.Invoke(level); } catch (Exception e) { Debug.LogError(e.ToString()); }
			if (op != null) op.m_IsDone = true;
		}

		static bool Enabled(Component c) { return !(c is Behaviour b) || b.m_Enabled; }
		static bool Live(Component c) { return !c.m_Destroyed && c.m_Awoken && Enabled(c) && c.m_GameObject.ActiveInHierarchy; }

		static void Message(List<Component> all, string name)
		{
			foreach (var b in all) if (b.m_Started && Live(b)) Call(b, name, null, false, out _);
		}

		/// <summary>Objects built here are assets (prefabs): not in the scene, their scripts not awoken.</summary>
		internal static Object BuildAsset(Func<Object> make)
		{
			s_AssetDepth++;
			try { return make(); } finally { s_AssetDepth--; }
		}

		/// <summary>Puts a new hierarchy (a copy) into the scene and wakes its scripts.</summary>
		internal static void Register(GameObject root)
		{
			var list = new List<GameObject>();
			Collect(root, list);
			foreach (var go in list) { go.m_IsAsset = s_AssetDepth > 0; if (!go.m_IsAsset) s_Objects.Add(go); }
			if (!root.m_IsAsset && root.ActiveInHierarchy) Activated(root, true);
		}
		static void Collect(GameObject go, List<GameObject> list) { list.Add(go); foreach (var t in go.transform.m_Children) Collect(t.m_GameObject, list); }

		/// <summary>The hierarchy under go has just become active (Awake / OnEnable) or inactive (OnDisable, coroutines stop).</summary>
		internal static void Activated(GameObject go, bool nowActive)
		{
			if (go.m_IsAsset) return;
			foreach (var c in go.m_Components.ToArray()) {
				if (c is Transform || c.m_Destroyed) continue;
				if (!nowActive) {
					(c as MonoBehaviour)?.StopAllCoroutines();
					if (c.m_Awoken && Enabled(c)) Call(c, "OnDisable", null, false, out _);
				} else if (!c.m_Awoken) Wake(c);
				else if (Enabled(c)) Call(c, "OnEnable", null, false, out _);
			}
			foreach (var t in go.transform.m_Children.ToArray()) if (t.m_GameObject.m_ActiveSelf) Activated(t.m_GameObject, nowActive);
		}

		internal static void Wake(Component c)
		{
			if (c.m_Awoken || c is Transform) return;
			c.m_Awoken = true;
			Call(c, "Awake", null, false, out _);
			if (Enabled(c) && !c.m_Destroyed) Call(c, "OnEnable", null, false, out _);
		}

		static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_Destroyed) return;
			if (o is GameObject go) {
				foreach (var c in go.m_Components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
				foreach (var t in go.transform.m_Children.ToArray()) DestroyNow(t.m_GameObject);
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				s_Objects.Remove(go);
				go.m_Destroyed = go.transform.m_Destroyed = true;
			} else if (o is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
			} else if (o is Component comp) {
				DestroyComponent(comp);
				comp.m_GameObject.m_Components.Remove(comp);
			} else o.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			if (c.m_Awoken) {
				if (Enabled(c) && c.m_GameObject.ActiveInHierarchy) Call(c, "OnDisable", null, false, out _);
				Call(c, "OnDestroy", null, false, out _);
			}
			(c as MonoBehaviour)?.m_Coroutines.Clear();
			c.m_Destroyed = true;
		}

		/// <summary>Calls the component's method of that name (private or inherited too); false if it has none.
		/// The engine's own components (AudioSource, Animation, ...) get their messages too.</summary>
		internal static bool Call(Component c, string name, object arg, bool hasArg, out object result)
		{
			result = null;
			var key = (c.GetType(), name, hasArg);
			MethodInfo m;
			if (!s_Methods.TryGetValue(key, out m)) {
				for (var t = c.GetType(); m == null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						int n = mi.GetParameters().Length;
						if (mi.Name == name && (n == 0 || (hasArg && n == 1)) && (m == null || n == 1)) m = mi;
					}
				s_Methods[key] = m;
			}
			if (m == null) return false;
			try {
				result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
			} catch (Exception e) {
				Debug.LogError(e.ToString());
			}
			return true;
		}

		internal static string Text(byte[] bytes)
		{
			string s = Encoding.UTF8.GetString(bytes ?? new byte[0]);
			return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
		}

		static string FindAssets()
		{
			foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent) {
					string p = Path.Combine(d.FullName, "src", "Assets");
					if (Directory.Exists(p)) return p;
				}
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}
	}
}

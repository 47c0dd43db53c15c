// Stand-in for UnityEngine.Resources: Load reads the asset folder (AssetsPath/Resources/<path>.*) or builds
// a prefab that the host registered in UnityHost.Prefabs; what is missing gives null, as in Unity (art ships as empty files).
// A .prefab file there is plain text: a component's type name on its own line, then field=value lines
// for its public fields (int, float, bool, string, enum; an array as comma-separated values).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			Object o;
			if (s_Cache.TryGetValue(key, out o) && o) return o;
			Func<Object> make;
			if (UnityHost.Prefabs.TryGetValue(path, out make)) {
				o = Pick(UnityHost.BuildAsset(make), systemTypeInstance);
			} else {
				string dir = Path.Combine(UnityHost.AssetsPath, "Resources", Path.GetDirectoryName(path) ?? ""), file = null;
				if (Directory.Exists(dir))
					foreach (var f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*")) {
						string ext = Path.GetExtension(f).ToLowerInvariant();
						if (ext != ".cs" && ext != ".meta" && Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) { file = f; break; }
					}
				if (file != null && Path.GetExtension(file).ToLowerInvariant() == ".prefab")
					o = Pick(UnityHost.BuildAsset(() => ReadPrefab(Path.GetFileName(path), File.ReadAllLines(file))), systemTypeInstance);
				else if (file != null) o = MakeAsset(Path.GetFileName(path), Path.GetExtension(file), () => File.ReadAllBytes(file), systemTypeInstance);
				else o = null;
			}
			return s_Cache[key] = o;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			// Only drops matching cache entries and leaves the object intact, whereas Unity frees
			// the asset and rejects GameObjects and components.
			foreach (var k in new List<string>(s_Cache.Keys)) if ((object)s_Cache[k] == (object)assetToUnload) s_Cache.Remove(k);
		}
		/// <summary>
		/// Completes at once and frees nothing, unlike Unity, which unloads assets no longer
		/// referenced over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_IsDone = true }; }

		static GameObject ReadPrefab(string name, string[] lines)
		{
			var go = new GameObject(name);
			Component c = null;
			foreach (var raw in lines) {
				string line = raw.Trim();
				if (line.Length == 0) continue;
				int eq = line.IndexOf('=');
				if (eq < 0) { c = go.AddComponent(FindType(line)); continue; }
				var f = c.GetType().GetField(line.Substring(0, eq).Trim());
				string v = line.Substring(eq + 1).Trim();
				if (f.FieldType.IsArray) {
					string[] items = v.Split(',');
					Array a = Array.CreateInstance(f.FieldType.GetElementType(), items.Length);
					for (int i = 0; i < items.Length; i++) a.SetValue(Convert.ChangeType(items[i].Trim(), f.FieldType.GetElementType(), CultureInfo.InvariantCulture), i);
					f.SetValue(c, a);
				}
				else f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, v) : Convert.ChangeType(v, f.FieldType, CultureInfo.InvariantCulture));
			}
			return go;
		}

		static Type FindType(string name)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) { var t = a.GetType(name); if (t != null) return t; }
			throw new ArgumentException("No component type " + name);
		}

		internal static Object Pick(Object o, Type type)
		{
			if ((object)o == null || type == null || type.IsInstanceOfType(o)) return o;
			return typeof(Component).IsAssignableFrom(type) && o is GameObject go ? go.GetComponent(type) : null;
		}

		/// <summary>An asset of a file (its extension tells its kind; an empty file is blank art); null without a file.</summary>
		internal static Object MakeAsset(string name, string ext, Func<byte[]> read, Type type)
		{
			Type kind = ext == null ? null : Kind(ext.ToLowerInvariant());
			if (type == null || type == typeof(Object)) type = kind;
			else if (kind != null && type.IsAssignableFrom(kind)) type = kind;
			if (type == null) return null;
			if (type == typeof(TextAsset)) return new TextAsset(name, read());
			if (type == typeof(GameObject)) return UnityHost.BuildAsset(() => new GameObject(name));
			if (typeof(Component).IsAssignableFrom(type)) return UnityHost.BuildAsset(() => new GameObject(name).AddComponent(type));
			var o = (Object)Object.Create(type);
			o.m_Name = name;
			return o;
		}

		static Type Kind(string ext)
		{
			switch (ext) {
			case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".bmp": case ".gif": case ".tif": case ".exr": return typeof(Texture2D);
			case ".mat": return typeof(Material);
			case ".wav": case ".mp3": case ".ogg": case ".aif": case ".aiff": return typeof(AudioClip);
			case ".anim": return typeof(AnimationClip);
			case ".prefab": return typeof(GameObject);
			default: return typeof(TextAsset);
			}
		}
	}
}

// Stand-in for UnityEngine.AssetBundle. A bundle is a folder of the asset folder
// (AssetsPath/StreamingAssets/<bundle>/) or, from memory, a zip archive of such files.
// Load(name) gives the file named so (its extension tells its kind; art may be an empty file) or
// a prefab the host registered in UnityHost.Prefabs as "<bundle>/<name>"; else null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, Func<byte[]>> m_Files = new Dictionary<string, Func<byte[]>>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

		AssetBundle(string name) { m_Name = name; }

		internal static AssetBundle FromFolder(string dir)
		{
			var b = new AssetBundle(Path.GetFileName(dir.TrimEnd('/', '\\')));
			foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
				if (!f.EndsWith(".meta")) { string p = f; b.m_Files[Path.GetRelativePath(dir, f).Replace('\\', '/')] = () => File.ReadAllBytes(p); }
			return b;
		}

		internal static AssetBundle FromZip(byte[] bytes, string name)
		{
			try {
				var b = new AssetBundle(name);
				using (var zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
					foreach (var e in zip.Entries) {
						if (e.FullName.EndsWith("/")) continue;
						var ms = new MemoryStream();
						using (var s = e.Open()) s.CopyTo(ms);
						byte[] data = ms.ToArray();
						b.m_Files[e.FullName] = () => data;
					}
				return b;
			} catch (InvalidDataException) {
				Debug.LogError("The asset bundle " + name + " can't be read.");
				return null;
			}
		}

		public Object Load(string name)
		{
			Object o;
			if (m_Loaded.TryGetValue(name, out o) && o) return o;
			Func<Object> make;
			if (UnityHost.Prefabs.TryGetValue(m_Name + "/" + name, out make)) {
				o = UnityHost.BuildAsset(make);
			} else {
				string file = null;
				foreach (var f in m_Files.Keys) {
					string fn = Path.GetFileName(f);
					if (string.Equals(fn, name, StringComparison.OrdinalIgnoreCase) || string.Equals(f, name, StringComparison.OrdinalIgnoreCase)
						|| string.Equals(Path.GetFileNameWithoutExtension(fn), name, StringComparison.OrdinalIgnoreCase)) { file = f; break; }
				}
				o = Resources.MakeAsset(Path.GetFileNameWithoutExtension(name), file == null ? null : Path.GetExtension(file), file == null ? null : m_Files[file], null);
			}
			return m_Loaded[name] = o;
		}

		/// <summary>With true, the objects loaded from it are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var o in m_Loaded.Values) if ((object)o != null) o.m_Destroyed = true;
			m_Loaded.Clear();
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			return new AssetBundleCreateRequest { m_IsDone = true, m_Bundle = FromZip(binary, "memory") };
		}
	}

	public sealed class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_Bundle;
		public AssetBundle assetBundle { get { return m_Bundle; } }
	}
}

// Stand-in for UnityEngine.WWW. http(s):// is fetched at once (blocking, so `yield return www`
// resumes the next frame); file://, jar:file://<obb>!/<entry> and plain paths read the file.
// A path to "<bundle>.unity3d" with no such file opens the bundle folder "<bundle>".
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly string m_Path, m_Dir, m_Error;
		readonly byte[] m_Bytes;
		AssetBundle m_Bundle;

		public WWW(string url)
		{
			try {
				if (url.StartsWith("http://") || url.StartsWith("https://")) {
					m_Path = url;
					var r = Task.Run(() => s_Http.GetAsync(url)).GetAwaiter().GetResult();
					if (r.IsSuccessStatusCode) m_Bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					else m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
					return;
				}
				string p = url.StartsWith("jar:") ? url.Substring(4) : url;
				if (p.StartsWith("file://")) p = p.Substring(7);
				int bang = p.IndexOf("!/");
				if (bang >= 0) {
					string obb = p.Substring(0, bang);
					p = Path.Combine(Directory.Exists(obb) ? obb : UnityHost.StreamingAssetsPath, p.Substring(bang + 2));
				}
				m_Path = p;
				if (File.Exists(p)) m_Bytes = File.ReadAllBytes(p);
				else if (Directory.Exists(p)) m_Dir = p;
				else if (Directory.Exists(Path.ChangeExtension(p, null))) m_Dir = Path.ChangeExtension(p, null);
				else m_Error = "Couldn't open file " + p;
			} catch (Exception e) {
				m_Error = e.Message;
			}
		}

		/// <summary>
		/// The version is ignored and nothing is cached here; Unity keeps downloaded bundles in its
		/// cache by URL and version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		/// <summary>Releases the loaded bundle (Unity frees the download's native memory).</summary>
		public void Dispose() { m_Bundle = null; }

		public string error { get { return m_Error; } }
		public string text { get { return UnityHost.Text(m_Bytes); } }
		public AssetBundle assetBundle
		{
			get {
				if ((object)m_Bundle == null && m_Error == null)
					m_Bundle = m_Dir != null ? AssetBundle.FromFolder(m_Dir) : AssetBundle.FromZip(m_Bytes, Path.GetFileNameWithoutExtension(m_Path));
				return m_Bundle;
			}
		}
	}
}

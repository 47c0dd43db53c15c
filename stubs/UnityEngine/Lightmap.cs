// Stand-in for UnityEngine.LightmapData, LightmapSettings and LightmapsMode: plain state, no lighting.
namespace UnityEngine
{
	public sealed class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
		public Texture2D lightmapNear { get; set; }
	}

	public enum LightmapsMode { CombinedDirectional = 1 }

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
		public static LightmapsMode lightmapsMode { get; set; }
	}
}

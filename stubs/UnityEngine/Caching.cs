// Stand-in for UnityEngine.Caching. The stand-in's WWW keeps no download cache, so there is nothing to clean.
namespace UnityEngine
{
	public static class Caching
	{
		public static bool CleanCache() { return true; }
	}
}

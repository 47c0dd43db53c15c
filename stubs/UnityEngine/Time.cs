// Stand-in for UnityEngine.Time: game time advanced by UnityHost, 60 frames a second.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time;
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get { return s_Time; } }
		public static float realtimeSinceStartup { get { return s_Time; } }
	}
}

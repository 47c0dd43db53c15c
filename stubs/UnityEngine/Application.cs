// Stand-in for UnityEngine.Application. Level loads are carried out by UnityHost at the end of the frame;
// platform, folders and reachability are the host's settings.
namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return UnityHost.Platform; } }
		public static string streamingAssetsPath { get { return UnityHost.StreamingAssetsPath; } }
		public static string persistentDataPath { get { return UnityHost.PersistentDataPath; } }
		public static NetworkReachability internetReachability { get { return UnityHost.InternetReachability; } }

		public static void LoadLevel(string name) { LoadLevelAsync(name); }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			UnityHost.s_PendingLevel = levelName;
			return UnityHost.s_PendingLoad = new AsyncOperation();
		}
		public static void Quit() { UnityHost.QuitRequested = true; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		public bool isDone { get { return m_IsDone; } }
	}

	public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }
}

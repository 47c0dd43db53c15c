// Stand-in for UnityEngine.Screen: the size set by UnityHost (640x960 unless told otherwise).
// On a device (Android, iPhone) a change of orientation turns the screen: width and height swap.
namespace UnityEngine
{
	public static class Screen
	{
		internal static ScreenOrientation s_Orientation = ScreenOrientation.Portrait;

		public static int width { get { return UnityHost.ScreenWidth; } }
		public static int height { get { return UnityHost.ScreenHeight; } }

		public static ScreenOrientation orientation
		{
			get { return s_Orientation; }
			set {
				bool device = UnityHost.Platform == RuntimePlatform.Android || UnityHost.Platform == RuntimePlatform.IPhonePlayer;
				bool landscape = value == ScreenOrientation.LandscapeLeft;
				if (device && landscape != (UnityHost.ScreenWidth > UnityHost.ScreenHeight)) {
					int w = UnityHost.ScreenWidth;
					UnityHost.ScreenWidth = UnityHost.ScreenHeight;
					UnityHost.ScreenHeight = w;
				}
				s_Orientation = value;
			}
		}
	}

	public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3 }
}

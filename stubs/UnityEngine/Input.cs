// Stand-in for UnityEngine.Input (mouse button 0, touches, keys), fed by UnityHost between frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static Vector3 s_MousePosition, s_MousePressPosition;
		internal static bool s_Mouse, s_MousePrev, s_MouseDown, s_MouseUp;
		internal static Touch[] s_Touches = new Touch[0];
		internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		/// <summary>
		/// Any button but 0 reads false here, unlike Unity, which also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_Mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape = 27, Home = 278, Menu = 319 }
}

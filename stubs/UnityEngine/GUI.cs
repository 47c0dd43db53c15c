// Stand-in for UnityEngine.GUI and Gizmos (Unity 4 immediate-mode drawing): nothing is drawn,
// no control is ever clicked; each control gives back the value passed in.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;

		public static bool Button(Rect position, string text) => false;
		public static bool Toggle(Rect position, bool value, string text) => value;
		public static void Label(Rect position, string text) { }
		public static string TextField(Rect position, string text, int maxLength) => text;
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) => value;
		public static int Toolbar(Rect position, int selected, string[] texts) => selected;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}

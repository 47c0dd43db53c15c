// Stand-in for UnityEngine.GUI and Gizmos (Unity 4 immediate-mode drawing): nothing is drawn. The controls
// answer the mouse in GUI space (y down from the top of the screen): a Button is true in the OnGUI call of
// the frame where the mouse is released inside it, a Toolbar gives the cell clicked, a Toggle flips on a
// click, a slider follows a drag pressed inside it, a TextField keeps its text.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;

		public static bool Button(Rect position, string text) => Clicked(position);
		public static bool Toggle(Rect position, bool value, string text) => Clicked(position) ? !value : value;
		public static void Label(Rect position, string text) { }
		public static string TextField(Rect position, string text, int maxLength) => text;
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) =>
			Dragged(position) ? Mathf.Lerp(leftValue, rightValue, (Point(Input.mousePosition).x - position.x) / position.width) : value;
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) =>
			Dragged(position) ? Mathf.Lerp(topValue, bottomValue, (Point(Input.mousePosition).y - position.y) / position.height) : value;
		public static int Toolbar(Rect position, int selected, string[] texts) =>
			Clicked(position) ? (int)((Point(Input.mousePosition).x - position.x) * texts.Length / position.width) : selected;
		public static void DrawTexture(Rect position, Texture image) { }

		/// <summary>A screen point (y up from the bottom) in GUI space.</summary>
		static Vector2 Point(Vector3 screen) => new Vector2(screen.x, Screen.height - screen.y);
		static bool Inside(Rect r, Vector2 p) => p.x >= r.x && p.x < r.xMax && p.y >= r.y && p.y < r.yMax;
		static bool Clicked(Rect r) => Input.GetMouseButtonUp(0) && Inside(r, Point(Input.mousePosition));
		static bool Dragged(Rect r) => Input.GetMouseButton(0) && Inside(r, Point(Input.s_MousePressPosition));
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}

// Stand-in for UnityEngine.Rect (Unity 4): a 2D rectangle (x, y = min corner).
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float left, float top, float width, float height) { x = left; y = top; this.width = width; this.height = height; }

		public static Rect MinMaxRect(float left, float top, float right, float bottom) => new Rect(left, top, right - left, bottom - top);

		public float xMin => x;
		public float yMin => y;
		public float xMax => x + width;
		public float yMax => y + height;

		public override string ToString() => string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
	}
}

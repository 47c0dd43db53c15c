// Stand-in for UnityEngine.Texture, Texture2D and GUITexture (Unity 4): size and name only, no pixels.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture { }

	public class GUITexture : Behaviour
	{
		public Color color { get; set; } = Color.gray;
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
	}
}

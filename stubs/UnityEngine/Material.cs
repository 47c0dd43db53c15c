// Stand-in for UnityEngine.Material (Unity 4): holds its textures, colours and main texture offset; no shader.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		/// <summary>A blank material (the stand-in's default for renderers and placeholders).</summary>
		public Material() { name = ""; }

		public Material(Material source)
		{
			name = source.name + " (Instance)";
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			mainTextureOffset = source.mainTextureOffset;
		}

		public Texture mainTexture { get { m_Textures.TryGetValue("_MainTex", out Texture t); return t; } set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get; set; }

		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }
	}
}

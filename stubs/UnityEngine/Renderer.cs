// Stand-in for UnityEngine.Renderer, MeshRenderer and TrailRenderer (Unity 4): plain state, no drawing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;

		Material[] m_Materials;
		Renderer m_InstancedBy;

		/// <summary>As in Unity, reading the materials gives this renderer its own copies (also after Instantiate).</summary>
		public Material[] materials
		{
			get {
				if (m_Materials == null) {
					m_Materials = new Material[] { new Material() };
				} else if (m_InstancedBy != this) {
					Material[] copies = new Material[m_Materials.Length];
					for (int i = 0; i < copies.Length; i++) copies[i] = m_Materials[i] == null ? null : new Material(m_Materials[i]);
					m_Materials = copies;
				}
				m_InstancedBy = this;
				return m_Materials;
			}
			set { m_Materials = value; m_InstancedBy = this; }
		}

		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set {
				if (m_Materials == null || m_Materials.Length == 0) m_Materials = new Material[1];
				else if (m_InstancedBy != this) m_Materials = (Material[])m_Materials.Clone();
				m_Materials[0] = value;
				m_InstancedBy = this;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
	}
}

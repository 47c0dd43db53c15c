// Stand-in for UnityEngine.TextAsset: the bytes of a text or binary file of the asset folder.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		internal TextAsset(string name, byte[] bytes) { m_Name = name; m_Bytes = bytes; }

		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return UnityHost.Text(m_Bytes); } }
	}
}

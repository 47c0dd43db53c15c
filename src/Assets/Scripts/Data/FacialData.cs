/*
 * Holds facial data set in the inspector: each entry has an ID, eye UV coordinates and a step
 * sequence that pairs a UV element number with a time.
 */
using UnityEngine;

public class FacialData : MonoBehaviour {
	
	public FacialDataItem[] m_Facial;
}

[System.Serializable]
public class FacialDataItem
{
	public int m_ID;
	public int m_CloseEyeNum;
	public int m_TextureNum;
	public Vector2[] m_EyeUV;
	public FacialItem[] m_Seq;
}

[System.Serializable]
public class FacialItem
{
	public int m_UVElementNum;
	public float m_PutTime;
}

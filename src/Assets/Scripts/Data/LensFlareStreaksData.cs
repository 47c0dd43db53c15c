/*
 * Holds a list of streak entries set in the inspector, each holding only a color.
 */
using UnityEngine;

public class LensFlareStreaksData : MonoBehaviour {
	
	public LensFlareStreaksDataItem[] m_LensFlareDataItems;
}

[System.Serializable]
public class LensFlareStreaksDataItem
{
	public Color	m_Color;			//カラー
}

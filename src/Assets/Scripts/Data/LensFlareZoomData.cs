/*
 * Holds zoom flare data set in the inspector: each entry has a color and two arrays of items, and
 * each item gives a size and a position as a percentage from the center.
 */
using UnityEngine;

public class LensFlareZoomData : MonoBehaviour {
	
	public LensFlareZoomDataItem[] m_LensFlareDataItems;
}

//移動ごとのデータ
[System.Serializable]
public class LensFlareZoomDataItem
{
	public Color				m_Color;						//カラー
	public LensFlareZoomItem[]	m_LensFlareZoomItems;			//LensFlreア紙設定アイテム
	public LensFlareZoomItem[]	m_LensFlareZoomItems2;			//LensFlreア紙設定アイテム 裏用
}

//反射光設定アイテム
[System.Serializable]
public class LensFlareZoomItem
{
	public float	Size;			//サイズ
	public float	ParcentPos;		//中心からのピクセルパーセント位置
}

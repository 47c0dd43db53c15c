/*
 * Copies the minigame list set in the inspector into a new ArrayList; items compare by m_Sort
 * alone, so sorting ignores m_Type.
 */
using UnityEngine;
using System;
using System.Collections;

public class MinigameListData : MonoBehaviour {
	
	public MiniGameListDataItem[] m_List;
	
	//ArrayList型で返してあげる
	public ArrayList GetDataList()
	{
		ArrayList al = new ArrayList();
		
		foreach(MiniGameListDataItem i in m_List)
		{
			al.Add(i);
		}
		
		return al;
	}
}

[System.Serializable]
public class MiniGameListDataItem : IComparable
{
	public MiniGameType	m_Type;			//ソート1
	public int			m_ID;
	public string		m_Title;
	public int			m_WP;
	public int			m_Sort;			//ソート2
	
	public int CompareTo(object obj)
    {
        // obj must be a non-null MiniGameListDataItem, otherwise the cast or the field access
        // throws.
        return m_Sort.CompareTo(((MiniGameListDataItem)obj).m_Sort);
    }

}

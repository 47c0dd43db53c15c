/*
 * Holds WP tables for training and PV minigames, where each entry has an ID and rank values, four
 * by default.
 */
using UnityEngine;

public class MinigameWPData : MonoBehaviour {
	
	public MiniGameWPDataItem[] m_TrainingWP;
	public MiniGameWPDataItem[] m_PVWP; 
}

[System.Serializable]
public class MiniGameWPDataItem
{
	public int m_ID;
	public int[] m_RankWP = new int[4];
}

/*
 * Holds four serializable float speeds, one each for the Wait, VLAP, Finish and FinishLP motions.
 */
using UnityEngine;
using System;
[System.Serializable]
public class MiniGameDanceSpeedDataItem {
	public float m_WaitSpeed;		//!< Waitモーションで使用するSpeed;
	public float m_RythmSpeed;		//!< VLAPモーションで使用するSpeed;
	public float m_FinishSpeed;		//!< Finishモーションで使用するSpeed;
	public float m_FinishLpSpeed;	//!< FinishLPモーションで使用するSpeed;
}

/*
 * Plain data for one parsed talk line, filled field by field by EvTalks.ParseItem.
 */
using UnityEngine;

// 喋りアイテム
public class TalkEventItem
{
    public short m_WP;
    public short m_Favorability;
    public string m_Message;
    public ushort m_usCtrl;
    public int m_Motion;
    public int m_Eye;
    public int m_Mouth;
    public int m_VoiceNum;
}

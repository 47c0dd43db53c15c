/*
 * Speaks the time as a queue of three clips. VoicePlay maps the hour and minute to three item
 * indexes and starts the first voice. SelfUpdate, run each frame by the base class, plays the next
 * index once GameData reports that the current voice has stopped. m_isPlaying and m_VoiceIndexes
 * are the shared state, and VoiceStop clears both.
 */
using UnityEngine;
using System.Collections;

public class EvTouchClockTalk : EvTalks
	{
		private enum ResourceType
		{
		    EVCLKD, EVCLKV,
		};
		
		private bool m_isPlaying = false;       // 自分が再生中かどうか
    	private int m_VoiceNum = 0;

		/// <summary>
		/// Each row is a minute range whose start is inclusive and whose end is exclusive. Together
		/// the rows cover minutes 0 to 59 once each, and the matching row number picks the third
		/// clip.
		/// </summary>
		int[,] MinuteRange = new int[,]{
		        { 0, 1  },      // Standard
		        { 30, 31  },      // Standard
		        { 46, 60  },      // Standard
		        { 1, 16  },     // 15
		        { 16, 30  },    // 30
		        { 31, 46  },    // 45
		    };
		
		private System.Collections.ArrayList m_VoiceIndexes = new System.Collections.ArrayList();

    private void Start()
    {
        int index = 0;
        foreach (string s in System.Enum.GetNames(typeof(ResourceType)))
            m_ResourceName[index++] = s;

        m_ResourceVoiceIndex = 1;
        m_ResourceVoiceMin = 1301;
        m_ResourceVoiceMax = 1331;
        m_ResourceVoiceCount = 31;
        m_ClassName = GetType().Name;
        Initalize();
    }
    
    // 更新（派生クラス用）
    protected override void SelfUpdate()
    {
    	if(!m_isPlaying){ return; }
        if(m_VoiceIndexes.Count == 0){
        	m_isPlaying = false;
        	return;
        }
        
        // When the current voice has stopped, the finished index is dropped and the next one, if
        // any, is played.
        if (GameData.Instance.IsVoiceStop(m_VoiceNum, (uint)GameData.Instance.PlayCharacter))
        {
            m_VoiceIndexes.RemoveAt(0);
            if (m_VoiceIndexes.Count != 0){
            	TalkEventItem item = this.EventItem((int)m_VoiceIndexes[0]);
            	m_VoiceNum = item.m_VoiceNum;
            	GameData.Instance.VoicePlay(m_VoiceNum, (uint)GameData.Instance.PlayCharacter);
            }
            else
            {
                m_isPlaying = false;
            }
        }
    }
    
    // ボイスの割り振り
    public void VoicePlay(System.DateTime _nowTime)
	{
	    // These are absolute voice IDs; subtracting m_ResourceVoiceMin (1301) turns them into item
	    // indexes.
	    int id01 = 1325;
	    int id02 = m_ResourceVoiceMin;      // ベースIDを先取り
	    int id03 = 1326;
	
	    int hour = _nowTime.Hour;
	    int minute = _nowTime.Minute;
	
	    for( int i = 0 ; i < 6 ; i++ ){
	        if( MinuteRange[i,0] <= minute && minute < MinuteRange[i,1] )
	        {
	            // id03のベースIDを確定させておく
	            id03 += i;
	
	            // more(はぼSEと被る)かhourにプラスするかを判別したいのでここで確保しておく
	            if( i == 2 ) // more
	            {
	                // Minutes 46 to 59 fall in row 2, which also moves the hour on by one,
	                // wrapping 23 to 0.
	                hour++;
	                hour %= 24;
	            }
	
	            break;
	        }
	    }
	    id02 += hour;
	
	    // At 14:50, row 2 gives id03 = 1328 and hour 15, so the queued indexes are 24, 15 and 27.
	    id01 = id01 - m_ResourceVoiceMin;
	    id02 = id02 - m_ResourceVoiceMin;
	    id03 = id03 - m_ResourceVoiceMin;
	
	    //再生クリア
	    m_VoiceIndexes.Clear();
	
	    //再生リストに突っ込む
	    m_VoiceIndexes.Add(id01);
	    m_VoiceIndexes.Add(id02);
	    m_VoiceIndexes.Add(id03);
	
	    TalkEventItem item = this.EventItem(id01);
		m_VoiceNum = item.m_VoiceNum;
    	GameData.Instance.VoicePlay(m_VoiceNum, (uint)GameData.Instance.PlayCharacter);
    	// Set after the first voice starts, so that SelfUpdate takes over the rest of the queue.
    	m_isPlaying = true;
	}
	public bool IsVoicePlay()
	{
		return m_isPlaying;
	}
	public void VoiceStop()
	{
		if(m_isPlaying)
		{
			m_isPlaying = false;
			GameData.Instance.VoiceStop((uint)GameData.Instance.PlayCharacter);
			m_VoiceIndexes.Clear();
		}
	}
}

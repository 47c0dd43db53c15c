/*
 * Supplies cheer talk lines from the EVCTBD and EVCTBV bundles, with voice IDs 901 to 960. It
 * picks a line either by a direct 1-based number or by a random draw among the lines tagged with a
 * given favorable level.
 */
using UnityEngine;
using System.Collections;

public class EvCheerTalk : EvTalks
{
		private enum ResourceType
		{
		    EVCTBD, EVCTBV,
		};
		
		private void Start()
		{
		    int index = 0;
		    foreach (string s in System.Enum.GetNames(typeof(ResourceType)))
		        m_ResourceName[index++] = s;
		
		    m_ResourceVoiceIndex = 1;
		    m_ResourceVoiceMin = 901;
		    m_ResourceVoiceMax = 960;
		    m_ResourceVoiceCount = 60;
		    m_ClassName = GetType().Name;
		    Initalize();
		}
		
		/// <summary>
		/// A _fource of 0 means a draw by favorable level. Any other value is a 1-based item number
		/// clamped into range, so 5 gives item 4, and 1000 with 60 items gives item 59.
		/// </summary>
		public TalkEventItem LotteryEventItem(int _fource,int _favorableLevel)
		{
				int lot;
				lot = _fource;
				
				if(lot == 0)
				{
						return LotteryFLvEventItem(_favorableLevel); // テーブルを使用して発声
				}
				else
				{
						lot -=1;
						lot = Mathf.Clamp(lot,0,m_TotalItemCount-1);
						TalkEventItem item = (TalkEventItem)m_EvItem[lot];
			
						return item;
				}

		}
		
		/// <summary>
		/// 好感度レベルに応じた喋りをテーブルから抽選して返す
		/// </summary>
		public TalkEventItem LotteryFLvEventItem(int _favorableLevel)
		{
				ArrayList itemList = new ArrayList();
			
				foreach(TalkEventItem item in m_EvItem)
				{
						// A line matches if the level sits in either byte of m_usCtrl, so a
						// control value of 0x0302 matches levels 2 and 3.
						if((item.m_usCtrl & 0xFF) == _favorableLevel || (item.m_usCtrl & 0xFF00) >> 8 == _favorableLevel)
						{
								itemList.Add(item);
						}
						else
						{
								continue;
						}
				}
				
				// Random.Range with int arguments excludes its upper bound, so every matching line
				// has an equal chance.
				TalkEventItem ret = (TalkEventItem)itemList[UnityEngine.Random.Range(0, itemList.Count)];
				
				itemList.Clear();
				itemList = null;
				
				return ret;
		}
}

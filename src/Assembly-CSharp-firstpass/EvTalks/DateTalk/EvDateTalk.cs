/*
 * Loads anniversary lines for one month chosen by the caller. Start only sets m_InitDelay.
 * SelfUpdate waits until InitEventMonth is nonzero, then picks the voice ID range from per-month
 * tables and runs Initalize. Lines are looked up by a month and day encoded in m_usCtrl.
 */
using UnityEngine;

public class EvDateTalk : EvTalks
{
		private enum ResourceType
		{
		    EVSDTD, EVSDTW,
		};
		
		/// <summary>
		/// The tables hold two entries per month, indexed by (month - 1) * 2 plus the character
		/// type value.
		/// </summary>
		private static int[] m_VoiceCounts = {
			    31, 31, 29, 29, 31, 31, 30, 30, 31, 31, 30, 30,	// 1～6月
			    31, 31, 31, 31, 30, 30, 31, 31, 30, 30, 31, 31,	// 7～12月
			};

		private static int[] m_VoiceMins = {
			    501, 501, 532, 532, 561, 561, 592, 592, 622, 622, 653, 653,	// 1～6月
			    683, 683, 714, 714, 745, 745, 775, 775, 806, 806, 836, 836,	// 7～12月
			};

		private static int[] m_VoiceMaxs = {
			    531, 531, 560, 560, 591, 591, 621, 621, 652, 652, 682, 682,	// 1～6月
			    713, 713, 744, 744, 774, 774, 805, 805, 835, 835, 866, 866,	// 7～12月
			};

		private int m_EventMonth = 0;

    public int InitEventMonth
    {
        get
        {
            return m_EventMonth;
        }
        set
        {
            m_EventMonth = value;
        }
    }

    private void Start()
    {
        // Blocks the base polling until SelfUpdate has set the resource names.
        m_InitDelay = true;
    }

    protected override void SelfUpdate()
    {
        // 記念日数の指定が無ければ処理しない
        if (InitEventMonth == 0) { return; }

        if (m_InitDelay)
        {
            m_ResourceName[0] = "EVSDTD";

            // リソースファイル名の生成
            int idx = (InitEventMonth - 1) * 2 + (int)EvTouchTalk.EventChType;

            m_ResourceName[1] = string.Format("EVSDT{0}", InitEventMonth);

            m_ResourceVoiceIndex = 1;
            m_ResourceVoiceMin = m_VoiceMins[idx];
            m_ResourceVoiceMax = m_VoiceMaxs[idx];
            m_ResourceVoiceCount = m_VoiceCounts[idx];
            m_ClassName = GetType().Name;
            Initalize();
            // Cleared after Initalize so that the base Update begins polling on the next frame.
            m_InitDelay = false;
        }
    }

    // 記念日喋りの検索
    public TalkEventItem EventItem( int _day, int _month )
    {
        // 記念日時刻を生成
        ushort evTime = (ushort)(_month << 8);
        // December 25 gives 0x0C00 | 0x19 = 0x0C19. The first item whose control value equals it
        // is returned; otherwise the method returns null.
        evTime |= (ushort)_day;

        foreach (TalkEventItem item in m_EvItem)
        {
            // 記念日喋りと一致したらそれを返す
            if (item.m_usCtrl == evTime)
            {
                return item;
            }
        }
        return null;

    }
}

/*
 * Detects touch combos on the communication screen. EventNotification records each tap, flick or
 * drag with its time, drops entries older than m_ComboTime seconds and keeps no more entries than
 * the longest pattern. IsEvent then checks whether the newest entries end with one of the three
 * patterns within m_ComboTime. On a match it returns a random event index from that pattern's
 * share of the scene's combo table and clears the history. Start fills the patterns and the
 * history limit, so it must run before the first notification.
 */
using UnityEngine;
using System;
using System.Collections;

public class ComboMan : MonoBehaviour
{
    private struct TouchEventInfo
    {
        public EvTouchTalk.EvTouchTalkActionType m_EvType;
        public DateTime m_EvTime;
        public TouchEventInfo(EvTouchTalk.EvTouchTalkActionType type)
        {
            m_EvType = type;
            m_EvTime = GameData.DateTimeNow;
        }
    }
    public enum ComboType
    {
        FFT = 0,
        STF,
        TST,
    }

    private int m_ComboMaxLen = 0;
    /// <summary>
    /// One action sequence per ComboType, filled in Start and indexed by the enum value.
    /// </summary>
    private EvTouchTalk.EvTouchTalkActionType[][] touches = new EvTouchTalk.EvTouchTalkActionType[Enum.GetValues(typeof(ComboType)).Length][];
    /// <summary>
    /// Seconds within which a combo's first and last touch must fall; it is also the age at which
    /// recorded touches are dropped.
    /// </summary>
    public float m_ComboTime = 20.0f;
    private ArrayList m_PreEvTouch = new ArrayList();

    public void EventNotification(EvTouchTalk.EvTouchTalkActionType touch_type)
    {
        if (m_PreEvTouch.Count <= 0)
        {
            m_PreEvTouch.Add(new TouchEventInfo(touch_type));
        }
        else
        {
            DateTime now_time = GameData.DateTimeNow;

            TimeSpan ts;
            // Walks from newest to oldest, so removals do not shift the entries still to be
            // visited.
            for (int i = m_PreEvTouch.Count - 1; i >= 0; --i)
            {
                TouchEventInfo pre_info = (TouchEventInfo)m_PreEvTouch[i];

                ts = now_time - pre_info.m_EvTime;
                if (ts.TotalSeconds > m_ComboTime)
                {
                    m_PreEvTouch.Remove(pre_info);
                }
            }

            m_PreEvTouch.Add(new TouchEventInfo(touch_type));
        }

        // Removes only the oldest entry, which is enough because each call adds exactly one.
        if (m_PreEvTouch.Count > m_ComboMaxLen)
        {
            m_PreEvTouch.RemoveAt(0);
        }

        return;
    }
    public void FlagReset()
    {
        m_PreEvTouch.Clear();
        return;
    }

    /// <summary>
    /// The history is consumed only when a combo matches.
    /// </summary>
    public bool IsEvent(out int _eventIndex)
    {
        bool isCombo = false;
        _eventIndex = 0;

        isCombo = CheckIsCombo(out _eventIndex);

        return isCombo;
    }

    private CommunicateScene Scene { get { return gameObject.GetComponent<CommunicateScene>(); } }


	public void Start()
    {
        touches[(int)ComboType.FFT] = new EvTouchTalk.EvTouchTalkActionType[]
        {
            EvTouchTalk.EvTouchTalkActionType.Flick,
            EvTouchTalk.EvTouchTalkActionType.Flick,
            EvTouchTalk.EvTouchTalkActionType.Tap
        };
        touches[(int)ComboType.STF] = new EvTouchTalk.EvTouchTalkActionType[]
        {
            EvTouchTalk.EvTouchTalkActionType.Drag,
            EvTouchTalk.EvTouchTalkActionType.Tap,
            EvTouchTalk.EvTouchTalkActionType.Flick
        };
        touches[(int)ComboType.TST] = new EvTouchTalk.EvTouchTalkActionType[]
        {
            EvTouchTalk.EvTouchTalkActionType.Tap,
            EvTouchTalk.EvTouchTalkActionType.Drag,
            EvTouchTalk.EvTouchTalkActionType.Tap
        };

        // m_ComboMaxLen becomes the longest pattern length, which is 3 with the patterns above.
        int combo_count = Enum.GetValues(typeof(ComboType)).Length;
        for (int j = 0; j < combo_count; ++j)
        {
            int t_maxCount = touches[j].Length;
            if (t_maxCount > m_ComboMaxLen)
            {
                m_ComboMaxLen = t_maxCount;
            }
        }
    }

    public void OnDestroy()
    {
        m_PreEvTouch.Clear();
    }

	private EvTouchTalkCombo GetEvTouchTalkCombo()
	{
		return Scene.GetEvTouchTalkCombo();
	}

    /// <summary>
    /// Splits the combo table's events into three equal ranges in ComboType order and picks one at
    /// random. Random.Range with ints excludes the upper bound, so with 10 events FFT picks 0-2,
    /// STF 3-5 and TST 6-9, with the remainder going to TST.
    /// </summary>
    public int GetEventIndex(ComboType combo_type)
    {
        int ret_index = 0;
        EvTouchTalkCombo combo_table = GetEvTouchTalkCombo();

        int range_min = 0;
        int range_max = combo_table.EventCount();

        int combo_count = Enum.GetValues(typeof(ComboType)).Length;
        switch (combo_type)
        {
            //FFT
            case ComboType.FFT:
                {
                    range_max = range_max / combo_count;
                    break;
                }
            //STF
            case ComboType.STF:
                {
                    range_min = range_max / combo_count;
                    range_max = (range_max / combo_count) * 2;
                    break;
                }
            //TST
            case ComboType.TST:
                {
                    range_min = (range_max / combo_count) * 2;
                    break;
                }
        }

        ret_index = UnityEngine.Random.Range(range_min, range_max);

        return ret_index;
    }

    /// <summary>
    /// Tests patterns in ComboType order and stops at the first match, using the last
    /// pattern-length entries as the window. For example, with history Flick, Flick, Tap, FFT gets
    /// start_i 0 and matches if the first Flick is at most m_ComboTime seconds before the Tap.
    /// </summary>
    private bool CheckIsCombo(out int _eventIndex)
    {
        bool isCombo = false;
        _eventIndex = 0;

        int combo_count = Enum.GetValues(typeof(ComboType)).Length;

        for (int i = 0; i < combo_count; ++i)
        {
            int t_maxCount = touches[i].Length;

            if (t_maxCount <= m_PreEvTouch.Count)
            {
                int start_i = m_PreEvTouch.Count - 1 - (t_maxCount - 1);

                TouchEventInfo t_preInfo = (TouchEventInfo)m_PreEvTouch[start_i];
                TouchEventInfo t_nowInfo = (TouchEventInfo)m_PreEvTouch[m_PreEvTouch.Count - 1];

                TimeSpan ts = t_nowInfo.m_EvTime - t_preInfo.m_EvTime;
                if (ts.TotalSeconds <= m_ComboTime)
                {
                    // 時間もOK
                    for (int j = 0; j < t_maxCount; ++j)
                    {
                        // Any mismatch ends this pattern; reaching the last position means every
                        // action matched.
                        if (touches[i][j] != ((TouchEventInfo)m_PreEvTouch[start_i + j]).m_EvType)
                        {
                            break;
                        }

                        if (j == (t_maxCount - 1))
                        {
                            // MAX
                            isCombo = true;
                            _eventIndex = GetEventIndex((ComboType)i);
                            // Clearing the history keeps the same touches from triggering a second
                            // combo.
                            m_PreEvTouch.Clear();
                            break;
                        }
                    }
                }
            }

            if(true == isCombo)
            {
                break;
            }
        }
        return isCombo;
    }
}

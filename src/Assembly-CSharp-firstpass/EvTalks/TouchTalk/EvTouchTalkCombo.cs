/*
 * Loads the combo touch-talk table and its voices for the character in EvTouchTalk.EventChType,
 * then decodes the table into one flat list of TouchTalkItem records. Start requests the EVTKCD
 * and EVTKCV bundles and registers the voice bundle. Update polls until both bundles load, sets
 * IsReady and parses once. OnDestroy unregisters the voices and releases the bundles. Records
 * share the layout that EvTouchTalk.ParseItem decodes.
 */
using UnityEngine;
using System;
using System.Collections;

public class EvTouchTalkCombo : MonoBehaviour {

	// Define the enumerated types.                                             //列挙系処理
    public bool IsReady     { get; set; }

    protected enum ResourceType
    {
        EVTKCD, EVTKCV,
    }

    private int m_VoiceResHandle;
    private short m_TotalItemCount;
    private GameObject[] m_ResourceGameObjs = new GameObject[Enum.GetValues(typeof(ResourceType)).Length];
    private ArrayList m_EvItem = null;
    
    // # Unity Event Function
    // ---------------------------------------------------------------- 
	// Use this for initialization
    void Start()
    {
        int index = 0;
        foreach (string ResName in Enum.GetNames(typeof(ResourceType)))
        {
            string resname = string.Format("{0}{1}{2}", ResName, EvTouchTalk.EventChType.ToString().Substring(0, 1), ResourceMan.VersionName());
            m_ResourceGameObjs[index++] = ResourceMan.Instance.ReadAssetBundle(ref resname);
        }
        ResourceObj resource = ResourceMan.Resource(m_ResourceGameObjs[(int)ResourceType.EVTKCV]);
        // The handle is kept for OnDestroy, which skips unregistering when it is zero.
        m_VoiceResHandle = ResourceMan.Instance.AddVoiceResInfo( 201, 245, 45, resource );
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
    void OnDestroy()
    {
        ResourceMan resman = ResourceMan.Instance;
        if (m_VoiceResHandle != 0 && resman != null) resman.RemoveVoiceResInfo(m_VoiceResHandle);

        for (int cnt = 0; cnt < Enum.GetValues(typeof(ResourceType)).Length; cnt++)
        {
            GameObject res_obj = m_ResourceGameObjs[cnt];
            if (res_obj != null)
            {
                m_ResourceGameObjs[cnt] = null;
                if (resman != null) ResourceMan.Instance.DestroyAssetBundle(ref res_obj);
            }
        }
    }

	/// <summary>
	/// Update this instance.
	/// </summary>
    void Update()
    {

        if (!IsReady)
        {
            int count = 0;
            foreach (GameObject res_obj in m_ResourceGameObjs)
            {
                if (ResourceMan.Resource(res_obj).Result == ResourceObj.ResultType.OK) count++;
            }
            if (count == Enum.GetValues(typeof(ResourceType)).Length)
            {
                // Set before parsing, so this block runs only once.
                IsReady = true;
                ResourceObj res = ResourceMan.Resource(m_ResourceGameObjs[(int)ResourceType.EVTKCD]);
                string file_name = "EvTouchTalkCombo";
                TextAsset ta = res.GetTextAsset(ref file_name);
                byte[] data = ta.bytes;
                ParseTouchTalkEventData(ref data);
            }
        }
    }

	/// <summary>
	/// 発生イベント数取得関数
	/// </summary>
	/// <returns>イベント数.</returns>
    public int EventCount()
    {
        return m_TotalItemCount;
    }

	/// <summary>
	/// 発生イベント取得関数
	/// </summary>
	/// <returns>タッチトークイベントデータ.</returns>
	/// <param name="_index">インデックス.</param>
    public TouchTalkItem GetEventItem(int _index)
    {
		// m_EvItem stays null until parsing, so this requires IsReady, and _index must be below
		// EventCount().
		TouchTalkItem item = (TouchTalkItem)m_EvItem[_index];
		return item;
    }

	/// <summary>
	/// タッチトークイベントデータ解析関数
	/// </summary>
	/// <param name="_data">初期化格納データ.</param>
	public void ParseTouchTalkEventData( ref byte[] _data )
	{
		// Unlike EvTouchTalk's header, there is no per-action table: the first two bytes are
		// skipped, the Int16 count sits at offset 2, and the records follow directly at offset 4.
		int cpos = 2;
		
		m_TotalItemCount = BitConverter.ToInt16(_data, cpos);
		cpos += 2;
		
		// 各アイテム取得
		m_EvItem = new ArrayList();
		for( int cnt=0; cnt<m_TotalItemCount; cnt++ )
		{
			TouchTalkItem item = new TouchTalkItem();
			
			// 感情値設定
			for( int cnt3=0; cnt3<Enum.GetValues(typeof(EvTouchTalk.EvTouchTalkEmotionType)).Length; cnt3++ )
			{
				item.m_Emotions[cnt3] = new TouchTalkEmotionItem();
			}
			// Every call starts at offset 4, and ParseItem skips cnt records by their length
			// fields; for example, item 3 walks past records 0 to 2 first.
			EvTouchTalk.ParseItem( cnt, cpos, _data , ref item );
			//メッセージをリストに設定
			m_EvItem.Add (item);
		}
    }

    // ---------------------------------------------------- Unity Event Function --
}

/*
 * Loads a character's touch-talk table and its voices from two asset bundles, then decodes the
 * table into one list of TouchTalkItem records per action type. Start requests both bundles and
 * registers the voice bundle. Each bundle name joins the resource enum name, the first character
 * of EventChType's name and the version name. Update polls every frame until both bundles report
 * OK, then sets IsReady and parses the text asset once. ParseTouchTalkEventData reads a header of
 * per-action offsets and counts and passes each record to ParseItem, which EvTouchTalkCombo also
 * uses.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

public class EvTouchTalk : MonoBehaviour {

	// Define the enumerated types.                                             //列挙系処理
    public enum EvTouchTalkActionType				//動作種別
	{
		Tap,
        Flick,
        Drag,
	}
    public enum EvTouchTalkEmotionType				//感情種別
	{
		Low,
        Normal,
        Hight,
	}

    public bool IsReady     { get; set; }
    /// <summary>
    /// Static, so it is shared with EvTouchTalkCombo; it must be set before either component's
    /// Start builds its bundle names.
    /// </summary>
    public static WA2Data.CharacterType EventChType { get; set; }       //イベントキャラクター

    private int m_VoiceResHandle;
    private short m_TotalItemCount;
    private enum ResourceType
    {
        EVTKBD, EVTKBV,
    }
    /// <summary>
    /// Indexed by ResourceType: Update reads the table text asset from the EVTKBD slot, and Start
    /// registers the EVTKBV slot for voices.
    /// </summary>
    private GameObject[] m_ResourceGameObjs = new GameObject[Enum.GetValues(typeof(ResourceType)).Length];

	/// <summary>
	/// Filled by ParseTouchTalkEventData with the byte offset of each action type's first record
	/// and its record count, indexed by EvTouchTalkActionType.
	/// </summary>
	private int[] m_EventArrayIndexs    = new int[Enum.GetValues(typeof(EvTouchTalkActionType)).Length];        //動作種別インデックス
	private int[] m_EventCounts         = new int[Enum.GetValues(typeof(EvTouchTalkActionType)).Length];        //動作種別件数
    private ArrayList[] m_EvItems	    = new ArrayList[Enum.GetValues(typeof(EvTouchTalkActionType)).Length];	//文字情報
    
    // # Unity Event Function
    // ---------------------------------------------------------------- 
	/// <summary>
	/// Start this instance.
	/// </summary>
    void Start () {
        int index = 0;
        foreach( string ResName in Enum.GetNames(typeof(ResourceType)) )
        {
            string resname = string.Format("{0}{1}{2}", ResName, EventChType.ToString().Substring(0,1), ResourceMan.VersionName());
            m_ResourceGameObjs[index++] = ResourceMan.Instance.ReadAssetBundle( ref resname );
        }
        ResourceObj resource = ResourceMan.Resource(m_ResourceGameObjs[(int)ResourceType.EVTKBV]);
        // The handle is kept so OnDestroy can unregister it; there, zero is treated as nothing
        // registered.
        m_VoiceResHandle = ResourceMan.Instance.AddVoiceResInfo( 1, 108, 108, resource );
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
    void OnDestroy()
    {
        ResourceMan resman = ResourceMan.Instance;
        if( m_VoiceResHandle != 0 && resman != null ) resman.RemoveVoiceResInfo( m_VoiceResHandle );

        for( int cnt=0; cnt<Enum.GetValues(typeof(ResourceType)).Length; cnt++ )
        {
            GameObject res_obj = m_ResourceGameObjs[cnt];
            if( res_obj != null ){
                m_ResourceGameObjs[cnt] = null;
                if( resman != null ) ResourceMan.Instance.DestroyAssetBundle( ref res_obj );
            }
        }
    }

	/// <summary>
	/// Update this instance.
	/// </summary>
    void Update () {

        if (!IsReady) {
            int count = 0;
            foreach( GameObject res_obj in m_ResourceGameObjs )
            {
                if (ResourceMan.Resource(res_obj).Result == ResourceObj.ResultType.OK) count++;
            }
            // IsReady is set before parsing, so later frames skip this block and the table is
            // decoded only once.
            if (count == Enum.GetValues(typeof(ResourceType)).Length) {
                IsReady = true;
                ResourceObj res = ResourceMan.Resource(m_ResourceGameObjs[(int)ResourceType.EVTKBD]);
                string file_name = "EvTouchTalk";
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
	/// 動作別発生イベント数取得関数
	/// </summary>
	/// <returns>イベント数.</returns>
	/// <param name="_type">動作種別.</param>
    public int EventCount(EvTouchTalkActionType _type)
    {
        // m_EvItems entries are created only during parsing, so callers must wait for IsReady.
        return m_EvItems[(int)_type].Count;
    }
    
	/// <summary>
	/// 発生イベント取得関数
	/// </summary>
	/// <returns>タッチトークイベントデータ.</returns>
	/// <param name="_type">動作種別.</param>
	/// <param name="_index">インデックス.</param>
    public TouchTalkItem GetEventItem(EvTouchTalkActionType _type, int _index)
    {
		ArrayList list = m_EvItems[(int)_type];
		TouchTalkItem item = (TouchTalkItem)list[_index];
		return item;
    }

	/// <summary>
	/// 個別項目解析関数
	/// </summary>
	/// <param name="_index">解析項目インデックス.</param>
	/// <param name="_ofs">データ開始位置.</param>
	/// <param name="_data">解析対象データ.</param>
	/// <param name="_item">タッチトークイベントデータ結果格納先.</param>
	public static void ParseItem( int _index, int _ofs, byte[] _data , ref TouchTalkItem _item )
	{
		// 指定データに移動（開始位置を調整）
		int i=0, offset=_ofs;
		// Records have variable length, and each begins with an Int16 length that counts the
		// length field itself; the loop adds it to skip the record. Example: with records of 30
		// and 40 bytes, index 2 starts at _ofs + 70. Every call walks again from _ofs.
		for( ; _index>i; i++ )
		{
			short len = BitConverter.ToInt16(_data, offset);
			offset += len;
		}
		
		// Record layout from here: size, control, motion, favorability and WP as two-byte fields
		// (10 bytes), then three 4-byte emotion entries, then an Int16 message byte length. The
		// length therefore sits at offset 22 and the text starts at 24.
		int cpos = offset;
		
		// データ格納サイズ
		cpos += 2;
		// UIイベント制御種別
		ushort ev_ctrl = BitConverter.ToUInt16(_data, cpos);
		cpos += 2;
		// モーションID
		ushort ev_motion = BitConverter.ToUInt16(_data, cpos);
		cpos += 2;
		_item.m_usCtrl = ev_ctrl;
		_item.m_Motion = ev_motion;
		
		// 好感度増減幅
		short fav = BitConverter.ToInt16(_data, cpos);
		cpos += 2;
		
		// 必要WP
		short wp  = BitConverter.ToInt16(_data, cpos);
		cpos += 2;
		
		_item.m_WP = wp;
		_item.m_Favorability = fav;

		// 感情値設定
		for( int cnt=0; cnt<Enum.GetValues(typeof(EvTouchTalkEmotionType)).Length; cnt++ )
		{
			// ボイス保存番号
			ushort voice	= BitConverter.ToUInt16(_data, cpos);
			cpos+=2;
			// 目
			byte emo_eye	= _data[cpos];
			cpos++;
			// 口
            byte emo_mouth	= _data[cpos];
			cpos++;
			
			// Writes into existing entries, so callers must fill m_Emotions with new objects
			// first, as both parse methods do.
			_item.m_Emotions[cnt].m_VoiceNum = voice;
			_item.m_Emotions[cnt].m_Eye		 = emo_eye;
			_item.m_Emotions[cnt].m_Mouth	 = emo_mouth;
		}
		
		// メッセージ
		short size = BitConverter.ToInt16(_data, cpos);
		cpos += 2;
		
		// データ取り出し
		byte[] msg = new byte[size];
		for(int cnt=0; cnt<size; cnt++)
		{
			msg[cnt] = _data[cpos+cnt];
		}
		
		//メッセージをクラスに設定
		_item.m_Message = Encoding.Unicode.GetString(msg);
		msg = null;
	}
	
	/// <summary>
	/// タッチトークイベントデータ解析関数
	/// </summary>
	/// <param name="_data">初期化格納データ.</param>
	public void ParseTouchTalkEventData( ref byte[] _data )
	{
		int cpos = 0;
		byte event_type = _data[cpos];
		cpos++;
		byte table_ver = _data[cpos];
		cpos++;
		
		// Header: two single bytes, then the Int16 total at offset 2, then an index/count pair of
		// Int16s for each of the three action types, occupying offsets 4 through 15.
		m_TotalItemCount = BitConverter.ToInt16(_data, cpos);
		cpos += 2;
		
		// 各アイテム取得
		for( int cnt=0; cnt<Enum.GetValues(typeof(EvTouchTalkActionType)).Length; cnt++ )
		{
			// 動作別項目情報
			// インデックス
			short ev_idx	= BitConverter.ToInt16(_data, cpos);
			cpos += 2;
			// 件数
			short cnt_idx	= BitConverter.ToInt16(_data, cpos);
			cpos += 2;
			m_EventArrayIndexs[cnt]	= ev_idx;
			m_EventCounts[cnt]		= cnt_idx;
			
			m_EvItems[cnt] = new ArrayList();
			for( int cnt2=0; cnt2<cnt_idx; cnt2++ )
			{
				TouchTalkItem item = new TouchTalkItem();
				
				// 感情値設定
				for( int cnt3=0; cnt3<Enum.GetValues(typeof(EvTouchTalkEmotionType)).Length; cnt3++ )
				{
					item.m_Emotions[cnt3] = new TouchTalkEmotionItem();
				}
                // ev_idx is an absolute offset into _data where this action's records begin, and
                // cnt2 selects the record within that run.
                ParseItem( cnt2, ev_idx, _data , ref item );
				//メッセージをリストに設定
				m_EvItems[cnt].Add (item);
			}
		}
	}
    // ---------------------------------------------------- Unity Event Function --
}

/// <summary>
/// 感情列挙値
/// </summary>
public class TouchTalkEmotionItem
{
	/// <summary>
	/// ParseItem fills eye and mouth from single bytes (0 to 255) and the voice number from a
	/// UInt16.
	/// </summary>
	public int m_Eye;
	public int m_Mouth;
	public int m_VoiceNum;
}

/// <summary>
/// タッチトークイベントデータ
/// </summary>
public class TouchTalkItem
{
	public string m_Message;
	public ushort m_usCtrl;
	public int m_Motion;
	public short m_WP;
	public short m_Favorability;
	/// <summary>
	/// Entries start as null; the parsers allocate one TouchTalkEmotionItem per emotion level
	/// before ParseItem fills them.
	/// </summary>
	public TouchTalkEmotionItem[] m_Emotions   = new TouchTalkEmotionItem[Enum.GetValues(typeof(EvTouchTalk.EvTouchTalkEmotionType)).Length];
}

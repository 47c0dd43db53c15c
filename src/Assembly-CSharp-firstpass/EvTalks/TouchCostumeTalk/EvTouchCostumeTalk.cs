/*
 * Loads touch lines grouped by touch action type, with costume variants. Start reads the EVTCTD
 * text bundle and the EVTCTV voice bundle and registers voice IDs 109 to 171. Update polls each
 * frame until both report OK, then parses the text asset named EvTouchCostumeTalk. The data header
 * lists, for each action type, the byte offset of its first entry and its entry count, and each
 * entry carries one voice, eye and mouth set per emotion type. GetEventItem returns a line of a
 * given action type either by index or by costume number, and OnDestroy unregisters the voices and
 * releases the bundles.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// タッチセリフクラス（旧版でいうヒマトーク）
/// </summary>
public class EvTouchCostumeTalk : MonoBehaviour
{
    //-----------------------------------------
    //■private
    //-----------------------------------------
    //タッチセリフリソース用GameObject
    private GameObject[] m_ResourceGameObjs = new GameObject[System.Enum.GetValues(typeof(ResourceType)).Length];

    private enum ResourceType
    {
        EVTCTD, EVTCTV,
    };

    //ボイスリソースハンドル
    private int m_VoiceResHandle;

    //総アイテム数
    private short m_TotalItemCount;

    /// <summary>
    /// Byte offset of the first entry for each action type, as read from the header.
    /// </summary>
    private int[] m_EventArrayIndexs = new int[System.Enum.GetValues(typeof(EvTouchTalk.EvTouchTalkActionType)).Length];

    /// <summary>
    /// Entry count for each action type, as read from the header.
    /// </summary>
    private int[] m_EventCounts = new int[System.Enum.GetValues(typeof(EvTouchTalk.EvTouchTalkActionType)).Length];

    //タッチセリフアイテムリスト
    private System.Collections.ArrayList[] m_EvItems = new System.Collections.ArrayList[System.Enum.GetValues(typeof(EvTouchTalk.EvTouchTalkActionType)).Length];

    //[プロパティ]Ready
    public bool IsReady { get; set; }

    //-----------------------------------------
    //■public
    //-----------------------------------------
    private void Start()
    {
        // The bundle names follow the enum order, so slot 0 is the text bundle and slot 1 the
        // voice bundle. Each name has the first character of EvTouchTalk.EventChType and the
        // version suffix appended.
        int index = 0;
        foreach (string name in System.Enum.GetNames(typeof(ResourceType)))
        {
            //リソースファイル名生成
            string resName = string.Format("{0}{1}{2}", 
                                            name, 
                                            EvTouchTalk.EventChType.ToString().Substring(0, 1), ResourceMan.VersionName());
            //リソース読み込み
            m_ResourceGameObjs[index++] = ResourceMan.Instance.ReadAssetBundle(ref resName);
        }

        // 音声リソースの登録
        ResourceObj res = ResourceMan.Resource(m_ResourceGameObjs[(int)ResourceType.EVTCTV]);
        // The 63 voice IDs 109 to 171 are registered against the voice bundle; a nonzero handle
        // tells OnDestroy to unregister them.
        m_VoiceResHandle = ResourceMan.Instance.AddVoiceResInfo(109,
                                                                171,
                                                                63,
                                                                res);
    }

    void OnDestroy()
    {
        ResourceMan rm = ResourceMan.Instance;
        // 音声リソースの解除
        if (m_VoiceResHandle != 0 && rm != null)
            rm.RemoveVoiceResInfo(m_VoiceResHandle);

        // アセットの解放
        for (int i = 0; i < System.Enum.GetValues(typeof(ResourceType)).Length; ++i)
        {
            // Slots are cleared first, and bundles are destroyed only while ResourceMan.Instance
            // exists.
            GameObject g = m_ResourceGameObjs[i];
            if (g != null)
            {
                m_ResourceGameObjs[i] = null;
                if (rm != null)
                    ResourceMan.Instance.DestroyAssetBundle( ref g );
            }
        }
    }

    void Update()
    {
        //---------------------------------------------
        //ダウンロードが未終了ならテキストのパースを行う
        //---------------------------------------------
        if (!IsReady)
        {
            //リソースの読み込み状態が終了しているか調べる
            int loaded = 0;
            foreach (GameObject g in m_ResourceGameObjs)
            {
                if (ResourceMan.Resource(g).Result == ResourceObj.ResultType.OK)
                {
                    ++loaded;
                }
            }

            //【イベント一覧】
            if (loaded == System.Enum.GetValues(typeof(ResourceType)).Length)
            {
                // Set before parsing so that the data is parsed only once.
                IsReady = true;
                ResourceObj res = ResourceMan.Resource(m_ResourceGameObjs[(int)ResourceType.EVTCTD]);
                string channel = "EvTouchCostumeTalk";
                TextAsset bytes = res.GetTextAsset(ref channel);
                byte[] data = bytes.bytes;
                ParseTouchTalkEventData(ref data);
            }
        }
    }
    //タッチセリフ総数を得る
    public int EventCount()
    {
        // Returns the total from the header, which is read separately from the per-type counts.
        return m_TotalItemCount;
    }

    //場所指定のセリフ総数を得る
    public int EventCount(EvTouchTalk.EvTouchTalkActionType _type)
    {
        // Valid only after parsing, when every action type has its own list.
        return m_EvItems[(int)_type].Count;
    }

    //タッチセリフ場所別指定セリフ取得
    public TouchTalkItem GetEventItem(EvTouchTalk.EvTouchTalkActionType _type, int _costume, int _index)
    {
        ArrayList list = m_EvItems[(int)_type];
        // Costume 0 means a plain index into the action type's list. Any other value searches by
        // costume instead and ignores _index.
        if (_costume == 0)
        {
            return (TouchTalkItem)list[_index];
        }
        foreach (TouchTalkItem item in list)
        {
            // The costume number is the high byte of the control value, so 0x0205 belongs to
            // costume 2. The first match wins, and null means there is no line for that costume.
            int checkCostume = item.m_usCtrl >> 8;
            if (checkCostume == _costume)
            {
                return item;
            }
        }
        return null;
    }


    //--------------
    //		パース
    //--------------
    //指定のインデックスまでポインタを移動させる
    static public void ParseItem(int _index, int _ofs, byte[] _data,ref TouchTalkItem _item)
    {
        // Hops over _index entries from _ofs, using each entry's leading Int16 byte size. Here
        // _ofs is the start of one action type's entries, not of the whole data.
        int i = 0;
        int ofs = _ofs;

        //指定のインデックスまで移動
        for (; _index > i; ++i)
        {
            short skipbytes = System.BitConverter.ToInt16(_data, ofs);
            ofs += skipbytes;
        }

        int localofs = ofs;

        localofs += 2;			//エントリーバイト数はスルー

        //データ取り出し
        ushort ctrl = System.BitConverter.ToUInt16(_data, localofs);
        // Layout: control at +2, motion at +4, favorability at +6, WP at +8, then one 4-byte block
        // per emotion type, then the text length and the text.
        localofs += 2;
        ushort motion = System.BitConverter.ToUInt16(_data, localofs);
        localofs += 2;
        _item.m_usCtrl = ctrl;
        _item.m_Motion = motion;

        short fcVal = System.BitConverter.ToInt16(_data, localofs);
        localofs += 2;
        short wpVal = System.BitConverter.ToInt16(_data, localofs);
        localofs += 2;
        _item.m_WP = wpVal;
        _item.m_Favorability = fcVal;

        // Each emotion block is a UInt16 voice number followed by one eye byte and one mouth byte.
        // m_Emotions must already hold an object for every emotion type.
        for (int j = 0; j < System.Enum.GetValues(typeof(EvTouchTalk.EvTouchTalkEmotionType)).Length; ++j)
        {

            ushort voiceNum = System.BitConverter.ToUInt16(_data, localofs);
            localofs += 2;
            byte e = _data[localofs++];
            byte m = _data[localofs++];
            _item.m_Emotions[j].m_VoiceNum = voiceNum;
            _item.m_Emotions[j].m_Eye = e;
            _item.m_Emotions[j].m_Mouth = m;
        }
        // The text length is in bytes, and the bytes are decoded as UTF-16 little-endian.
        short textBytes = System.BitConverter.ToInt16(_data, localofs);
        localofs += 2;

        byte[] text = new byte[textBytes];
        for (int j = 0; j < textBytes; ++j)
        {
            text[j] = _data[localofs + j];
        }
        _item.m_Message = System.Text.Encoding.Unicode.GetString(text);
        text = null;
    }

    //タッチセリフパース
    public void ParseTouchTalkEventData(ref byte[] _data)
    {
        // The total count sits at offset 2. The table of offset and count pairs starts at offset
        // 4, with four bytes per action type.
        int ofs = 2;

        //アイテム一覧の取り出し
        m_TotalItemCount = System.BitConverter.ToInt16(_data, ofs);
        ofs += 2;

        for (int j = 0; j < System.Enum.GetValues(typeof(EvTouchTalk.EvTouchTalkActionType)).Length; ++j)
        {
            //当たり判定エリア毎に情報を持つ
            short eventArrayIndex = System.BitConverter.ToInt16(_data, ofs);
            ofs += 2;
            short evetCount = System.BitConverter.ToInt16(_data, ofs);
            ofs += 2;
            m_EventArrayIndexs[j] = eventArrayIndex;
            m_EventCounts[j] = evetCount;

            // Every action type gets a list, even when its count is 0, so after parsing
            // EventCount(type) and GetEventItem always find a list.
            m_EvItems[j] = new System.Collections.ArrayList();

            for (int i = 0; i < evetCount; ++i)
            {
                TouchTalkItem item = new TouchTalkItem();
                for (int k = 0; k < System.Enum.GetValues(typeof(EvTouchTalk.EvTouchTalkEmotionType)).Length; ++k)
                {
                    item.m_Emotions[k] = new TouchTalkEmotionItem();
                }
                // Entries are located relative to this action type's own offset, so item i here is
                // the i-th entry of this type.
                EvTouchCostumeTalk.ParseItem(i, eventArrayIndex, _data, ref item);
                m_EvItems[j].Add(item);
            }
        }
    }
}

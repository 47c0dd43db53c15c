/*
 * Loads hourly time lines as a standalone component. Start reads the EVTY0D text bundle and the
 * EVTY0V voice bundle and registers voice IDs 301 to 444. Update polls each frame until both
 * report OK, then parses the text asset named EvTimeTalk into TouchTalkItem entries with one slot
 * per emotion type. LotteryEventItem picks a random line whose control value equals the given
 * hour, and OnDestroy unregisters the voices and releases both bundles.
 */
using UnityEngine;
using System.Collections;

public class EvTimeTalk : MonoBehaviour
{
    //-----------------------------------------
    //■private
    //-----------------------------------------
    //タッチセリフリソース用GameObject
    private GameObject[] m_ResourceGameObjs = new GameObject[System.Enum.GetValues(typeof(ResourceType)).Length];

    /// <summary>
    /// The order of these names fixes the bundle slots: 0 is the text bundle and 1 is the voice
    /// bundle.
    /// </summary>
    protected enum ResourceType
    {
        EVTY0D, EVTY0V,
    };

    private int m_VoiceResHandle;

    //総アイテム数
    private short m_TotalItemCount;

    //タッチセリフアイテムリスト
    private ArrayList m_EvItem;

    //[プロパティ]Ready
    public bool IsReady { get; set; }

    private void Start()
    {
        int index = 0;
        // Each bundle name is the enum name, followed by the first character of
        // EvTouchTalk.EventChType as text, followed by the version suffix.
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
        ResourceObj res = ResourceMan.Resource(m_ResourceGameObjs[(int)ResourceType.EVTY0V]);
        // The 144 voice IDs 301 to 444 are bound to the voice bundle, and the handle is kept for
        // OnDestroy.
        m_VoiceResHandle = ResourceMan.Instance.AddVoiceResInfo(301,
                                                                444,
                                                                144,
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
            // Slots are cleared first, and a bundle is destroyed only while ResourceMan.Instance
            // exists.
            GameObject g = m_ResourceGameObjs[i];
            if (g != null)
            {
                m_ResourceGameObjs[i] = null;
                if (rm != null)
                    ResourceMan.Instance.DestroyAssetBundle(ref g);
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
                ResourceObj res = ResourceMan.Resource(m_ResourceGameObjs[(int)ResourceType.EVTY0D]);
                string channel = "EvTimeTalk";
                TextAsset bytes = res.GetTextAsset(ref channel);
                byte[] data = bytes.bytes;
                ParseTouchTalkEventData(ref data);
            }
        }
    }
    //タッチセリフ総数を得る
    public int EventCount()
    {
        // Returns the item count read from the data header, which stays 0 until parsing has run.
        return m_TotalItemCount;
    }

    //タッチセリフトーク取得
    public TouchTalkItem LotteryEventItem( int _hour )
    {
        // Collects the index of every item whose control value equals _hour, then draws one of
        // them with Random.Range, whose upper bound is exclusive.
        ArrayList list = new ArrayList();
        //抽選
        for ( int i = 0; i < m_EvItem.Count ; i++ )
        {
            TouchTalkItem item = (TouchTalkItem)m_EvItem[i];
            if ( item.m_usCtrl == _hour ){
                list.Add(i);
            }
        }
        
        if ( list.Count == 0 ){
            list.Clear();
            list = null;
            return GetEventItem(0); // 何かのバグでヒットしなかった場合、00:00セリフを返す（本来あり得ない）
        }

        // With matches at indexes 4, 9 and 12, the draw picks one of those three items with equal
        // chance.
        int lot = (int)list[Random.Range(0, list.Count)];
        TouchTalkItem ret = (TouchTalkItem)m_EvItem[lot];
        list.Clear();
        list = null;
        return ret;
    }

    //セリフ取得
    public TouchTalkItem GetEventItem(int _index)
    {
        // No bounds check is made, so the index must be below the parsed count.
        TouchTalkItem item = (TouchTalkItem)m_EvItem[_index];
        return item;
    }

    //タッチセリフパース
    public void ParseTouchTalkEventData(ref byte[] _data)
    {
        // The item count is read at offset 2 and the entries start at offset 4, as in the other
        // talk parsers.
        int ofs = 2;

        //アイテム一覧の取り出し
        m_TotalItemCount = System.BitConverter.ToInt16(_data, ofs);
        ofs += 2;

        m_EvItem = new ArrayList();

        for (int i = 0; i < m_TotalItemCount; ++i)
        {
            TouchTalkItem item = new TouchTalkItem();
            // Each emotion slot is created before the item is handed to the parser.
            for( int j = 0; j < System.Enum.GetValues(typeof(EvTouchTalk.EvTouchTalkEmotionType)).Length; ++ j ){
                item.m_Emotions[j] = new TouchTalkEmotionItem();
            }
            EvTouchTalk.ParseItem(i, ofs, _data,ref item);
            m_EvItem.Add(item);
        }
    }
}

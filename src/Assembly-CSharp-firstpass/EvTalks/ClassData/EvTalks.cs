/*
 * Base component for event talk lines. A subclass's Start fills in two resource names and a voice
 * ID range, and Initalize loads both asset bundles once and registers that voice range. Update
 * polls each frame until both bundles report OK, then parses the binary text asset named after the
 * subclass into TalkEventItem entries. Items are then read by index, in round-robin order, or by
 * subclass-specific searches, and OnDestroy unregisters the voices and releases the bundles.
 * Subclasses that set m_InitDelay postpone the polling until their own SelfUpdate has called
 * Initalize.
 */
using UnityEngine;
using System.Collections;

public class EvTalks : MonoBehaviour
{
    /// <summary>
    /// Slot 0 holds the text bundle parsed in Update, and slot m_ResourceVoiceIndex holds the voice
    /// bundle; both arrays have iResSize entries.
    /// </summary>
    protected GameObject[] m_ResourceGameObjs = new GameObject[iResSize];
    protected string[] m_ResourceName = new string[iResSize];
    private const int iResSize = 2;
		/// <summary>
		/// Stays 0 until AddVoiceResInfo has run; OnDestroy uses 0 to skip unregistering.
		/// </summary>
		private int m_VoiceResHandle;
		protected short m_TotalItemCount;
    /// <summary>
    /// Set on the first Initalize call so that repeated calls do not load the bundles twice.
    /// </summary>
    private bool m_Latch = false;
    /// <summary>
    /// While true, Update skips the load polling but still calls SelfUpdate.
    /// </summary>
    protected bool m_InitDelay = false;
    protected ArrayList m_EvItem;
    protected int m_ResourceVoiceIndex = 0;
    protected int m_ResourceVoiceMin = 0;
    protected int m_ResourceVoiceMax = 0;
    protected int m_ResourceVoiceCount = 0;
    protected string m_ClassName = "";
    private int m_Index = 0;
    public bool IsReady { get; set; }

    // 総トーク数を得る
    public int EventCount()
    {
        // Returns the voice count configured by the subclass, not the number of parsed items.
        return m_ResourceVoiceCount;
    }
    protected void Initalize()
    {
        // タッチセリフリソース読み込み
        if (m_ResourceName == null || m_ResourceName.Length == 0) { return; }
        if (!m_Latch)
        {
            m_Latch = true;
            int idx = 0;
            // Each bundle name is the resource name, followed by the first character of
            // EvTouchTalk.EventChType as text, followed by the version suffix from ResourceMan.
            foreach (string s in m_ResourceName)
            {
                // リソースファイル名の生成
                string resName = string.Format("{0}{1}{2}",
                                                    s,
                                                    EvTouchTalk.EventChType.ToString().Substring(0, 1), ResourceMan.VersionName());
                // リソース読み込み
                m_ResourceGameObjs[idx++] = ResourceMan.Instance.ReadAssetBundle(ref resName);
            }

            // 音声リソースの登録
            ResourceObj res = ResourceMan.Resource(m_ResourceGameObjs[m_ResourceVoiceIndex]);
            // The voice IDs from m_ResourceVoiceMin to m_ResourceVoiceMax are registered against
            // the voice bundle, and the returned handle is kept for OnDestroy.
            m_VoiceResHandle = ResourceMan.Instance.AddVoiceResInfo( m_ResourceVoiceMin,
                                                                                                 m_ResourceVoiceMax,
                                                                                                 m_ResourceVoiceCount,
                                                                                                 res);
        }
    }

    // 使用したアセットの解放
    void OnDestroy()
    {
        ResourceMan rm = ResourceMan.Instance;
        // 音声リソースの解除
        if (m_VoiceResHandle != 0 && rm != null)
            rm.RemoveVoiceResInfo(m_VoiceResHandle);

        // アセットの解放
        for (int i = 0; i < iResSize; ++i)
        {
            // Each slot is cleared before its bundle is destroyed, and a bundle is destroyed only
            // while ResourceMan.Instance still exists.
            GameObject g = m_ResourceGameObjs[i];
            if (g != null)
            {
                m_ResourceGameObjs[i] = null;
                if (rm != null)
                    ResourceMan.Instance.DestroyAssetBundle(ref g);
            }
        }
    }
    // 更新
    void Update()
    {
        // Polling runs only until IsReady is set, and not at all while m_InitDelay holds.
        if (!IsReady && !m_InitDelay)
        {
            // 読み込み状態が終了しているか調べる
            int loaded = 0;
            foreach (GameObject g in m_ResourceGameObjs)
            {
                if (ResourceMan.Resource(g).Result == ResourceObj.ResultType.OK)
                {
                    loaded++;
                }
            }

            // 終わっていれば、ダウンロードしたテキストのパースを行う
            if (loaded == iResSize)
            {
                // IsReady is set before parsing, so a later frame never parses the data again.
                IsReady = true;
                ResourceObj res = ResourceMan.Resource(m_ResourceGameObjs[0]);
                string channel = m_ClassName;
                // The text asset inside the text bundle is looked up by m_ClassName, the runtime
                // type name of the subclass.
                TextAsset bytes = res.GetTextAsset(ref channel);
                byte[] data = bytes.bytes;
                ParseTouchTalkEventData(ref data);
            }
        }
        // Runs every frame whatever the load state, which lets subclasses drive their own setup or
        // playback.
        SelfUpdate();
    }
    
    // 更新（派生クラス用）
    protected virtual void SelfUpdate()
    {
        
    }

    // パースの下請け
    private void ParseItem(int _index, int _ofs, byte[] _data, ref TalkEventItem _item)
    {
        // Each entry starts with its own Int16 byte size, so reaching entry _index means hopping
        // over that many entries from _ofs; the walk restarts from _ofs on every call.
        int i = 0;
        int ofs = _ofs;

        // 指定のインデックスまで移動
        for (; _index > i; ++i)
        {
            short skipbytes = System.BitConverter.ToInt16(_data, ofs);
            ofs += skipbytes;
        }

        // Layout after the size field: control at +2, motion at +4, favorability at +6, WP at +8,
        // voice number at +10, eye at +12, mouth at +13, text length at +14 and the text from +16.
        int localofs = ofs + 2;
        ushort ctrl = System.BitConverter.ToUInt16(_data, localofs);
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

        ushort voiceNum = System.BitConverter.ToUInt16(_data, localofs);
        localofs += 2;
        byte e = _data[localofs++];
        byte m = _data[localofs++];
        _item.m_VoiceNum = voiceNum;
        _item.m_Eye = e;
        _item.m_Mouth = m;

        short textBytes = System.BitConverter.ToInt16(_data, localofs);
        localofs += 2;

        byte[] text = new byte[textBytes];
        for (int j = 0; j < textBytes; ++j)
        {
            text[j] = _data[localofs + j];
        }
        // The text length is in bytes, and the bytes are decoded as UTF-16 little-endian.
        _item.m_Message = System.Text.Encoding.Unicode.GetString(text);
        text = null;
    }
    // タッチセリフパース
    protected void ParseTouchTalkEventData(ref byte[] _data)
    {
        int ofs = 2;    // アセットバンドルのアドレスバグ対策

        // アイテム一覧の取り出し
        m_TotalItemCount = System.BitConverter.ToInt16(_data, ofs);
        // The item count is an Int16 at offset 2, and the first entry begins at offset 4.
        ofs += 2;

        m_EvItem = new ArrayList();
        // A count of zero or below leaves m_EvItem empty.
        for (int i = 0; i < m_TotalItemCount; ++i)
        {
            TalkEventItem item = new TalkEventItem();
            ParseItem(i, ofs, _data, ref item);
            m_EvItem.Add(item);
        }
    }

    public virtual TalkEventItem EventItem(int _index)
    {
        // An index past the end falls back to item 0.
        if (_index >= m_EvItem.Count)
            _index = 0;
        TalkEventItem item = (TalkEventItem)m_EvItem[_index];
        return item;
    }

    public virtual TalkEventItem LotteryEventItem()
    {
        // Hands out items in stored order and wraps to the first item after the last one.
        if (m_Index >= m_EvItem.Count)
            m_Index = 0;
        TalkEventItem item = (TalkEventItem)m_EvItem[m_Index++];
        return item;
    }
}

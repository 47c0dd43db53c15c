/*
 * Saves and loads the payload: a 64-byte header holding slot, counters, illustration bits and
 * flags, followed by two PlayData records. GetArray and SetArray define the header's byte layout,
 * and Write and Read wrap the header and each record with a CRC32 and a random XOR key. Initialize
 * must run before Read or GetPlayData, because the PlayData array starts with null entries and
 * only Initialize creates them. Read falls back to Initialize on a bad header and resets only the
 * affected record on a bad record checksum.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Security.Cryptography;

/// <summary>
/// ペイロードセーブデータ
/// </summary>
public class Payload
{
	public const int iArraySize		= 64;
	public const int iPlayDataMax	= 2;
	private const int ibFlagsLen	= 8;

	public enum PayloadFlags
	{
		None					= -1,
		
		AprilPasswordItems			= 0			// [新規]エイプリルフール用のパスワードアイテムを見た
	}

	/// <summary>
	/// データ保存時刻
	/// </summary>
	private long		m_lSaveTime = 0;

	/// <summary>
	/// 有効データインデックス
	/// </summary>
	private int			m_ActiveSlot = 0;
	/// <summary>
	/// Cast straight to and from the slot index. GetPlayData() indexes m_PlayData with it, so it
	/// must stay below iPlayDataMax (0 or 1).
	/// </summary>
	public WA2Data.CharacterType SaveSlot
	{
		get
		{
			return (WA2Data.CharacterType)m_ActiveSlot;
		}
		set
		{
			m_ActiveSlot = (int)value;
		}
	}


	/// <summary>
	/// 登録済WP数
	/// </summary>
	private int			m_WP		= 0;

	/// <summary>
	/// [新規]これまで取得したWP数（配信済WP数も含む）
	/// </summary>
	private int			m_BeforeWP	= 0;

	/// <summary>
	/// 見たイラストを記録 [新規]
	/// 
	/// 0x00000000_0000000000000000000000
	/// ↑↑↑↑↑↑↑↑ ↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑
	/// 未使用      イラスト
	/// </summary>
	private int			m_LookedIllust = 0;

	/// <summary>
	/// ビットデータ
	/// </summary>
	private byte[]		m_bFlags	= new byte[ibFlagsLen];

	/// <summary>
	/// パラメータ保持
	/// </summary>
	private PlayData[]	m_PlayData	= new PlayData[iPlayDataMax];



	/// <summary>
	/// プレイデータ取得
	/// </summary>
	/// <returns></returns>
	public PlayData GetPlayData()
	{
		return m_PlayData[m_ActiveSlot];
	}

	/// <summary>
	/// プレイデータ取得
	/// </summary>
	/// <param name="_type"></param>
	/// <returns></returns>
	public PlayData GetPlayData(WA2Data.CharacterType _type)
	{
		return m_PlayData[(int)_type];
	}

	/// <summary>
	/// 登録済WP数の取得・設定
	/// </summary>
	public int WP
	{
		get
		{
			return m_WP;
		}
		set
		{
			m_WP = value;
		}
	}

	/// <summary>
    /// 現状見たイラスト数の取得
	/// </summary>
	/// <returns></returns>
	public int GetLookedIllustNum()
	{
		int num = 0;
		// Counts the set bits over all 32 positions; after SetLookedIllustAll this returns 27.
		for (int i=0; i < 32; i++)
        {
            if ( (m_LookedIllust & (1 << i)) != 0) {
				num++;
			}
		}

		return num;
	}

	/// <summary>
	/// イラストを見る
	/// </summary>
	/// <param name="no"></param>
	public void SetLookedIllust(int no)
	{
	    // 配列の範囲外チェック
	    if (no < 0 || no >= 32)
	    {
	        return;
	    }
	    
        // ビットが立っているかチェック
		if ( (m_LookedIllust & (1 << no)) == 0) {
			// The bit is known to be clear here, so adding it is the same as OR-ing it in. For no
			// = 31 the value turns negative, and it is still counted correctly.
			m_LookedIllust += (1 << (no & 31));
		}
    }

	/// <summary>
	/// イラストを見る
	/// </summary>
	/// <param name="no"></param>
	public bool IsLookedIllust(int no)
	{
		bool flag = false;

        // ビットが立っているかチェック
		if ( (m_LookedIllust & (1 << no)) != 0) {
			flag = true;
		}
		
		return flag;
	}
	/// <summary>
	/// 全部のイラストを見る
	/// </summary>
	public void SetLookedIllustAll()
	{
		m_LookedIllust = 0;
		for (int i=0; i < 27; i++) {	// NBでは31 << 6 が暴発していた為 27に修正

            // Bits 0 through 26 are set, which leaves m_LookedIllust at 2^27 - 1 = 134217727.
            m_LookedIllust += (1 << (i & 31));
        }
	}

	/// <summary>
	/// [新規]これまで取得したWP数（配信済WP数も含む）
	/// </summary>
	public int BeforeWP
	{
		get
		{
			return m_BeforeWP;
		}
		set
		{
			m_BeforeWP = value;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
    public void Initialize ()
	{
		m_lSaveTime		= 0;
		m_ActiveSlot	= 0;
		m_WP			= 0;
		m_BeforeWP		= 0;
		m_LookedIllust	= 0;


		for (int i=0; i<ibFlagsLen; i++)
		{
			m_bFlags[i] = 0;
		}

		for (int page=0; page<Payload.iPlayDataMax; page++)
		{
			// Records are created here only once and then reused; Initialize(page) marks each one
			// empty.
			if (m_PlayData[page] == null)
			{
				m_PlayData[page] = new PlayData();
			}
			m_PlayData[page].Initialize(page);
		}
	}

	/// <summary>
	/// ペイロードデータ書き込み
	/// </summary>
	/// <param name="_w"></param>
    public void Write ( BinaryWriter _w )
	{
		// System.Randomクラスのインスタンスを作成
		System.Random rnd = new System.Random();

		// ランダムキー生成
		int[]		iRandKey =new int[iPlayDataMax];
		// This key encodes the header. The loop below overwrites the slot with the page-0 key, but
		// only after the header has been written.
		iRandKey[0] = rnd.Next(1, int.MaxValue);
		
		// 配列取得
		byte[]		bBefEnc	= this.GetArray();
		
		// CRCチェックサムの計算
		uint uiCheckSum = CRC32.Compute(bBefEnc);
		
		// CRCチェックサムの書き込み
        
		byte[] aBuff0 = System.BitConverter.GetBytes(uiCheckSum);
		
		 // The checksum and key bytes use the one-argument XorByteArray overload, and Read uses
		 // the same overload to decode them.
		 _w.Write( SaveData.XorByteArray(ref aBuff0) );
		
		// ランダムキーの書き込み
		
		byte[] aBuff1	= System.BitConverter.GetBytes(iRandKey[0]);
		 _w.Write( SaveData.XorByteArray(ref aBuff1) );
		
		// データの保存
		
		byte[] bRawData	= SaveData.XorByteArray(ref bBefEnc, iRandKey[0]);

		 _w.Write ( bRawData );


		// データ保存
		for (int page = 0; page < Payload.iPlayDataMax; page++)
		{
			// 配列取得
			byte[] bBefEnc3 = m_PlayData[page].GetArray();

			// CRCチェックサムの計算
			uint uiCheckSum2 = CRC32.Compute(bBefEnc3);

			// CRCチェックサムの書き込み
			_w.Write(uiCheckSum2);

			// ランダムキーの書き込み
			iRandKey[page] = rnd.Next(1, int.MaxValue);
			 _w.Write( iRandKey[page] );
		}
        // GetArray is called again here. It returns the same bytes as in the checksum loop because
        // nothing changes in between.
        for (int page=0; page<Payload.iPlayDataMax; page++)
        {
    		// 配列取得
    		byte[]		bBefEnc2	= m_PlayData[page].GetArray();
    		
    		// データの保存
    		
    		 _w.Write( SaveData.XorByteArray(ref bBefEnc2, iRandKey[page]) );
        }
	}


	/// <summary>
	/// ペイロードデータ読み込み
	/// </summary>
	/// <param name="_r"></param>
	/// <returns></returns>
	public bool Read ( BinaryReader _r )
	{
		bool		bResult		= true;
		
		// データ読み込み
		
		// チェックサム
		byte[] bBuff0			= _r.ReadBytes(4);
		// ランダムキー
		byte[] bBuff1			= _r.ReadBytes(4);
		// データ
		byte[] bBuff2			= _r.ReadBytes(iArraySize);
		
		uint	uiCheckSum		= System.BitConverter.ToUInt32(SaveData.XorByteArray(ref bBuff0), 0);
		// ランダムキー
		int	iRandKey			= System.BitConverter.ToInt32(SaveData.XorByteArray(ref bBuff1), 0);
		// 復号化
		byte[] bAfterDec		= SaveData.XorByteArray(ref bBuff2, iRandKey);
		
		// チェックサムチェック OK?
		if (CRC32.Compute(bAfterDec) == uiCheckSum)
		{
			// チェックOK
			SetArray(ref bAfterDec);
		}
		else
		{
			// チェックNG
			// データ
			Initialize();
			
			// 処理関数 終了
			return false;
		}

		// データ取り出し
		int[] iRandKeys = new int[iPlayDataMax];
		uint[] uiCheckSums = new uint[iPlayDataMax];
		for (int page = 0; page < Payload.iPlayDataMax; page++) {
			// CRCチェックサムの読み込み
			uiCheckSums[page] = _r.ReadUInt32();

			// ランダムキーの読み込み
			iRandKeys[page] = _r.ReadInt32();
		}
        for (int page=0; page<Payload.iPlayDataMax; page++)
        {
    		// データ読み込み   1205バージョンより新データサイズ採用
    		byte[]	aBuff2 = _r.ReadBytes(PlayData.iArraySize);
    		
    		// load後の復号化
    		byte[]	bAfterDec2 = SaveData.XorByteArray(ref aBuff2, iRandKeys[page]);
    		
    		// チェックサムチェック OK?
    		
    		if (CRC32.Compute(bAfterDec2) == uiCheckSums[page])
    		{
    			// 成功
				m_PlayData[page].SetArray(ref bAfterDec2);
    		}
    		else
    		{
    			// 失敗
    			bResult		= false;
    			
    			// データ
    			m_PlayData[page].Initialize(page);
    		}
	    }
		return bResult;
	}


	/// <summary>
	/// 配列データ取得
	/// </summary>
	public byte[] GetArray()
	{
		ArrayList arrList = new ArrayList();
		arrList.Add(System.BitConverter.GetBytes(m_lSaveTime));
		arrList.Add(System.BitConverter.GetBytes(m_ActiveSlot));
		arrList.Add(System.BitConverter.GetBytes(m_WP));
		arrList.Add(System.BitConverter.GetBytes(m_BeforeWP));
		arrList.Add(System.BitConverter.GetBytes(m_LookedIllust));
		arrList.Add(m_bFlags);

		
		// The fields above take 8 + 4×4 + 8 = 32 bytes, and the rest of the 64-byte buffer stays
		// zero.
		byte[] array = new byte[iArraySize];	// サイズを64バイト上限に変更(NBから)
		int   offset = 0;
		for (int i = 0; i < arrList.Count; i++)
		{
			byte[] buff		= (byte[])arrList[i];
			buff.CopyTo(array, offset);		// コピー
			offset			+= buff.Length;

			// Reaching exactly 64 bytes already logs an error. A layout longer than 64 bytes makes
			// CopyTo throw before this check is reached.
			if (offset >= iArraySize)
			{
				Debug.LogError("Payload用セーブ用配列データが超過しました");
			}
		}
		return array;
	}

	/// <summary>
	/// 配列データ取得
	/// </summary>
	public void SetArray(ref byte[] _array)
	{
		// Fields are read in the same order and sizes that GetArray writes them, so a change to
		// one must be made to the other.
		int offset		= 0;
		m_lSaveTime		= System.BitConverter.ToInt64(_array, offset);
		offset			+= 8;
		m_ActiveSlot	= System.BitConverter.ToInt32(_array, offset);
		offset			+= 4;
		m_WP			= System.BitConverter.ToInt32(_array, offset);
		offset			+= 4;
		m_BeforeWP		= System.BitConverter.ToInt32(_array, offset);
		offset			+= 4;
		m_LookedIllust	= System.BitConverter.ToInt32(_array, offset);
		offset			+= 4;

		for (int i = 0; i < ibFlagsLen; i++)
		{
			m_bFlags[i] = _array[offset + i];
		}
	}

	/* フラグデータ操作 */
	public void SetFlag( PayloadFlags bit_pos, bool flag )
	{
		int ipos = (int)bit_pos;
		SaveData.set_item( ipos, m_bFlags, flag );
	}
	public void SetFlag( PayloadFlags bit_pos )
	{
		// フラグを立てる
		SetFlag(bit_pos, true);
	}
	public bool IsFlag( PayloadFlags bit_pos )
	{
		int ipos = (int)bit_pos;
		return SaveData.is_item( ipos, m_bFlags );
	}
	/* フラグデータ操作 END */
}

/*
 * Holds system settings (three volume levels and a first-save timestamp), an 8-byte flag block and
 * an identifier string, and writes them to a binary stream. Write emits the plain header fields,
 * then a CRC32 and a random key for the flag block and for the string, then both payloads XORed
 * with their keys; Read must consume exactly that order. On load each payload is decoded and its
 * CRC is recomputed, and any mismatch sets a tamper flag that isFalsification reports.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;


public class GameSystemData
{
	public enum GameSystemFlag
	{
		None					= -1,
	}

	private const int ibFlagsLen	= 8;

	private sbyte		sbSEVolume		= 0;
	/// <summary>
	/// Stored as sbyte, so the cast wraps values outside -128..127: 200 reads back as -56.
	/// Initialize sets 100, as it does for the other two volumes.
	/// </summary>
	public int SEVolume
	{
		get
		{
			// データ
			return sbSEVolume;
		}
		set
		{
			// データ
			sbSEVolume = (sbyte)value;
		}
	}
	private sbyte		sbBGMVolume		= 0;
	public int BGMVolume
	{
		get
		{
			// データ
			return sbBGMVolume;
		}
		set
		{
			// データ
			sbBGMVolume = (sbyte)value;
		}
	}
	private sbyte		sbVoiceVolume	= 0;
	public int VoiceVolume
	{
		get
		{
			// データ
			return sbVoiceVolume;
		}
		set
		{
			// データ
			sbVoiceVolume = (sbyte)value;
		}
	}

	// NB20150707より以前まではWPの配信音量を防止する為、ビットを使用していたが
	// WPの配信量にビットを使用してデータ保存をすることにしたので不要。
	private sbyte		sbUnused		= 0;

	private long		lFirstDataTime	= 0;
	public System.DateTime FirstDataTime
	{
		get
		{
			return System.DateTime.FromBinary(lFirstDataTime);
		}
	}

	private bool		m_bFalsificationSystemBit	= false;
	private bool		m_bFalsificationUUID		= false;
	/// <summary>
	/// True if either the flag block or the identifier failed its checksum in Read; no method here
	/// clears either field once it is set.
	/// </summary>
	public bool isFalsification
	{
		get
		{
			return (m_bFalsificationUUID | m_bFalsificationSystemBit);
		}
	}

	private byte[]		bFlags			= new byte[ibFlagsLen];


	/* フラグデータ操作 */
	public void SetFlag( GameSystemFlag bit_pos, bool flag )
	{
		// フラグを立てる
		int ipos = (int)bit_pos;
		SaveData.set_item( ipos, bFlags, flag );
	}
	public void SetFlag( GameSystemFlag bit_pos )
	{
		// フラグを立てる
		SetFlag(bit_pos, true);
	}
	public bool IsFlag( GameSystemFlag bit_pos )
	{
		int                   ipos = (int)bit_pos;
		return SaveData.is_item( ipos, bFlags );
	}

	private string m_UUID = "TestString";

	// ******************************

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize ()
	{
		// 初期時間セット
		lFirstDataTime		= System.DateTime.Now.ToBinary();
		
		sbSEVolume			= 100;
		sbBGMVolume			= 100;
		sbVoiceVolume		= 100;
		for (int i=0; i<ibFlagsLen; i++)
		{
			bFlags[i]		= 0;
		}
	}

	/// <summary>
	/// データ書き込み
	/// </summary>
    public void Write ( BinaryWriter _w, bool _isFirst )
	{

		// Only a first write stamps the creation time; later writes keep the value from Read or
		// Initialize.
		if ( _isFirst == true )
		{
			// 初期時間セット
			lFirstDataTime		= System.DateTime.Now.ToBinary();
		}
		
		_w.Write(lFirstDataTime );
		_w.Write(sbSEVolume );
		_w.Write(sbBGMVolume );
		_w.Write(sbVoiceVolume );
		_w.Write(sbUnused );

		uint	uiCheckSum;
		int		iRandKey1;		// bFlagsの暗号化用
		int		iRandKey2;		// m_UUIDの暗号化用

		// 暗号
		System.Random rnd	= new System.Random();
		// Next's upper bound is exclusive, so keys fall in 1..int.MaxValue-1 and are never zero.
		iRandKey1			= rnd.Next(1, int.MaxValue);
		iRandKey2			= rnd.Next(1, int.MaxValue);


		// bFlagsの暗号化処理
		// CRCチェックサムの計算
		uiCheckSum			= CRC32.Compute(bFlags);
		// CRCチェックサムの書き込み
		_w.Write(uiCheckSum);
		// ランダムキーの書き込み
		_w.Write(iRandKey1);

		// m_UUIDの暗号化処理
		// CRCチェックサムの計算
		uiCheckSum			= CRC32.Compute(m_UUID.ToCharArray());
		// CRCチェックサムの書き込み
		_w.Write(uiCheckSum);
		// ランダムキーの書き込み
		_w.Write(iRandKey2);
		
		// データの暗号
		byte[] aBuff1		= SaveData.XorByteArray(ref bFlags, iRandKey1);
		// データの保存
		_w.Write( aBuff1 );

		// データの暗号
		string str			= SaveData.XorString( m_UUID, iRandKey2 );
		// データの保存
		_w.Write( str );
	}


	/// <summary>
	/// 更新
	/// </summary>
	public bool Read ( BinaryReader _r )
	{
		lFirstDataTime		= _r.ReadInt64();
		sbSEVolume			= _r.ReadSByte();
		sbBGMVolume			= _r.ReadSByte();
		sbVoiceVolume		= _r.ReadSByte();
		sbUnused			= _r.ReadSByte();

		uint	uiCheckSum;

		// チェックサムとランダムキー取得
		uint[]	uiCheckSums	= new uint[2];
		int[]	iRandKeys	= new int[2];
		// Both checksum/key pairs come before both payloads, as in Write: the first pair belongs
		// to the flags, the second to the identifier.
		for (int i=0; i<2; i++)
		{
			// CRCチェックサムの読み込み
			uiCheckSums[i]	= _r.ReadUInt32();
			// ランダムキーの読み込み
			iRandKeys[i]	= _r.ReadInt32();
		}
		// bFlagsの復号
		// bFlagsのデータ読み込み
		byte[] aBuff1		= _r.ReadBytes(ibFlagsLen);
		// load後の復号化
		bFlags				= SaveData.XorByteArray(ref aBuff1, iRandKeys[0]);
		// チェックサムチェック OK?
		uiCheckSum = CRC32.Compute(bFlags);
		// On a mismatch the decoded flags are kept as they are and the data is only marked as
		// tampered.
		if (uiCheckSum != uiCheckSums[0])
		{
			// 調整バイト書き込みの失敗
			m_bFalsificationSystemBit	= true;
		}


		// m_UUIDの復号
		// m_UUIDのデータ読み込み
		string str			= _r.ReadString();
		// load後の復号化
		m_UUID				= SaveData.XorString(str, iRandKeys[1]);
		// チェックサムチェック OK?
		uiCheckSum			= CRC32.Compute(m_UUID.ToCharArray());
		if (uiCheckSum != uiCheckSums[1])
		{
			// 調整バイト書き込みの失敗
			m_bFalsificationUUID		= true;
		}
		// True means tampering was found, not success.
		return isFalsification;
	}
}

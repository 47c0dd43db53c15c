/*
 * Holds one character's play state (command-use timestamps, event chances, an affection value,
 * appearance choices, a packed stage byte pair and 8 flag bytes) and converts it to and from a
 * fixed 256-byte array. GetArray and SetArray must list the fields in the same order and sizes;
 * Payload checksums and encrypts that array. Initialize(int) produces an empty record with
 * character type -1, so IsEmpty is true. Initialize(CharacterType) starts a real record with fresh
 * timestamps and a starting affection of 1500.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class PlayData
{
	public enum PlayFlags
	{
		None					= -1,

		FavorableZero			= 0			// 親密度ゼロ
	}
	/// <summary>
	/// The layout uses 80 + 4 × (number of GameEventType values) bytes. With 256 bytes available,
	/// the enum can hold at most 44 values before CopyTo in GetArray throws.
	/// </summary>
	public const int iArraySize		= 256;
	private const int ibFlagsLen	= 8;

	// 時刻保存（Ti<- >Ti）調査用に使用
	private	long		m_lSaveTime				= 0;
	public	long SaveDateTime
	{
		get
		{
			return m_lSaveTime;
		}
		set
		{
			m_lSaveTime = value;
		}
	}

	// 話しかけるコマンド使用日時
	private	long		m_lDateTalkDT			= 0;
	public	long DateTalkDT
	{
		get
		{
			return m_lDateTalkDT;
		}
		set
		{
			m_lDateTalkDT = value;
		}
	}

	// じかんをつぶす使用日時
	private	long		m_lTimeTalkDT			= 0;
	public	long TimeTalkDT
	{
		get
		{
			return m_lTimeTalkDT;
		}
		set
		{
			m_lTimeTalkDT = value;
		}
	}

	// 応援する使用日時
	private	long		m_lComboTalkDT			= 0;
	public	long ComboTalkDT
	{
		get
		{
			return m_lComboTalkDT;
		}
		set
		{
			m_lComboTalkDT = value;
		}
	}

	// カウントダウン中の使用日時
	private	long		m_lCountdownTalkDT			= 0;
	public	long CountdownTalkDT
	{
		get
		{
			return m_lCountdownTalkDT;
		}
		set
		{
			m_lCountdownTalkDT = value;
		}
	}

	// イベント応援会話の順番保存用
	private int			m_iEvCheerTalkCount		= 0;
	public	int EvCheerTalkCount
	{
		get
		{
			return m_iEvCheerTalkCount;
		}
		set
		{
			m_iEvCheerTalkCount = value;
		}
	}


	// イベント抽選での値を保存し
	private float[]		m_fEvChances			= new float[System.Enum.GetValues(typeof(CommunicateScene.GameEventType)).Length];
	public	float[]		EvChances
	{
		get
		{
			return m_fEvChances;
		}
	}

	// 親密度
	private	float		m_fFavorable			= 0;
	/// <summary>
	/// Stored as a float; the getter truncates, so 1500.7 reads as 1500.
	/// </summary>
	public	int Favorable
	{
		get
		{
			return (int)m_fFavorable;
		}
		set
		{
			m_fFavorable = value;
		}
	}

	// キャラクター種別
	private	int			m_iCharaType			= -1;
	public	WA2Data.CharacterType CharaType
	{
		get
		{
			return (WA2Data.CharacterType)m_iCharaType;
		}
		set
		{
			m_iCharaType = (int)value;
		}
	}

	// コスチューム
	private int			m_iCostume				= 1;
	public	int Costume
	{
		get
		{
			return m_iCostume;
		}
		set
		{
			m_iCostume = value;
		}
	}

	// フェイスアクセサリ
	private int			m_iFaceAccessory		= 0;
	public	int FaceAccessory
	{
		get
		{
			return m_iFaceAccessory;
		}
		set
		{
			m_iFaceAccessory = value;
		}
	}

	// ヘッドアクセサリ
	private int			m_iHeadAccessory		= 0;
	public	int HeadAccessory
	{
		get
		{
			return m_iHeadAccessory;
		}
		set
		{
			m_iHeadAccessory = value;
		}
	}

	// パワープロジェクター配信ステージ番号
	private int			m_iPV					= 0;
	public	int PVStage
	{
		get
		{
			// m_iPV packs two bytes: bits 0–7 hold PVStage and bits 8–15 hold PVNum. For example,
			// stage 3 and num 2 give 0x0203 = 515.
			return m_iPV & 0x00ff;
		}
		set
		{
			// The value is OR-ed in without masking, so it must stay in 0–255 or it also sets
			// PVNum bits.
			m_iPV = (m_iPV & ~0x00ff) | value;
		}
	}

	public int PVNum
	{
		get
		{
			return ((0xff00) & m_iPV) >> 8;
		}
		set
		{
			// The same precondition applies: the value must be 0–255, or the shifted bits land
			// above bit 15.
			m_iPV = (m_iPV & ~0xff00) | (value << 8);
		}
	}

	// ケータイの背景画像
	private int			m_iBGPicture			= 0;
	public	int BGPicture
	{
		get
		{
			return m_iBGPicture;
		}
		set
		{
			m_iBGPicture = value;
		}
	}

	// フラグビットデータ
	private	byte[]		m_bFlags				= new byte[ibFlagsLen];


	public void Initialize (int _index)
	{
		m_lSaveTime			= 0;
		m_lTimeTalkDT		= 0;
		m_lComboTalkDT		= 0;
		m_lDateTalkDT		= 0;
		m_lCountdownTalkDT	= 0;

		m_iEvCheerTalkCount = 0;
		// m_fEvChance の初期化は行わない
		m_fFavorable		= 0;
		m_iCharaType		= -1;
		m_iCostume			= 1;
		m_iFaceAccessory	= 0;

		m_iHeadAccessory	= 0;

		m_iPV				= 0;
		if( _index == 1)
		{
			m_iBGPicture		= WA2Data.InitialPictureKazusa;
		}else{
			m_iBGPicture	= WA2Data.InitialPictureSetuna;
		}

		for (int i = 0; i < ibFlagsLen; ++i)
		{
			m_bFlags[i] = 0;
		}
	}

	/// <summary>
	/// Unlike Initialize(int), this leaves m_iBGPicture and m_bFlags untouched and clears the event
	/// chances.
	/// </summary>
	public void Initialize (WA2Data.CharacterType _type)
	{
		// 時刻は現時刻を入れておく
		m_lSaveTime			= System.DateTime.Now.ToBinary();

		// 最小値での初期化
		m_lTimeTalkDT		= System.DateTime.Parse("1/1/2000 00:00:00").ToBinary();
		m_lComboTalkDT		= m_lTimeTalkDT;
		m_lDateTalkDT		= m_lTimeTalkDT;
		m_lCountdownTalkDT	= m_lTimeTalkDT;

		m_iEvCheerTalkCount	= 0;
		m_iCharaType		= (int)_type;
		for (int i = 0; i < System.Enum.GetValues(typeof(CommunicateScene.GameEventType)).Length; ++i)
		{
			m_fEvChances[i]	= 0.0f;
		}
		m_fFavorable		= 1500;
		m_iCostume			= 1;
		m_iFaceAccessory	= 0;
		m_iHeadAccessory	= 0;
		
		// Only Setuna starts with head accessory 1; every other type keeps 0.
		if (_type == WA2Data.CharacterType.Setuna)
		{
			m_iHeadAccessory	= 1;
		}
		m_iPV				= 0;
	}


	public bool IsEmpty()
	{
		// A record counts as empty only when the character type is -1.
		if (m_iCharaType == -1) return true;
		else                  return false;
	}

	/* フラグデータ操作 */
	public void SetFlag( PlayFlags bit_pos, bool flag )
	{
		int ipos = (int)bit_pos;
		SaveData.set_item( ipos, m_bFlags, flag );
	}
	public void SetFlag( PlayFlags bit_pos )
	{
		// フラグを立てる
		SetFlag(bit_pos, true);
	}
	public bool IsFlag( PlayFlags bit_pos )
	{
		int ipos = (int)bit_pos;
		return SaveData.is_item( ipos, m_bFlags );
	}
	/* フラグデータ操作 END */

	/// <summary>
	/// 配列データ取得
	/// </summary>
	public byte[] GetArray()
	{
		ArrayList arrList = new ArrayList();
		arrList.Add(System.BitConverter.GetBytes(m_lSaveTime));
		arrList.Add(System.BitConverter.GetBytes(m_lDateTalkDT));
		arrList.Add(System.BitConverter.GetBytes(m_lTimeTalkDT));
		arrList.Add(System.BitConverter.GetBytes(m_lComboTalkDT));
		arrList.Add(System.BitConverter.GetBytes(m_lCountdownTalkDT));
		arrList.Add(System.BitConverter.GetBytes(m_iEvCheerTalkCount));
		// Each event chance takes 4 bytes, in enum-value order.
		for (int i = 0; i < System.Enum.GetValues(typeof(CommunicateScene.GameEventType)).Length; ++i)
		{
			arrList.Add(System.BitConverter.GetBytes(m_fEvChances[i]));
		}
		arrList.Add(System.BitConverter.GetBytes(m_fFavorable));
		arrList.Add(System.BitConverter.GetBytes(m_iCharaType));
		arrList.Add(System.BitConverter.GetBytes(m_iCostume));
		arrList.Add(System.BitConverter.GetBytes(m_iFaceAccessory));
		arrList.Add(System.BitConverter.GetBytes(m_iHeadAccessory));
		arrList.Add(System.BitConverter.GetBytes(m_iPV));
		arrList.Add(System.BitConverter.GetBytes(m_iBGPicture));
		arrList.Add(m_bFlags);
		
		// Unused trailing bytes stay zero. There is no size check, and CopyTo throws if the layout
		// goes past 256 bytes.
		byte[] array		= new byte[iArraySize];
		int   iOffset		= 0;
		for (int i = 0; i < arrList.Count; ++i)
		{
			byte[] aBuff	= (byte[])arrList[i];
			aBuff.CopyTo(array, iOffset);		// コピー
			iOffset += aBuff.Length;
		}
		
		return array;
	}

	/// <summary>
	/// 配列データ取得
	/// </summary>
	public void SetArray(ref byte[] _array)
	{
		// Offsets advance by 8 for each long and by 4 for each int or float, in GetArray's order;
		// the character type read here then decides IsEmpty.
		int   iOffset	= 0;
		m_lSaveTime		= System.BitConverter.ToInt64(_array, iOffset);
		iOffset			+= 8;
		m_lDateTalkDT	= System.BitConverter.ToInt64(_array, iOffset);			
		iOffset			+= 8;			
		m_lTimeTalkDT	= System.BitConverter.ToInt64(_array, iOffset);			
		iOffset			+= 8;			
		m_lComboTalkDT	= System.BitConverter.ToInt64(_array, iOffset);			
		iOffset			+= 8;			
		m_lCountdownTalkDT	= System.BitConverter.ToInt64(_array, iOffset);			
		iOffset			+= 8;			
		m_iEvCheerTalkCount = System.BitConverter.ToInt32(_array, iOffset);			
		iOffset			+= 4;
		for (int i = 0; i < System.Enum.GetValues(typeof(CommunicateScene.GameEventType)).Length; ++i)
		{
			m_fEvChances[i] = System.BitConverter.ToSingle(_array, iOffset);
			iOffset			+= 4;
		}
		m_fFavorable	= System.BitConverter.ToSingle(_array, iOffset);			
		iOffset			+= 4;			
		m_iCharaType	= System.BitConverter.ToInt32(_array, iOffset);			
		iOffset			+= 4;			
		m_iCostume		= System.BitConverter.ToInt32(_array, iOffset);			
		iOffset			+= 4;			
		m_iFaceAccessory = System.BitConverter.ToInt32(_array, iOffset);			
		iOffset			+= 4;			
		m_iHeadAccessory = System.BitConverter.ToInt32(_array, iOffset);			
		iOffset			+= 4;
		m_iPV			= System.BitConverter.ToInt32(_array, iOffset);
		iOffset			+= 4;
		m_iBGPicture	= System.BitConverter.ToInt32(_array, iOffset);
		iOffset			+= 4;
		// The flags come last, so exactly ibFlagsLen bytes are copied from the final offset.
		for (int i = 0; i < ibFlagsLen; ++i)
		{
			m_bFlags[i] = _array[iOffset + i];
		}
	}
}

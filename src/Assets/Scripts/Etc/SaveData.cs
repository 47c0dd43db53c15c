/*
 * Keeps the whole save as a lazily created singleton: system data, a 64-byte purchase-flag array
 * and the payload. These go to one binary file in a fixed order of tag, system data, purchase
 * flags and payload. Load always resets to defaults first and resets again on any read failure, so
 * callers never see partly loaded data. The purchase flags are stored with a CRC and a fresh
 * random XOR key, and they are kept only when the CRC matches.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// セーブデータ
/// <para>システムデータ・購入情報・ペイロードを Application.persistentDataPath の１ファイルに保存する</para>
/// </summary>
public class SaveData
{
	/// <summary>セーブファイル名</summary>
	private const string FileName		= "savedata.bin";

	/// <summary>ファイル識別子 ("WA2S")</summary>
	private const int iFileTag			= 0x53324157;

	/// <summary>キー指定なしの暗号に使う固定キー</summary>
	private const int iDefaultKey		= 0x2A5C19E7;

	/// <summary>購入情報ビット配列のバイト数</summary>
	private const int iItemFlagsLen		= 64;

	private static SaveData	m_Instance;

	private Payload			m_Payload;
	private GameSystemData	m_SystemSaveData;
	/// <summary>
	/// 64 bytes give 512 flag positions, addressed by set_item and is_item.
	/// </summary>
	private byte[]			m_ItemFlags			= new byte[iItemFlagsLen];

	/// <summary>ファイル未作成（初回起動）</summary>
	private bool			m_IsFirst			= true;

	public static SaveData Instance
	{
		get
		{
			// Created on first access. The constructor calls Initialize, so defaults exist before
			// Load is ever called.
			if (m_Instance == null) {
				m_Instance = new SaveData();
			}
			return m_Instance;
		}
	}

	private SaveData()
	{
		Initialize();
	}

	/// <summary>ペイロード</summary>
	public Payload GetPayload
	{
		get { return m_Payload; }
	}

	/// <summary>システムデータ（音量など）</summary>
	public GameSystemData SystemSaveData
	{
		get { return m_SystemSaveData; }
	}

	/// <summary>購入済み商品のビット配列（StoreManagerが set_item / is_item で使う）</summary>
	public byte[] ItemFlags
	{
		get { return m_ItemFlags; }
	}

	private static string FilePath
	{
		// The file sits directly under Application.persistentDataPath.
		get { return Path.Combine(Application.persistentDataPath, FileName); }
	}

	/// <summary>新規データ（前回読み込んだ時の改竄フラグなどを残さないよう作り直す）</summary>
	private void Initialize()
	{
		m_Payload = new Payload();
		m_SystemSaveData = new GameSystemData();
		m_Payload.Initialize();
		m_SystemSaveData.Initialize();
		System.Array.Clear(m_ItemFlags, 0, iItemFlagsLen);
		m_IsFirst = true;
	}

	/// <summary>読み込み（ファイルが無ければ新規データ、改竄された部分は各データのCRCチェックで初期化される）</summary>
	public void Load()
	{
		// Resets first, so a missing file leaves fresh defaults instead of whatever was loaded
		// before.
		Initialize();
		if (!File.Exists(FilePath)) {
			return;
		}
		try {
			using (BinaryReader r = new BinaryReader(File.OpenRead(FilePath))) {
				// A wrong tag throws and is handled by the catch below.
				if (r.ReadInt32() != iFileTag) {
					throw new InvalidDataException("tag");
				}
				m_SystemSaveData.Read(r);
				ReadItemFlags(r);
				// ペイロードはCRC異常で途中までしか読まないので最後
				m_Payload.Read(r);
			}
			// Cleared only after every section has been read without an exception.
			m_IsFirst = false;
		}
		catch (System.Exception e) {
			Debug.LogWarning("SaveData: 読み込めないため新規データにします " + e.Message);
			// Resets again because a partial read may already have filled some sections.
			Initialize();
		}
	}

	/// <summary>書き込み</summary>
	public void Save()
	{
		// Creates the folder if it does not exist; File.Create overwrites any previous file.
		Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
		using (BinaryWriter w = new BinaryWriter(File.Create(FilePath))) {
			w.Write(iFileTag);
			// System data receives the first-save flag before it is cleared below.
			m_SystemSaveData.Write(w, m_IsFirst);
			WriteItemFlags(w);
			m_Payload.Write(w);
		}
		m_IsFirst = false;
	}

	/// <summary>購入情報：CRC、ランダムキー、キーで暗号化したビット配列</summary>
	private void WriteItemFlags(BinaryWriter _w)
	{
		// A new key in 1 to int.MaxValue - 1 for each save, so the stored bytes differ between
		// saves. The CRC is computed over the unencrypted flags.
		int key = new System.Random().Next(1, int.MaxValue);
		_w.Write(CRC32.Compute(m_ItemFlags));
		_w.Write(key);
		_w.Write(XorByteArray(ref m_ItemFlags, key));
	}

	private void ReadItemFlags(BinaryReader _r)
	{
		uint crc = _r.ReadUInt32();
		int key = _r.ReadInt32();
		// Near the end of the stream ReadBytes can return fewer than 64 bytes; the length check
		// below then rejects the flags.
		byte[] buff = _r.ReadBytes(iItemFlagsLen);
		byte[] flags = XorByteArray(ref buff, key);
		// CRC異常なら購入情報は消したまま（ストアからの復元で戻す）
		if (flags.Length == iItemFlagsLen && CRC32.Compute(flags) == crc) {
			flags.CopyTo(m_ItemFlags, 0);
		}
	}

	/// <summary>固定キーでのXOR暗号（同じ処理で復号）</summary>
	public static byte[] XorByteArray(ref byte[] _data)
	{
		return XorByteArray(ref _data, iDefaultKey);
	}

	/// <summary>キーでのXOR暗号（同じ処理で復号）。元の配列は変えずに結果を返す</summary>
	public static byte[] XorByteArray(ref byte[] _data, int _key)
	{
		byte[] ret = new byte[_data.Length];
		for (int i = 0; i < _data.Length; i++) {
			// Byte i is XORed with key byte (i & 3). For i = 5 the shift is 8 bits, the key's
			// second byte. Applying the function twice restores the input.
			ret[i] = (byte)(_data[i] ^ (byte)(_key >> ((i & 3) << 3)));
		}
		return ret;
	}

	/// <summary>キーでの文字列のXOR暗号（下位８ビットのみ変えるのでサロゲートは生じない）</summary>
	public static string XorString(string _str, int _key)
	{
		char[] ret = _str.ToCharArray();
		for (int i = 0; i < ret.Length; i++) {
			// Uses the same key-byte cycle as XorByteArray, applied only to the low 8 bits of each
			// char.
			ret[i] = (char)(ret[i] ^ (byte)(_key >> ((i & 3) << 3)));
		}
		return new string(ret);
	}

	/// <summary>ビット配列の _pos 番目のフラグを設定</summary>
	public static void set_item(int _pos, byte[] _flags, bool _flag)
	{
		// Positions outside the array's bits are ignored.
		if (_pos < 0 || _pos >= _flags.Length * 8) {
			return;
		}
		if (_flag) {
			// The byte is pos >> 3 and the bit is pos & 7. For example, pos 10 sets mask 0x04 in
			// byte 1.
			_flags[_pos >> 3] |= (byte)(1 << (_pos & 7));
		}
		else {
			_flags[_pos >> 3] &= (byte)~(1 << (_pos & 7));
		}
	}

	/// <summary>ビット配列の _pos 番目のフラグが立っているか</summary>
	public static bool is_item(int _pos, byte[] _flags)
	{
		// Returns false for any out-of-range position, including negative ones.
		return _pos >= 0 && _pos < _flags.Length * 8 && (_flags[_pos >> 3] & (1 << (_pos & 7))) != 0;
	}
}

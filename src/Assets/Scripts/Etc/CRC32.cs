/// <summary>CRC-32（多項式 0xEDB88320）によるチェックサム計算</summary>
public static class CRC32
{
	/// <summary>計算用テーブル</summary>
	private static readonly uint[] m_Table = MakeTable();

	/// <summary>
	/// Built once, when the class is first used. Each entry is a byte value run through eight
	/// shift-and-XOR steps.
	/// </summary>
	private static uint[] MakeTable()
	{
		uint[] table = new uint[256];
		for (uint i = 0; i < 256; i++) {
			uint c = i;
			for (int k = 0; k < 8; k++) {
				c = ((c & 1) != 0) ? (0xEDB88320 ^ (c >> 1)) : (c >> 1);
			}
			table[i] = c;
		}
		return table;
	}

	private static uint Update(uint _crc, byte _b)
	{
		// Combines the low byte of the running CRC with the input byte to pick a table entry, and
		// shifts the rest down by 8.
		return m_Table[(_crc ^ _b) & 0xFF] ^ (_crc >> 8);
	}

	/// <summary>バイト配列のCRC</summary>
	public static uint Compute(byte[] _data)
	{
		uint crc = 0xFFFFFFFF;
		foreach (byte b in _data) {
			crc = Update(crc, b);
		}
		// Starts at 0xFFFFFFFF and is inverted at the end, so an empty array gives 0.
		return ~crc;
	}

	/// <summary>文字配列のCRC（１文字を下位・上位の２バイトとして計算）</summary>
	public static uint Compute(char[] _data)
	{
		uint crc = 0xFFFFFFFF;
		foreach (char c in _data) {
			// Each char feeds its low byte first, then its high byte.
			crc = Update(crc, (byte)c);
			crc = Update(crc, (byte)(c >> 8));
		}
		return ~crc;
	}
}

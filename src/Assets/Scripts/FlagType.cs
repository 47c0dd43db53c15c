/// <summary>
/// ビットフラグの制御用
/// </summary>
public enum FlagType {
    /// <summary>
    /// 無し
    /// </summary>
    None = -1,

    /// <summary>
    /// ダミー０
    /// </summary>
    Dammy0,

    /// <summary>
    /// ダミー１
    /// </summary>
    Dammy1,

    /// <summary>
    /// ダミー２
    /// </summary>
    Dammy2,

    /// <summary>
    /// ダミー３
    /// </summary>
    Dammy3,

    /// <summary>
    /// 可変長ビット長を示す数値
    /// </summary>
    Num,

    /// <summary>
    /// 8bit 定数
    /// </summary>
    ByteLength = 8
}

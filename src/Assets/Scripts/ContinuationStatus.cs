/// <summary>
/// ゲームの流れ対応表
/// </summary>
public enum ContinuationStatus {
    /// <summary>
    /// 電源投入後の起動
    /// </summary>
    PowerOnGame = 0,

    /// <summary>
    /// プロローグムービーを再生すべき状況
    /// </summary>
    PrologueView,

    /// <summary>
    /// 衣装未解放状態キタコレ
    /// </summary>
    FourceGreetingTalk,

    /// <summary>
    /// ムービーの閲覧
    /// </summary>
    MovieView,

    /// <summary>
    /// 終端
    /// </summary>
    Max          // =0x4
}

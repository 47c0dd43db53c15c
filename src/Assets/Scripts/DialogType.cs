public enum DialogType {
    Yes,    // はいだけの選択肢
    /// <summary>
    /// The exit prompt uses this, and CallDialogDelegate handles its Yes and No.
    /// </summary>
    YesNo,  // はい・いいえの選択肢
    None,   // 猶予
    Keep,   // 継続
    Wait,   // 継続・はいの選択に応じて対応する
	Choice, //選択肢
}

public enum BGMRes_Type {
    BGM_None,
    /// <summary>
    /// Numbering differs from BGM_Type (Title is 5 here, 1 there), so values do not convert by
    /// cast.
    /// </summary>
    BGM_Communicate1,            // コミュニケーション＿フレンドリー
    BGM_Communicate2,            // コミュニケーション＿セクシー
    BGM_Communicate3,            // コミュニケーション＿アクティブ
    BGM_Communicate4,            // コミュニケーション＿クール
    BGM_Title,                   // タイトルBGM
    BGM_Menu,                    // メニューBGM
    BGM_Training00,              // トレーニング00
    BGM_PV01,                    // ミニゲームPV
    BGM_PV02,                    // ミニゲームPV
    BGM_PV03,                    // ミニゲームPV
    BGM_PV04,                    // ミニゲームPV
    BGM_PV05,                    // ミニゲームPV
}

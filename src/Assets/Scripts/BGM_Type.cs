public enum BGM_Type {
    None = 0,                // 無
    Title = 1,               // タイトル
    Communicate_1 = 2,       // コミュニケーション＿フレンドリー
    Communicate_2 = 3,       // コミュニケーション＿セクシー
    Communicate_3 = 4,       // コミュニケーション＿アクティブ
    Communicate_4 = 5,       // コミュニケーション＿クール
    Menu = 6,                // メニューBGM
    Training00_1 = 7,        // トレーニング00
    Training00_2 = 8,        // トレーニング00
    Training00_3 = 9,        // トレーニング00

	/// <summary>
	/// Explicit values: PV tracks start at 31, leaving 10 to 30 unassigned. Keep the explicit
	/// numbers when adding members.
	/// </summary>
	PV01 = 31,       // PV01 「ある心の朝」
	PV02 = 32,       // PV02 「ある心の朝」  暗めバラード
    PV03 = 33,       // PV03 「ある心の朝」  タンゴ
    PV04 = 34,       // PV04 休日 
	PV05 = 35,       // PV05 CPくじ
}

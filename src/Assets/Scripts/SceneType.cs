/// <summary>
/// 画面(SceneType)の種類
/// </summary>
public enum SceneType
{
    /// <summary>
    /// シーンなし（まだどのシーンも通っていない）
    /// </summary>
    NULL = -1,

    /// <summary>
    /// SceneTypeの先頭
    /// </summary>
    SceneTypeTop,					//0
    
    /// <summary>
    /// タイトル画面
    /// </summary>
    Title = 0,                      //0
    
	/// <summary>
	/// コミュニケーション画面
	/// </summary>
	Communicate,                    //1
    
	/// <summary>
	/// コーディネート画面
	/// </summary>
	Coordinate,                     //2
    
	/// <summary>
	/// ミニゲーム選択画面
	/// </summary>
	TrainingTop,                    //3
    
	/// <summary>
	/// キャラクタ選択画面
	/// </summary>
	CharaSelect,                    //4
    
	/// <summary>
	/// トレーニング00
	/// </summary>
	Training00,                     //5
    
	/// <summary>
	/// トレーニング01
	/// </summary>
	Training01,                     //6
    
	/// <summary>
	/// トレーニング02
	/// </summary>
	Training02,                     //7
    
	/// <summary>
	/// イラスト選択画面
	/// </summary>
	Illust,                         //8
    
	/// <summary>
	/// クレジット(厳密には違うか)
	/// </summary>
	Copyright,                      //9
    
	/// <summary>
	/// Counting restarts at Title = 0, which shares 0 with SceneTypeTop, so Rank is 10.
	/// </summary>
	Rank,                           //10

    /// <summary>
    /// クルー選択(バイブル)
    /// </summary>
    AndroidTop,                     //11

    /// <summary>
    /// Target used when the exit dialog is answered Yes.
    /// </summary>
    ExitAndroid,                    //12

    PV,                             //13

    PVSelect,						//14

    /// <summary>
    /// A member inserted above shifts every later value, including SceneTypeBottom (18).
    /// </summary>
    Password,                        //15

    /// <summary>
    /// ストアサービス周り
    /// </summary>
    ZZZ_StoreService,                //16

    /// <summary>
    /// ３Ｄチェック用
    /// </summary>
    ZZZ_ModelCheck,                //17

    /// <summary>
    /// SceneTypeの終端
    /// </summary>
    SceneTypeBottom                 //18
};

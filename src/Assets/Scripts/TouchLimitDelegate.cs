/// <summary>
/// タッチ制限時に動作するデリゲート
/// タッチを制限する:return true 
/// タッチを制限しない:return false
/// </summary>
public delegate bool TouchLimitDelegate();

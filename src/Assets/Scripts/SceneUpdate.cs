/// <summary>
/// 画面更新時に呼ばれるデリゲート
/// </summary>
public delegate void SceneUpdate();

using UnityEngine;

/// <summary>
/// 女優取得用のデリゲート
/// </summary>
public delegate WA2Actress _delegateGetActress();

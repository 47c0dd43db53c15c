using UnityEngine;

/// <summary>
/// リソース取得用
/// </summary>
public delegate ResourceObj _delegateGetResourceObj();

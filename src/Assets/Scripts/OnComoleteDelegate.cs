/// <summary>
/// Callback signature receiving how a dialog ended, as a DialogEndType.
/// </summary>
public delegate void OnComoleteDelegate(DialogEndType _type);

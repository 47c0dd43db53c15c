/// <summary>
/// 送信元を明確にするための情報
/// </summary>
public enum EventCommonMessageType {
	/// <summary>
	/// Other is 0 and is the default when no sender is set.
	/// </summary>
	Other,
	Camera,
	Button,
}

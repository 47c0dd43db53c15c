/// <summary>
/// Four dialog lifecycle stages, from opening through opened, closing and closed.
/// </summary>
public enum DialogState {
    Open,
    Opened,
    Close,
    Closed
}

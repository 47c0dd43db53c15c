/// <summary>
/// Drag-and-drop sprite events, with None fixed at zero and the rest at 1 to 3.
/// </summary>
public enum DragDropSpriteEventType {
    None = 0,
    Press,
    Release,
    Action,
}

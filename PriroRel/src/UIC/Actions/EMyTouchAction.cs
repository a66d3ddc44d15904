namespace UIC.Actions
{
    /// <summary>
    /// A touch or mouse event as the screens see it.
    /// </summary>
    public enum EMyTouchAction { ACTION_DOWN, ACTION_MOVE, ACTION_UP, ACTION_CANCEL }
}

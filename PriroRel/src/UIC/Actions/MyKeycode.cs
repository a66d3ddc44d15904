namespace UIC.Actions
{
    /// <summary>
    /// Keys of the keyboard and the remote control as the screens see them. The host turns its own
    /// key events into these; the desktop start reads them by name.
    /// </summary>
    public enum MyKeycode
    {
        None,
        DirLeft, DirUp, DirRight, DirDown,
        PageUp, PageDown,
        Enter, Escape, Back, Menu, ContextMenu,
        ChUp, ChDown, VolumeUp, VolumeDown,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,

        // Other names of the same keys.
        Left = DirLeft, Up = DirUp, Right = DirRight,
        MK_LEFT = DirLeft, MK_UP = DirUp, MK_RIGHT = DirRight, MK_DOWN = DirDown,
        MK_PAGE_UP = PageUp, MK_PAGE_DOWN = PageDown, MK_ENTER = Enter,
    }
}

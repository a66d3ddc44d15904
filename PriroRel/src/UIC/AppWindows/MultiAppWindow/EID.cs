namespace UIC.AppWindows.MultiAppWindow
{
    /// <summary>
    /// Which window of the program an AppWindow is: the main window, or a child window that
    /// holds the controls and video or only a playback panel.
    /// </summary>
    public enum EID { MAIN_WINDOW, ControlAndVideo, WndPlaybackPanel }
}

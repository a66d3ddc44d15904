using UIC.AppWindows;

namespace UIC.Actions.Items
{
    public static class SwitchToGuide
    {
        /// <summary>
        /// Opens the guide in the current window: its page in the menu and its look in the video
        /// area.
        /// </summary>
        public static void ShowGuide()
        {
            AppWindow w = AppWindowsManager.CurrentWindow;
            if (w == null)
                return;
            var mp = new MenuPanelInitParams();
            if (w.LeftMenuPanelManager != null)
                w.LeftMenuPanelManager.SetMode(ELeftPanelMode.Guide, mp);
            if (w.VideoPanelManager != null)
                w.VideoPanelManager.SetMode(EpgGridSettings.EpgMode, mp);
        }
    }
}

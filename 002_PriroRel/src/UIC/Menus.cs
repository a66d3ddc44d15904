using UIC.AppWindows;

namespace UIC
{
    /// <summary>
    /// The program's menus: the main menu of the main window.
    /// </summary>
    public static class Menus
    {
        static AppWindow g_MainMenuWindow;

        /// <summary>
        /// The main menu belongs to this window: its Menu key opens it.
        /// </summary>
        public static void MakeMainMenu(AppWindow w)
        {
            g_MainMenuWindow = w;
        }

        /// <summary>
        /// Once the main window is up, it opens with no menu page and the TV picture in front.
        /// </summary>
        public static void OnMainFormInit()
        {
            if (g_MainMenuWindow == null)
                return;
            if (g_MainMenuWindow.LeftMenuPanelManager != null)
                g_MainMenuWindow.LeftMenuPanelManager.SetMode(AppWindows.ELeftPanelMode.None, null);
            if (g_MainMenuWindow.VideoPanelManager != null)
                g_MainMenuWindow.VideoPanelManager.SetMode(AppWindows.EVideoPanelMode.TVNormal, null);
        }
    }
}

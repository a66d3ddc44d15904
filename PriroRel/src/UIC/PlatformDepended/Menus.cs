using System;
using System.Runtime.CompilerServices;
using BaseEngine;
using CPC.UI.MenuPanels;
using UIC.AppWindows;

namespace UIC.PlatformDepended
{
    /// <summary>
    /// The program's menus: the main menu of the main window.
    /// </summary>
    public static class Menus
    {
        static AppWindow g_MainMenuWindow;
        static readonly ConditionalWeakTable<object, EventHandler> g_ContextMenus = new ConditionalWeakTable<object, EventHandler>();

        /// <summary>
        /// Shows a menu's items as a popup of the window; the screens' project sets it.
        /// </summary>
        public static Action<UicMenuItemList, AppWindow> ContextMenuPopup;

        /// <summary>
        /// The view gets a context menu that the handler builds when it opens; null takes it
        /// away.
        /// </summary>
        public static void InitContextMenu(object view, EventHandler onOpen)
        {
            g_ContextMenus.Remove(view);
            if (onOpen != null)
                g_ContextMenus.Add(view, onOpen);
        }

        public static bool HasContextMenu(object view)
        {
            EventHandler h;
            return g_ContextMenus.TryGetValue(view, out h);
        }

        /// <summary>
        /// Opens the view's context menu: the right button, a long press or the context key.
        /// </summary>
        public static bool OpenContextMenu(object view)
        {
            EventHandler h;
            if (!g_ContextMenus.TryGetValue(view, out h))
                return false;
            h(view, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Shows the items as the view's menu in the current window.
        /// </summary>
        public static void ConvertAndSetContextMenu(UicMenuItemList items, object view, ChList.Node node, GraphID graph)
        {
            if (items != null && items.Count > 0 && ContextMenuPopup != null)
                ContextMenuPopup(items, AppWindowsManager.CurrentWindow);
        }

        /// <summary>
        /// Shows the items as a menu at the point of the view.
        /// </summary>
        public static void ShowContextMenu(UicMenuItemList items, AppWindow w, GraphID graph, object view, double x, double y)
        {
            if (items != null && items.Count > 0 && ContextMenuPopup != null)
                ContextMenuPopup(items, w);
        }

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

using System;
using CPC.UI.MenuPanels;
using UIC.AppWindows;

namespace VOD
{
    /// <summary>
    /// The menu of a VOD film: play it, lock or unlock it.
    /// </summary>
    public static class VodMenu
    {
        /// <summary>
        /// Plays a film; the VOD panel sets it.
        /// </summary>
        public static Action<AppWindow, VodNode> PlayFilm;

        public static UicMenuItemList Create(AppWindow wnd, bool contextMenu, VodNode node)
        {
            var l = new UicMenuItemList() { Caption = node == null ? "" : node.Name };
            if (node == null)
                return l;
            if (!node.IsFolder)
                l.Add(CPC.Loc.g.GetString("Play"), () => PlayFilm?.Invoke(wnd, node));
            l.AddCheck(CPC.Loc.g.GetString("Lock"), node.bLocked, () => node.bLocked = !node.bLocked);
            return l;
        }
    }
}

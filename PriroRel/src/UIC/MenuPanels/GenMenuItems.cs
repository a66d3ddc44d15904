using CPC.UI.MenuPanels;
using UIC.Actions.Items;
using UIC.AppWindows;

namespace UIC.MenuPanels
{
    /// <summary>
    /// The items of the program's menus by their mode.
    /// </summary>
    public static class GenMenuItems
    {
        /// <summary>
        /// The guide's menu: the list or the grid look, and for the list its descriptions and
        /// search. iIndex is the item of the look in use.
        /// </summary>
        public static UicMenuItemList CreateMenus3(AppWindow wnd, EMenuMode mode, MenuPanelInitParams mp, out int iIndex, bool contextMenu)
        {
            var l = new UicMenuItemList() { Caption = CPC.Loc.g.GetString("Guide") };
            iIndex = -1;
            switch (mode)
            {
                case EMenuMode.GuideMenu:
                case EMenuMode.GuideGridMenu:
                    iIndex = EpgGridSettings.EpgMode == EVideoPanelMode.EpgGrid ? 1 : 0;
                    l.Add(CPC.Loc.g.GetString("Guide list"), () => { EpgGridSettings.EpgMode = EVideoPanelMode.EpgList; SwitchToGuide.ShowGuide(); });
                    l.Add(CPC.Loc.g.GetString("Guide grid"), () => { EpgGridSettings.EpgMode = EVideoPanelMode.EpgGrid; SwitchToGuide.ShowGuide(); });
                    if (mode == EMenuMode.GuideGridMenu)
                        break;
                    l.AddCheck(CPC.Loc.g.GetString("Show description"), EpgGridSettings.ShowDescription, () =>
                    {
                        EpgGridSettings.ShowDescription = !EpgGridSettings.ShowDescription;
                        wnd.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.UpdateShowDescription);
                    });
                    l.Add(CPC.Loc.g.GetString("Search"), () => wnd.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.EnableSearch));
                    break;
                default:
                    l.Add(CPC.Loc.g.GetString("Channels"), () => wnd.LeftMenuPanelManager.SetMode(ELeftPanelMode.TV, mp));
                    l.Add(CPC.Loc.g.GetString("Guide"), SwitchToGuide.ShowGuide);
                    break;
            }
            return l;
        }
    }
}

/*
 * Builds context menus as UicMenuItemList objects, each item paired with an action that runs when
 * it is chosen. The video menus reach the window's panels, the audio action and the global video
 * window. The node menu takes its items from the capability flags the caller passes. A null node
 * gives an empty menu with an empty caption.
 */
using BaseEngine;
using ChList;
using CPC.Engines;
using CPC.UI.MenuPanels;
using UIC.Actions;
using UIC.Actions.Items;
using UIC.AppWindows;

namespace UIC.LeftMenuPages.TopMenu
{
    /// <summary>
    /// The menus of the video: the main picture's and a picture-in-picture's.
    /// </summary>
    public static class ProgDvbVideoContextMenu
    {
        /// <summary>
        /// Returns the main picture's menu whatever gid is.
        /// </summary>
        public static UicMenuItemList Create(AppWindow wnd, GraphID gid)
        {
            return CreateMain(wnd, gid);
        }

        public static UicMenuItemList CreateMain(AppWindow wnd, GraphID gid)
        {
            var l = new UicMenuItemList() { Caption = CPC.Loc.g.GetString("Video") };
            l.Add(CPC.Loc.g.GetString("Channels"), () => wnd.LeftMenuPanelManager.SetMode(ELeftPanelMode.TV, new MenuPanelInitParams()));
            l.Add(CPC.Loc.g.GetString("Guide"), SwitchToGuide.ShowGuide);
            // The check mark shows the mute state at the moment the menu is built; clicking
            // toggles it through the action manager.
            l.AddCheck(CPC.Loc.g.GetString("Mute"), Audio.IsMute(), () => ActionsManager._m.Execute(EAction.SwitchAudioMute));
            l.Add(CPC.Loc.g.GetString("Zoom 100%"), () => ZoomIn.SetZoom(100));
            // The ratio and letterbox buttons of the main picture, until the channel changes.
            foreach (var r in new[] { new BaseTypes.Ratio(4, 3), new BaseTypes.Ratio(16, 9) })
                l.Add(CPC.Loc.g.GetString("Ratio") + " " + r.X + ":" + r.Y, () => Main.g_IVideoWindow?.IVideoWindow_SetRatioManual(r));
            // The letterbox items act on the global video window; while none is set, the
            // null-conditional call makes the click do nothing.
            l.Add(CPC.Loc.g.GetString("Letterbox") + " 14:9", () => Main.g_IVideoWindow?.IVideoWindow_LetterBox(BaseTypes.ELetterBox.LB_14_9));
            l.Add(CPC.Loc.g.GetString("Letterbox") + " 16:9", () => Main.g_IVideoWindow?.IVideoWindow_LetterBox(BaseTypes.ELetterBox.LB_16_9));
            l.Add(CPC.Loc.g.GetString("No letterbox"), () => Main.g_IVideoWindow?.IVideoWindow_LetterBox(BaseTypes.ELetterBox.None));
            l.Add(CPC.Loc.g.GetString("Channel description"), () => wnd.ChRightDescriptionPanelManager.Toggle());
            return l;
        }

        /// <summary>
        /// A picture-in-picture becomes the main picture, or closes.
        /// </summary>
        public static UicMenuItemList CreatePip(AppWindow wnd, GraphID gid)
        {
            var l = new UicMenuItemList() { Caption = CPC.Loc.g.GetString("Picture in picture") };
            // The graph is looked up by id when the item is clicked, not when the menu is built.
            // If that graph has closed by then, the lookup gives null and the click does nothing.
            l.Add(CPC.Loc.g.GetString("Make main"), () => { Graph g = Main.GetGraph(gid); if (g != null) g.Select(); });
            l.Add(CPC.Loc.g.GetString("Close"), () => { Graph g = Main.GetGraph(gid); if (g != null) g.Close(); });
            return l;
        }
    }

    /// <summary>
    /// The menu of a channel-list node, by what the node offers.
    /// </summary>
    public class UicEditAndChannelListContextMenu
    {
        /// <summary>
        /// Each capability flag set in caps adds one item, in the order Open, Play, Picture in
        /// picture, Guide, Description. For example, caps of Play and Guide gives two items.
        /// </summary>
        public UicMenuItemList Create(AppWindow wnd, EListCaps caps, ChannelTree tree, bool bSearchMode, Node node, bool bEditMode)
        {
            var l = new UicMenuItemList() { Caption = node == null ? "" : node.Name };
            if (node == null)
                return l;
            if ((caps & EListCaps.OpenFolder) != 0)
                l.Add(CPC.Loc.g.GetString("Open"), () => wnd.UIChListState.Set(node, true, false));
            // The node is made current in the list state before its channel plays in the current
            // graph.
            if ((caps & EListCaps.Play) != 0)
                l.Add(CPC.Loc.g.GetString("Play"), () => { wnd.UIChListState.Set(node, true, true); UicCPCMainManager.PlayChannel(GraphID.Current(), node.Channel); });
            // Unlike Play, this passes GraphID.Invalid() and leaves the list state as it is.
            if ((caps & EListCaps.PlayInPip) != 0)
                l.Add(CPC.Loc.g.GetString("Picture in picture"), () => UicCPCMainManager.PlayChannel(GraphID.Invalid(), node.Channel));
            // The node is selected first, so the guide opens on it.
            if ((caps & EListCaps.Guide) != 0)
                l.Add(CPC.Loc.g.GetString("Guide"), () => { wnd.UIChListState.Set(node, true, false); SwitchToGuide.ShowGuide(); });
            if ((caps & EListCaps.Description) != 0)
                l.Add(CPC.Loc.g.GetString("Channel description"), () => wnd.ChRightDescriptionPanelManager.Show(node));
            return l;
        }
    }
}

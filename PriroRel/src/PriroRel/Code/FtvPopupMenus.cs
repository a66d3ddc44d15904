/*
 * Attaches context menus to views. Each setter gives Menus.InitContextMenu a handler that builds
 * the item list when it runs and hands it to Menus.ConvertAndSetContextMenu. The owner interfaces
 * are queried inside the handlers, so the channel-list and VOD menus reflect the item that is
 * current when the handler runs. The guide menu instead uses the node captured when it was
 * attached. GetImageIDForMenuItem maps a menu item to an image name.
 */
using System;
using BaseEngine;
using CPC.Customization;
using CPC.Engines;
using CPC.UI.MenuPanels;
using PriroRel.MainForm.LeftMenu;
using UIC.AppWindows;
using UIC.PlatformDepended;

namespace PriroRel.Code
{
    class FtvPopupMenus
    {
        static public bool IsPossible = true;

        public interface IChannelListContextMenuOwner
        {
            ChList.Node IChannelListContextMenuOwner_GetCurrentNode();
        }
        public interface IVodContextMenuOwner
        {
            VOD.VodNode IVodContextMenuOwner_GetCurrentItem();
        }
        public static void SetGuideContextMenu(object v, bool isGrid, ChList.Node currentNode, AppWindow wnd)
        {
            Menus.InitContextMenu(v,
     (object sender, EventArgs args) =>
     {

         int iIndex;

         UicMenuItemList ml = UIC.MenuPanels.GenMenuItems.CreateMenus3(wnd, isGrid ? EMenuMode.GuideGridMenu : EMenuMode.GuideMenu, new MenuPanelInitParams(), out iIndex, true);
         // currentNode is the one passed at attach time and is not re-read here.
         Menus.ConvertAndSetContextMenu(ml, v, currentNode, GraphID.Current());
     }
     );
        }

        public static void ResetVideoContextMenu(object v)
        {
            // This is the same call as the setters, with a null handler in place of a menu
            // builder.
            Menus.InitContextMenu(v, null);
        }

        public static void SetVideoContextMenu(object v, GraphID graphID, AppWindow wnd)
        {
            // On Android the menu is attached only while the video panel is a topmost window or a
            // miniature. Other platforms always get it.
            if (CPC.Customization.GlobalCPC.CpcPlatform != CPC.Customization.ECpcPlatform.Android ||
                (wnd.VideoPanelManager.VideoPanelMode == EVideoPanelMode.TopmostWindow || wnd.VideoPanelManager.VideoPanelMode == EVideoPanelMode.Miniature))
            {
                Menus.InitContextMenu(
                v,
        (object sender, EventArgs args) =>
        {
            // While the left panel shows the OSD, the handler builds no menu.
            if (wnd.LeftMenuPanelManager.LeftPanelMode == ELeftPanelMode.OSD)
                return;
            // The platform and mode test is repeated because the video panel mode may have changed
            // since the menu was attached.
            if (CPC.Customization.GlobalCPC.CpcPlatform != CPC.Customization.ECpcPlatform.Android ||
                (wnd.VideoPanelManager.VideoPanelMode == EVideoPanelMode.TopmostWindow || wnd.VideoPanelManager.VideoPanelMode == EVideoPanelMode.Miniature))
            {
                Graph currentPlayedGraph = CPC.Engines.Main.GetCurrentGraph();
                // A PiP menu is chosen only when three things hold: the target graph is not the
                // current one, a graph is playing, and that graph's ID differs. With no graph
                // playing, the main menu is used.
                bool bIsSelectedGraphPip = !graphID.IsCurrent && currentPlayedGraph != null && !currentPlayedGraph.ID.Equals(graphID);

                MenuPanelInitParams mp = new UIC.AppWindows.MenuPanelInitParams();
                mp.GraphID = graphID;

                UicMenuItemList ml = bIsSelectedGraphPip ? UIC.LeftMenuPages.TopMenu.ProgDvbVideoContextMenu.CreatePip(wnd, graphID) : UIC.LeftMenuPages.TopMenu.ProgDvbVideoContextMenu.CreateMain(wnd, graphID);

                Menus.ConvertAndSetContextMenu(ml, v, wnd.UIChListState.CurrentNode, graphID);
            }
        }
        );

            }
        }
        public static void SetChannelListContextMenu(object v, IChannelListContextMenuOwner owner, AppWindow wnd)
        {
            Menus.InitContextMenu(v,
           (object sender, EventArgs args) =>
           {
               ChList.Node currentNode = owner.IChannelListContextMenuOwner_GetCurrentNode();

               bool bIsSearchMode = wnd.ChannelSearchManager.IsSeachModeVisible();

               ChList.ChannelTree ct = null;
               // Capabilities stay zero when there is no node or the node has no parent tree. The
               // builder still runs with them.
               ChList.EListCaps elc = 0;
               if (currentNode != null)
               {
                   ct = currentNode.ParentChannelTree;
                   if (ct != null)
                       elc = ct.GetCaps(currentNode, bIsSearchMode);
               }
               UicMenuItemList mli = new UIC.LeftMenuPages.TopMenu.UicEditAndChannelListContextMenu().Create(wnd, elc, ct, bIsSearchMode, currentNode, false);

               Menus.ConvertAndSetContextMenu(mli, v, currentNode, GraphID.Current());
           }
           );
        }

        public static void SetVodContextMenu(object v, IVodContextMenuOwner VodContextMenuOwner, AppWindow wnd)
        {
            Menus.InitContextMenu(v,
           (object sender, EventArgs args) =>
           {
               VOD.VodNode currentNode = VodContextMenuOwner.IVodContextMenuOwner_GetCurrentItem();

               UicMenuItemList mli = VOD.VodMenu.Create(wnd, true, currentNode);

               // The VOD menu passes no channel node, only the current graph.
               Menus.ConvertAndSetContextMenu(mli, v, null, GraphID.Current());
           }
           );
        }
        /// <summary>
        /// Builds the same menu as SetVodContextMenu, from the same owner call.
        /// </summary>
        public static void SetVodItemContextMenu(object v, IVodContextMenuOwner VodContextMenuOwner, AppWindow wnd)
        {
            Menus.InitContextMenu(v,
           (object sender, EventArgs args) =>
           {
               VOD.VodNode currentNode = VodContextMenuOwner.IVodContextMenuOwner_GetCurrentItem();

               UicMenuItemList mli = VOD.VodMenu.Create(wnd, true, currentNode);

               Menus.ConvertAndSetContextMenu(mli, v, null, GraphID.Current());
           }
           );
        }

        /// <summary>
        /// A checkable item always gets a check image matching its state, whatever its logo. A logo
        /// kind not listed gives null.
        /// </summary>
        public static string GetImageIDForMenuItem(CPC.UI.MenuPanels.UicMenuItem sr)
        {
            if (sr.IsCheckable)
            {
                if (sr.Checked)
                    return "view_check_checked_enabled";
                return "view_check_unchecked_enabled";
            }

            switch (sr.MenuLogos)
            {
                case CPC.UI.MenuPanels.UicMenuItem.EMenuLogos.Element:

                    return "toolbar_record";
                case CPC.UI.MenuPanels.UicMenuItem.EMenuLogos.ElementSelect:

                    return "radio_button";
                case CPC.UI.MenuPanels.UicMenuItem.EMenuLogos.Tv:

                    return "list_tv";
                case CPC.UI.MenuPanels.UicMenuItem.EMenuLogos.Radio:

                    return "list_radio";
            }

            return null;
        }
    }
}

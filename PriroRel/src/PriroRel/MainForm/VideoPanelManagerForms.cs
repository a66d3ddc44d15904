/*
 * Picks the content panel shown in the main layout's OSD parent panel according to a video panel
 * mode, and swaps it in. SetVideoPanel2 runs the old panel's destroy hooks around clearing the
 * host, creates the new panel's view from the saved instance state, and sets the orientation lock,
 * all within one batch on the host. CreateAndSetPanel maps each mode to a panel, to null for an
 * empty host, or, for the mix modes, to no change.
 */
using CPC;
using CPC.Helpers;
using NoPCL;
using CPC.Engines;
using UIC.AppWindows;
using PriroRel.Code;
using Xamarin.Forms;
using PriroRel.MyViews;
using PriroRel.VideoPanels;
using PriroRel.VideoPanels.SettingsOpt;
using PriroRel.OSD;
using CPC.Managers;
using UIC.UIManager;
using PriroRel.MainForm;
using ProgSharedRes;
using PriroRel.UIEpg;
using PriroRel.FtvAppWindows;
using PriroRel.MainForm.LeftMenu;
using PriroRel.MyViews.Helpers;

namespace PriroRel.MainForm
{
    class VideoPanelManagerForms : UIC.UIManager.VideoPanelManager
    {

        public VideoPanelManagerForms(AppWindow uicWindows)
            :base(uicWindows)
        {
        }

        /// <summary>
        /// A null panel leaves the host empty after the old one is torn down.
        /// </summary>
        void SetVideoPanel2(BaseVideoPanel panel)
        {
            // Assumes the window's layout is PanelsLayoutManagerForms.
            var onPanel = ((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout)._OsdParentPanel;

            //Xamarin bug - this provokes random crash with "index out of range"
            onPanel.BatchBegin();

            if (_VideoPanel != null)
            {
                // Hooks run in order: before destroy, clear the host's children, after destroy.
                _VideoPanel.OnBeforeDestroyView();
                onPanel.ClearChilds();
                _VideoPanel.OnAfterDestoryView();
            }
            _VideoPanel = panel;
            if (_VideoPanel != null)
            {
                // The panel must implement ICreateView; its view gets this manager's instance
                // state.
                onPanel.Content = (_VideoPanel as ICreateView).CreateView(this._InstanceState);
            }

            ELockOrientation o = ELockOrientation.None;
            // Reads the manager's current mode, not the panel. Example: EpgGrid locks landscape,
            // while EpgList leaves orientation free.
            if (this.VideoPanelMode == EVideoPanelMode.EpgGrid
            || this.VideoPanelMode == EVideoPanelMode.ChannelList
            || this.VideoPanelMode == EVideoPanelMode.RcContentList)
            {
                o = ELockOrientation.Landscape;
            }

            // Set on every swap, so moving to an unlisted mode releases the landscape lock.
            UIC.Managers.LockOrientation.SetMode(o);

            //Xamarin bug - this provokes random crash with "index out of range"
            onPanel.BatchCommit();

        }


        protected override  void CreateAndSetPanel(EVideoPanelMode mode, MenuPanelInitParams imps)
        {
            switch (mode)
            {
                case EVideoPanelMode.Teletext:
                    SetVideoPanel2(new TeletextVideoPanelForms(OwnerAppWindow));
                    break;

                case EVideoPanelMode.EpgList:
                    SetVideoPanel2(new EpgListPanel(this.OwnerAppWindow));
                    break;

                case EVideoPanelMode.EpgGrid:
                    SetVideoPanel2(new EpgGridPanel());
                    break;

                case EVideoPanelMode.ChannelList:///  Landscape list of  Tv or Radio named EpgGridPanelTV
                    SetVideoPanel2(new EpgGridPanelTV((OwnerAppWindow.PanelsLayout as PanelsLayoutManagerForms).VideoPanelsLayout));
                    break;

                case EVideoPanelMode.SatelliteScan:
                    SetVideoPanel2(null);
                    break;

                case EVideoPanelMode.ChannelRelList:
                    SetVideoPanel2(new ChannelsRelationsPanel(OwnerAppWindow, imps));
                    break;

                case EVideoPanelMode.SchedulerTasks:
                    SetVideoPanel2(new PriroRel.UIScheduler.SchedulerTaskListPanel(OwnerAppWindow));
                    break;

                case EVideoPanelMode.RadioList:
                    SetVideoPanel2(new RadioContentPanel(OwnerAppWindow));
                    break;

                // Radio-only and radio-plus-TV lists share the same panel type.
                case EVideoPanelMode.RadioAndTvList:
                    SetVideoPanel2(new RadioContentPanel(OwnerAppWindow));
                    break;

                case EVideoPanelMode.FullTvList:
                    SetVideoPanel2(new TvContentPanel(OwnerAppWindow));
                    break;

                case EVideoPanelMode.RcContentList:

                    // Gets fresh init params, so the passed imps are not used here.
                    SetVideoPanel2(new RightOptionsPanelForms(OwnerAppWindow, UIC.AppWindows.ELeftPanelMode.TextAndChannelsRelationsButtons, 
                        new MenuPanelInitParams()));
                    break;

                // The TV picture alone: the content panel goes, and the picture with it.
                case EVideoPanelMode.TVNormal:
                case EVideoPanelMode.None:
                    SetVideoPanel2(null);
                    break;

                case EVideoPanelMode.Vod:
                    // Reads imps.Url, so Vod needs non-null init params.
                    SetVideoPanel2(new PriroRel.VideoPanels.VODui.VodPanel(OwnerAppWindow, imps.Url));
                    break;

                case EVideoPanelMode.ExtWidthAddition:///image scrubing
                    // Created only when the display allows the extra-width panel and is in
                    // landscape; otherwise the host is cleared.
                    SetVideoPanel2(OwnerAppWindow.DisplayState.bIsPossibleForExtWidthPanel && !OwnerAppWindow.DisplayState.IsPortret ? new ExtWidthAdditionPanel(OwnerAppWindow) : null);
                    break;

                case EVideoPanelMode.EpgGridVideoMixMode:
                case EVideoPanelMode.EpgListVideoMixMode:
                    // Mix modes leave the current panel and orientation lock unchanged.
                    break;
            }

        }


    }
}

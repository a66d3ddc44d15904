/*
 * Two guide toolbar buttons built on TopButtonBase. The first turns the channel list's guide mode
 * off and switches the window to the TV list with live video. The second hands its click to the
 * guide panel's menu command and stays hidden while a search is active.
 */
using PriroRel.UIEpg;
using UIC.AppWindows;
using UIC.UIElemetModels;
using UIC.UIElemetModels.TopButtons;

namespace PriroRel.UIElements.TopPanel.Buttons
{
    /// <summary>
    /// Leaves the guide for the live picture of the channel list.
    /// </summary>
    class TopButtonEpgPanelToTV : TopButtonBase
    {
        public TopButtonEpgPanelToTV(UIElemetModelsViewCreator c, IGroup parent, TopButtonsParams p, EpgListPanel panel) : base(c, parent, p)
        {
        }

        public override string GetImageName()
        {
            return "toolbar_tv";
        }

        public override void OnClick()
        {
            // Guide mode is cleared before the switch, so the TV mode opens with the channel list
            // out of guide mode.
            OwnerAppWindow.UIChListState.SetEpgMode(false);
            OwnerAppWindow.IUIMainApi_SwitchMode(ELeftPanelMode.TV, EVideoPanelMode.Live, new MenuPanelInitParams());
        }
    }

    /// <summary>
    /// Opens the guide's menu; hidden while the search box shows.
    /// </summary>
    class TopButtonEpgPanelMenu : TopButtonBase
    {
        readonly EpgListPanel _Panel;
        readonly SearchTextPanelModel _Search;

        public TopButtonEpgPanelMenu(UIElemetModelsViewCreator c, IGroup parent, TopButtonsParams p, EpgListPanel panel, SearchTextPanelModel search) : base(c, parent, p)
        {
            _Panel = panel;
            _Search = search;
        }

        public override string GetImageName()
        {
            return "toolbar_menu";
        }

        public override void OnClick()
        {
            _Panel.IEpgPanelCommands_Menu();
        }

        protected override bool IsVisibleInMode(ELeftPanelMode lp, EVideoPanelMode vp)
        {
            // With no search model the button always shows; otherwise it hides whenever
            // bSearchMode is set, whatever the panel modes are.
            return _Search == null || !_Search.bSearchMode;
        }
    }
}

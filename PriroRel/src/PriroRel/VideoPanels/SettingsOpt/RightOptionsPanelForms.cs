using CPC.PlatformDepended;
using PriroRel.MainForm.LeftMenu;
using ProgSharedRes;
using UIC;
using UIC.AppWindows;
using UIC.LeftMenuPages;
using UIC.UIManager;
using Xamarin.Forms;

namespace PriroRel.VideoPanels.SettingsOpt
{
    /// <summary>
    /// A content panel beside the video that holds the left-menu page of its mode (the remote
    /// control) under the page's caption. Its back button sends RcClose, which closes the panel.
    /// </summary>
    class RightOptionsPanelForms : BaseVideoPanel, ICreateView
    {
        readonly AppWindow _OwnerAppWindow;
        readonly UICLeftMenuFormsWrapper _UICLeftMenuFormsWrapper;

        public RightOptionsPanelForms(AppWindow w, ELeftPanelMode mode, MenuPanelInitParams imps)
        {
            _OwnerAppWindow = w;
            _UICLeftMenuFormsWrapper = new UICLeftMenuFormsWrapper(imps, mode, true, w);
        }

        public View CreateView(MyBundle instanceState)
        {
            View page = _UICLeftMenuFormsWrapper.CreateView(instanceState, null);
            var layout = new StackLayout { Spacing = Dimentions.VerticalDivForElements, Padding = new Thickness(Dimentions.LeftRightBorder) };
            layout.Children.Add(new Label { Text = _UICLeftMenuFormsWrapper.Model.GetCaption(), FontSize = Dimentions.Font_Medium, TextColor = MyColors.MainColor });
            layout.Children.Add(page);
            // The page sizes its buttons and takes the focus once its view is in the window.
            Sync.UIRunAsync(_UICLeftMenuFormsWrapper.AfterAddView);
            return layout;
        }

        public override void OnBeforeDestroyView()
        {
            _UICLeftMenuFormsWrapper.OnBeforeDestroy();
        }

        public override void OnAfterDestoryView()
        {
            _UICLeftMenuFormsWrapper.OnDestroy();
        }

        /// <summary>
        /// Back with the menu hidden is the page's back button: Cancel, then the panel closes.
        /// </summary>
        public override bool OnBackKey()
        {
            _UICLeftMenuFormsWrapper.ButtonsPanel.backButton_Click();
            return true;
        }

        public override void SendVideoPanelCommand(EVideoPanelsCommands cmd)
        {
            if (cmd == EVideoPanelsCommands.RcClose)
                _OwnerAppWindow.VideoPanelManager.SetMode(EVideoPanelMode.TVNormal, null);
        }
    }
}

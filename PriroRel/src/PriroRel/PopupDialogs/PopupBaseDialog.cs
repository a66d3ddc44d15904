using PriroRel.FtvAppWindows;
using PriroRel.MainForm;
using PriroRel.MyViews;
using PriroRel.UIElements;
using ProgSharedRes;
using UIC;
using UIC.AppWindows;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace PriroRel.PopupDialogs
{
    /// <summary>
    /// A popup over the window: a caption and a scrolling column of items on the OSD background.
    /// Show puts it on the popup stack and in the window; Close takes it off both and gives the
    /// focus back.
    /// </summary>
    class PopupBaseDialog : ContentView
    {
        public readonly AppWindow OwnerAppWindow;
        public bool bDisappearing;
        public bool bForceDisableHideAnimation;

        protected StackLayout PopupChildElementsLayout;
        protected IGroup _PopupChildElementsGroup;
        protected ScrollView PopupScrollView;
        protected CaptionLabel _Caption;
        View _FocusBefore;
        bool _bShown;

        public PopupBaseDialog(AppWindow w)
        {
            OwnerAppWindow = w;
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
        }

        /// <summary>
        /// Builds the frame of the popup: the caption, when there is one, over the item column.
        /// checkName names the popup in the log.
        /// </summary>
        protected bool CreateLayout2(string caption, View header, string checkName)
        {
            CPC.UILog.Log("Popup " + checkName);
            var root = new GradientStackLayout2(false, true);
            root.SetBackgroundType(NativeGradientBackground.EBackgroundType.OSD, false);
            root.Padding = new Thickness(Dimentions.LeftRightBorder);
            if (!string.IsNullOrEmpty(caption))
            {
                _Caption = new CaptionLabel() { Text = caption };
                root.Add(_Caption);
            }
            if (header != null)
                root.Add(header);
            PopupChildElementsLayout = new StackLayout() { Spacing = 0 };
            _PopupChildElementsGroup = new MyGridGroupVert(PopupChildElementsLayout);
            PopupScrollView = new ScrollView() { Content = PopupChildElementsLayout };
            root.Add(PopupScrollView);
            Content = root.Root2;
            return true;
        }

        /// <summary>
        /// All items are in: the popup takes its size.
        /// </summary>
        protected void AfterAllControlsAdded(bool fillWidth)
        {
            if (fillWidth)
                HorizontalOptions = LayoutOptions.Fill;
            UpdateSize();
        }

        /// <summary>
        /// The popup is at most the window's width.
        /// </summary>
        public virtual void UpdateSize()
        {
            double w = OwnerAppWindow.DisplayState.ScreenWidthDip;
            if (w > 0 && WidthRequest > w)
                WidthRequest = w;
        }

        public void Show()
        {
            if (_bShown)
                return;
            _bShown = true;
            _FocusBefore = ((AppWindowForms)OwnerAppWindow).FocusManager.Focused;
            ((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout).AddPopupDialog(this);
            PopupDialogsManager.OnOpen(this);
            OnAppearingAnimationBegin();
            OnAppearingAnimationEnd();
        }

        public void Close()
        {
            if (!_bShown || bDisappearing)
                return;
            bDisappearing = true;
            ((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout).RemovePopupDialog(this);
            OnClose();
            PopupDialogsManager.OnClose(this, _FocusBefore);
        }

        protected virtual void OnClose()
        {
        }

        protected virtual void OnAppearingAnimationBegin()
        {
        }

        /// <summary>
        /// The popup is shown: the first item takes the focus.
        /// </summary>
        protected virtual void OnAppearingAnimationEnd()
        {
            ((AppWindowForms)OwnerAppWindow).FocusManager.FindFocus(PopupChildElementsLayout);
        }
    }
}

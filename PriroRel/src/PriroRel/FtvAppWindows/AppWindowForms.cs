/*
 * Adapts the shared AppWindow to Xamarin.Forms by building Forms-specific managers, panels and
 * playback panels, and exposes the panel layout's root view as page content.
 * UICDispatchKeyEventBack answers the base window's key-dispatch questions by asking the focus
 * manager and the popup dialog manager. The constructor builds its helpers before the panel layout
 * and raises the init event only at the end, so its listeners see every manager in place.
 */
using CPC.Customization;
using CPC.PlatformDepended;
using PriroRel.Code;
using PriroRel.LeftMenu;
using PriroRel.MainForm;
using PriroRel.MainForm.LeftMenu;
using PriroRel.PopupDialogs;
using ProgSharedRes;
using UIC;
using UIC.AppWindows;
using UIC.AppWindows.MultiAppWindow;
using Xamarin.Forms;
using static UIC.AppWindows.AppWindow;

namespace PriroRel.FtvAppWindows
{
    public class AppWindowForms : AppWindow
    {
        internal ResizeMenuPanel ResizingMenuManager;
        public FtvBackgroudManager BackgroudManager;
        internal FocusManagerForms FocusManager;


        /// <summary>
        /// Both layout properties read PanelsLayout, so they are only meaningful after the
        /// constructor has assigned it.
        /// </summary>
        public View Content { get { return FtvPanelsLayout.MainRootLayout; } }

        public AppWindowContentPage AppWindowContentPage { get; private set; }
        public PanelsLayoutManagerForms FtvPanelsLayout { get { return this.PanelsLayout as PanelsLayoutManagerForms; } }
        public AppWindowForms(EID id, AppWindowContentPage cp) : base(id)
        {
            AppWindowContentPage = cp;
            ResizingMenuManager = new ResizeMenuPanel(this);

            this.DispatchKeyEventBack = new UICDispatchKeyEventBack(this);
            BackgroudManager = new FtvBackgroudManager(this);
            FocusManager = new FocusManagerForms(this);
     

            if (id == EID.MAIN_WINDOW)
                this.OSD = new PriroRel.OSD.OSDManagerForms(this);

            PanelsLayout = new PanelsLayoutManagerForms(this);

            LeftMenuPanelManager = new LeftMenuPanelManagerForms(this);
            VideoPanelManager = new VideoPanelManagerForms(this);
            AppWindowsManager.RaiseInitWindow(this, null);
        }

        public void SetNativeWindowManager(object nativeWindowManager)
        {
        }

        public override void OnActive()
        {
        }
        public override void OnClose()
        {
            base.OnClose();
        }
        public override void OnResize(double width, double height)
        {
            // The base handler runs before the layout's own size handling. The null check covers a
            // layout that is not a PanelsLayoutManagerForms.
            base.OnResize(width, height);
            PanelsLayoutManagerForms f = FtvPanelsLayout;
            if (f != null)
            {
                f.ScaleIfWindowTooSmall(width, height);
                f.BeforeResizingEvents(width, height);
            }
        }

        public override void ApplySkinAndTheme()
        {
            PanelsLayoutManagerForms f = FtvPanelsLayout;
            if (f != null)
            {
                if (f.MainRootLayout != null)
                {
                    // Skins are applied to the whole view tree first, then the theme repaints the
                    // backgrounds through the background manager.
                    WFSkinManager._m.ApplySkinsToView(f.MainRootLayout);
                }
            }


            // Only the Dark and DarkBlack schemes count as black or gray.
            bool blackOrGray = (Options.ColorScheme == Options.EColorScheme.Dark || Options.ColorScheme == Options.EColorScheme.DarkBlack) ? true : false;
            BackgroudManager.ApplyTheme(blackOrGray);
        }

        public override void AfterRotate()
        {
            // Rotation is handled by the panel layout alone.
            PanelsLayout.AfterRotate();
        }

        public override void BackgroudManager_OnChangeMode(EVideoPanelMode mode)
        {
            BackgroudManager.OnChangeMode(mode);
        }

        public override ChRightDescriptionPanelBase CreateChRightDescriptionPanel()
        {
            return new ChRightDescriptionPanel(this);
        }

        public override UIC.UIManager.PlaybackPanelManager.IPlaybackPanelBase CreatePlaybackPanel(bool isRadio)
        {
            // false gives the TV panel, and true gives the radio panel.
            if (isRadio == false)
                return new PriroRel.PlaybackUI.TvPlaybackPanel(this);
            return new PriroRel.PlaybackUI.RadioPlaybackPanel(this);
        }

        public override void AsyncClose()
        {
        }

    }
    class UICDispatchKeyEventBack : IDispatchKeyEventBack
    {
        AppWindowForms OwnerAppWindow;
        public UICDispatchKeyEventBack(AppWindowForms ownerAppWindow)
        {
            OwnerAppWindow = ownerAppWindow;
        }
        public bool DispatchKeyEvent_IsTextInFocus()
        {
            return OwnerAppWindow.FocusManager.IsTextInFocus();
        }
        public bool DispatchKeyEvent_NotFocused()
        {
            // This inverts the focus manager's answer, so true means nothing is really focused.
            return !OwnerAppWindow.FocusManager.IsReallyFocused();
        }

        public bool DispatchKeyEvent_TryCloseTopDialog()
        {
            return PopupDialogsManager.TryCloseTopDialog();
        }

        public bool DispatchKeyEvent_IsAnyPopupDialog()
        {
            // Any non-null opened dialog counts as an open popup.
            return PopupDialogsManager.IsAnyDialogOpened() != null;
        }

        public bool MyKeyProcessor2(UIC.Helpers.UICKeyEventArgs args)
        {

            bool forceProcessByMeIfPossible = false;
            // The force flag from the focus manager is dropped, and only its bool result is
            // returned.
            return OwnerAppWindow.FocusManager.MyKeyProcessor(args, out forceProcessByMeIfPossible);

        }
      
        public bool FocusSearch(bool toLeft)
        {
            // The direction picks the focus manager's left or right search, which is always called
            // with true.
            if (toLeft)
                return OwnerAppWindow.FocusManager.DoFindLeft(true);
            else
                return OwnerAppWindow.FocusManager.DoFindRight(true);
        }
    }
}

using UIC.Actions;
using UIC.AppWindows.MultiAppWindow;
using UIC.Helpers;

namespace UIC.AppWindows
{
    /// <summary>
    /// One window of the program; the platform window derives from it. It holds the window's
    /// screen state and its panel managers, and routes the keys the host passes to it.
    /// </summary>
    public abstract partial class AppWindow
    {
        public readonly EID ID;

        public readonly DisplayState DisplayState = new DisplayState();
        public PanelsLayoutManager PanelsLayout;
        public LeftMenuPanelManager LeftMenuPanelManager;
        public UIManager.VideoPanelManager VideoPanelManager;
        /// <summary>
        /// Only the main window has an OSD; null elsewhere.
        /// </summary>
        public UIC.OSD.OSDManager OSD;
        public IDispatchKeyEventBack DispatchKeyEventBack;
        public PlatformDepended.IAppMainWindow PlatformDependedWindowApi;
        public PlatformDepended.IPlatformDependedMouseApi PlatformDependedMouseApi;
        public Layouts.LeftPanelMenuCaptionLayout LeftMenuPanelCaptionModel;

        /// <summary>
        /// What the key dispatch asks of the platform window: its focus and its popups.
        /// </summary>
        public interface IDispatchKeyEventBack
        {
            bool DispatchKeyEvent_IsTextInFocus();
            bool DispatchKeyEvent_NotFocused();
            bool DispatchKeyEvent_TryCloseTopDialog();
            bool DispatchKeyEvent_IsAnyPopupDialog();
            bool MyKeyProcessor2(UICKeyEventArgs args);
            bool FocusSearch(bool toLeft);
        }

        protected AppWindow(EID id)
        {
            ID = id;
        }

        public virtual void OnActive()
        {
            AppWindowsManager.CurrentWindow = this;
        }

        /// <summary>
        /// The panels are let go and the window leaves the window list.
        /// </summary>
        public virtual void OnClose()
        {
            if (VideoPanelManager != null)
                VideoPanelManager.OnDestroy();
            if (LeftMenuPanelManager != null)
                LeftMenuPanelManager.OnDestroy();
            AppWindowsManager.OnCloseWindow(this);
        }

        public virtual void OnResize(double width, double height)
        {
            DisplayState.UpdateScreenSize(width, height);
        }

        public abstract void ApplySkinAndTheme();
        public abstract void AfterRotate();
        public abstract void BackgroudManager_OnChangeMode(EVideoPanelMode mode);
        public abstract UIManager.PlaybackPanelManager.IPlaybackPanelBase CreatePlaybackPanel(bool isRadio);
        /// <summary>
        /// Closes the window later, on the UI thread.
        /// </summary>
        public abstract void AsyncClose();

        /// <summary>
        /// A key from the host. Back and Escape close the top popup first, then the right description
        /// panel, then what the video panel takes (the guide's search), then the menu; while a text
        /// box has the focus only the navigation keys go past it; the rest goes to the focused view,
        /// and Left and Right that it does not take move the focus between panels.
        /// </summary>
        public bool DispatchKeyEvent(UICKeyEventArgs args)
        {
            if (DispatchKeyEventBack == null)
                return false;
            MyKeycode k = args.UpdatedKey;
            bool bBack = k == MyKeycode.Back || k == MyKeycode.Escape;
            if (bBack)
            {
                if (DispatchKeyEventBack.DispatchKeyEvent_TryCloseTopDialog())
                    return true;
                if (ChRightDescriptionPanelManager.IsVisible())
                {
                    ChRightDescriptionPanelManager.Hide(true);
                    return true;
                }
                if (VideoPanelManager != null && VideoPanelManager.VideoPanel != null && VideoPanelManager.VideoPanel.OnBackPressed(EBackType.ByKey, true))
                    return true;
                if (!DispatchKeyEventBack.DispatchKeyEvent_IsAnyPopupDialog() && LeftMenuPanelManager != null && LeftMenuPanelManager.OnBackKey())
                    return true;
            }
            if (DispatchKeyEventBack.DispatchKeyEvent_IsTextInFocus() && !args.IsNavigationKey())
                return false;
            if (DispatchKeyEventBack.MyKeyProcessor2(args))
                return true;
            // With no menu shown the video panel may take Menu (the guide opens its menu).
            if (k == MyKeycode.Menu && LeftMenuPanelManager != null && !LeftMenuPanelManager.IsMenuShown
                && VideoPanelManager != null && VideoPanelManager.VideoPanel != null && VideoPanelManager.VideoPanel.OnMenuButton())
                return true;
            if (bBack && VideoPanelManager != null && VideoPanelManager.VideoPanel != null && VideoPanelManager.VideoPanel.OnBackKey())
                return true;
            if (OSD != null && OSD.OnKey(args))
                return true;
            if (k == MyKeycode.Menu && LeftMenuPanelManager != null)
                return LeftMenuPanelManager.OnMenuKey();
            if (k == MyKeycode.DirLeft || k == MyKeycode.DirRight)
                return DispatchKeyEventBack.FocusSearch(k == MyKeycode.DirLeft);
            return false;
        }
    }
}

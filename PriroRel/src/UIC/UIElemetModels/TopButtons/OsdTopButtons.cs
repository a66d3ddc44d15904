using UIC.AppWindows;
using UIC.Layouts;

namespace UIC.UIElemetModels.TopButtons
{
    /// <summary>
    /// Opens the channel list in the menu.
    /// </summary>
    public class TopButtonChannelContextMenu : TopButtonBase
    {
        public TopButtonChannelContextMenu(UIElemetModelsViewCreator c, IGroup parent, TopButtonsParams p) : base(c, parent, p)
        {
        }

        public override string GetImageName()
        {
            return "toolbar_menu";
        }

        public override void OnClick()
        {
            // Opens the left menu in TV mode with new init params.
            OwnerAppWindow.LeftMenuPanelManager.SetMode(ELeftPanelMode.TV, new MenuPanelInitParams());
        }

        protected override bool IsVisibleInMode(ELeftPanelMode lp, EVideoPanelMode vp)
        {
            // Hidden while the window is locked.
            return !OwnerAppWindow.bLocked;
        }
    }

    /// <summary>
    /// Sends the picture to a cast device; a desktop has none, so it stays hidden.
    /// </summary>
    public class TopButtonCast : TopButtonBase
    {
        public TopButtonCast(UIElemetModelsViewCreator c, IGroup parent, TopButtonsParams p) : base(c, parent, p)
        {
        }

        public override string GetImageName()
        {
            return "toolbar_cast";
        }

        public override void OnClick()
        {
        }

        protected override bool IsVisibleInMode(ELeftPanelMode lp, EVideoPanelMode vp)
        {
            // Shown on Android only; a click does nothing on any platform.
            return CPC.Customization.GlobalCPC.CpcPlatform == CPC.Customization.ECpcPlatform.Android;
        }
    }

    /// <summary>
    /// Back over the video: it goes back from the full picture to the menu.
    /// </summary>
    public class VodOsdToolbarTopButtonBackButton : TopButtonBase, IBackButton
    {
        public VodOsdToolbarTopButtonBackButton(UIElemetModelsViewCreator c, IGroup parent, TopButtonsParams p) : base(c, parent, p)
        {
            // Constructing the button makes it the window's back button, so a later one replaces
            // it.
            p.OwnerAppWindow.BackButton = this;
        }

        public override string GetImageName()
        {
            return "toolbar_back";
        }

        public override void OnClick()
        {
            OwnerAppWindow.LeftMenuPanelManager.SetMode(ELeftPanelMode.MainMenu, new MenuPanelInitParams());
        }

        protected override bool IsVisibleInMode(ELeftPanelMode lp, EVideoPanelMode vp)
        {
            // Shown only when the left panel mode is none and the window is unlocked.
            return LeftPanelMode.IsNone(lp) && !OwnerAppWindow.bLocked;
        }

        public void FocusToBackButton()
        {
            RequestFocusIfVisible();
        }

        public override void OnDestroy()
        {
            // The window's back button is cleared only while it is still this button, so a newer
            // one stays.
            if (OwnerAppWindow.BackButton == this)
                OwnerAppWindow.BackButton = null;
        }
    }

    /// <summary>
    /// Locks the window's controls against taps, and unlocks them; while locked the other OSD
    /// buttons hide.
    /// </summary>
    public class TopButtonLock : TopButtonBase
    {
        public event System.Action<bool> OnLockChanged;

        public TopButtonLock(UIElemetModelsViewCreator c, IGroup parent, TopButtonsParams p) : base(c, parent, p)
        {
        }

        public override string GetImageName()
        {
            // A window that is not set shows the unlocked image.
            return OwnerAppWindow != null && OwnerAppWindow.bLocked ? "toolbar_lock" : "toolbar_unlock";
        }

        public override void OnClick()
        {
            // Order: the flag flips, the image follows it, listeners get the new state, and then
            // the menu is set again in its current mode with null init params.
            OwnerAppWindow.bLocked = !OwnerAppWindow.bLocked;
            UpdateImage();
            OnLockChanged?.Invoke(OwnerAppWindow.bLocked);
            OwnerAppWindow.LeftMenuPanelManager.SetMode(OwnerAppWindow.IUIMainApi_GetMenuMode(), null);
        }
    }

    /// <summary>
    /// Shows and hides the guide of the channel beside the menu.
    /// </summary>
    public class TopButtonRightDescription : TopButtonBase
    {
        readonly TopButtonLock _Lock;

        public TopButtonRightDescription(UIElemetModelsViewCreator c, IGroup parent, TopButtonsParams p, TopButtonLock lockButton) : base(c, parent, p)
        {
            _Lock = lockButton;
        }

        public override string GetImageName()
        {
            return "toolbar_description";
        }

        public override void OnClick()
        {
            OwnerAppWindow.ChRightDescriptionPanelManager.Toggle();
        }

        protected override bool IsVisibleInMode(ELeftPanelMode lp, EVideoPanelMode vp)
        {
            // Hidden while the window is locked.
            return !OwnerAppWindow.bLocked;
        }
    }
}

using System;
using UIC.LeftMenuPages;
using UIC.Managers;

namespace UIC.AppWindows
{
    /// <summary>
    /// What the left panel of a window shows: nothing, the OSD, or a menu page.
    /// </summary>
    public enum ELeftPanelMode
    {
        None, NoneWithRecInfo, NoneInFocus, OSD,
        MainMenu, TV, Guide, ChannelTop, TextAndChannelsRelationsButtons,
    }

    public static class LeftPanelMode
    {
        /// <summary>
        /// No menu page is shown; ChannelTop has no page either.
        /// </summary>
        public static bool IsNone(ELeftPanelMode m)
        {
            return m == ELeftPanelMode.None || m == ELeftPanelMode.NoneWithRecInfo || m == ELeftPanelMode.NoneInFocus || m == ELeftPanelMode.OSD
                || m == ELeftPanelMode.ChannelTop;
        }
    }

    /// <summary>
    /// The menu in the left panel of a window. A mode change builds the mode's page (the
    /// platform's manager knows the pages and their animations) or hides the page.
    /// </summary>
    public abstract class LeftMenuPanelManager
    {
        public readonly AppWindow OwnerAppWindow;
        protected ELeftPanelMode _LeftPanelMode = ELeftPanelMode.None;
        /// <summary>
        /// The state the pages saved, handed to the next page.
        /// </summary>
        protected LeftMenuPages.MyBundle _InstanceState;

        public event Action<ELeftPanelMode> OnChangeMenuMode;
        /// <summary>
        /// The page shown, or null.
        /// </summary>
        protected UicBaseLeftPage _MenuPanel;
        readonly System.Collections.Generic.Stack<ELeftPanelMode> _PagesBefore = new System.Collections.Generic.Stack<ELeftPanelMode>();
        bool _bGoingBack;
        string _MenuCaption = "";

        protected LeftMenuPanelManager(AppWindow w)
        {
            OwnerAppWindow = w;
        }

        public ELeftPanelMode LeftPanelMode
        {
            get { return _LeftPanelMode; }
        }

        public bool IsMenuShown
        {
            get { return !UIC.AppWindows.LeftPanelMode.IsNone(_LeftPanelMode); }
        }

        /// <summary>
        /// A page mode builds its page, shown with its animation; a none mode hides the page.
        /// </summary>
        public void SetMode(ELeftPanelMode mode, MenuPanelInitParams imps)
        {
            if (imps == null)
                imps = new MenuPanelInitParams();
            bool bWasShown = IsMenuShown;
            // A page opened from another page goes back to it; hiding the menu forgets them.
            if (UIC.AppWindows.LeftPanelMode.IsNone(mode))
                _PagesBefore.Clear();
            else if (bWasShown && mode != _LeftPanelMode && !_bGoingBack)
                _PagesBefore.Push(_LeftPanelMode);
            _LeftPanelMode = mode;
            if (!UIC.AppWindows.LeftPanelMode.IsNone(mode))
            {
                // The guide shares the window with the video like a list; the other pages sit
                // beside it.
                if (OwnerAppWindow.PanelsLayout != null)
                    OwnerAppWindow.PanelsLayout.SetPlmMode(mode == ELeftPanelMode.Guide ? PanelsLayoutManager.EPLMMode.EpgListHalfWidthMode : PanelsLayoutManager.EPLMMode.HalfWidthMode);
                DoAnimationBeforeShow(!bWasShown);
                CreateAndSetPanel(mode, imps);
                DoAnimationAfterShow(!bWasShown);
            }
            else if (bWasShown)
            {
                DoHideWithAnimation(imps);
                if (OwnerAppWindow.PanelsLayout != null)
                    OwnerAppWindow.PanelsLayout.SetPlmMode(PanelsLayoutManager.EPLMMode.Fullscreen);
            }
            OnChangeMenuMode?.Invoke(mode);
        }

        /// <summary>
        /// The page shown takes Back first; else the menu goes back to the page before, or hides.
        /// False when no menu is shown.
        /// </summary>
        public virtual bool OnBackKey()
        {
            if (!IsMenuShown)
                return false;
            if (_MenuPanel != null && _MenuPanel.DoBackButton(true))
                return true;
            return GoBack();
        }

        /// <summary>
        /// Back to the page before, or the menu hides at the top.
        /// </summary>
        public bool GoBack()
        {
            if (!IsMenuShown)
                return false;
            _bGoingBack = true;
            try
            {
                SetMode(_PagesBefore.Count > 0 ? _PagesBefore.Pop() : ELeftPanelMode.None, null);
            }
            finally
            {
                _bGoingBack = false;
            }
            return true;
        }

        /// <summary>
        /// The Menu key opens the main menu, or hides the menu that is shown.
        /// </summary>
        public virtual bool OnMenuKey()
        {
            SetMode(IsMenuShown ? ELeftPanelMode.None : ELeftPanelMode.MainMenu, null);
            return true;
        }

        public UicBaseLeftPage MenuPanel
        {
            get { return _MenuPanel; }
        }

        /// <summary>
        /// The caption of the page shown.
        /// </summary>
        public string MenuCaption
        {
            get { return _MenuCaption; }
        }

        protected void SetMenuCaption(string caption)
        {
            _MenuCaption = caption ?? "";
            OnMenuCaptionChanged?.Invoke(_MenuCaption);
        }

        public event Action<string> OnMenuCaptionChanged;

        /// <summary>
        /// The page takes the command first.
        /// </summary>
        public virtual bool SendMenuPanelCommand(EMenuPanelCommands cmd)
        {
            return _MenuPanel != null && _MenuPanel.SendMenuPanelCommand(cmd);
        }

        /// <summary>
        /// Pages slide in from the menu's side.
        /// </summary>
        protected AnimationManager.EDirection GetAnimationDirection()
        {
            return Options.RightMenuMode ? AnimationManager.EDirection.FromRight : AnimationManager.EDirection.FromLeft;
        }

        /// <summary>
        /// Shows the page, or with null hides the page shown.
        /// </summary>
        protected abstract void DoSetMenuPanel(UicBaseLeftPage panel);

        public virtual void OnDestroy()
        {
            OnChangeMenuMode = null;
        }

        public abstract void UpdateMenuPanelView();
        public abstract void AfterRefreshChannelList();
        protected abstract void CreateAndSetPanel(ELeftPanelMode mode, MenuPanelInitParams imps);
        protected abstract void DoHideWithAnimation(MenuPanelInitParams imps);
        protected abstract void DoAnimationBeforeShow(bool fade);
        protected abstract void DoAnimationAfterShow(bool fade);
    }
}

using UIC.AppWindows;

namespace UIC.UIManager
{
    public enum ELockOrientation { None, Landscape, Portrait }

    /// <summary>
    /// A panel that builds its own view; the state is what the panel saved before, or null.
    /// </summary>
    public interface ICreateView
    {
        Xamarin.Forms.View CreateView(LeftMenuPages.MyBundle instanceState);
    }

    /// <summary>
    /// A content panel of the video area: lists, guide, scheduler, teletext.
    /// </summary>
    public abstract class BaseVideoPanel
    {
        /// <summary>
        /// Before the panel's views leave the window.
        /// </summary>
        public virtual void OnBeforeDestroyView()
        {
        }

        /// <summary>
        /// After the panel's views left the window: it lets go what it holds.
        /// </summary>
        public virtual void OnAfterDestoryView()
        {
        }

        public virtual void SendVideoPanelCommand(EVideoPanelsCommands cmd)
        {
        }

        /// <summary>
        /// True when the panel took Back, before the menu does.
        /// </summary>
        public virtual bool OnBackPressed(EBackType bt, bool isHardwareKey)
        {
            return false;
        }

        /// <summary>
        /// True when the panel took the Menu key.
        /// </summary>
        public virtual bool OnMenuButton()
        {
            return false;
        }

        /// <summary>
        /// Back with the menu hidden; true when the panel took it.
        /// </summary>
        public virtual bool OnBackKey()
        {
            return false;
        }
    }

    /// <summary>
    /// What the video area of a window shows. Each mode change builds the mode's content panel
    /// (the platform's manager knows the panels) and tells the background.
    /// </summary>
    public abstract class VideoPanelManager
    {
        public readonly AppWindow OwnerAppWindow;
        protected BaseVideoPanel _VideoPanel;
        /// <summary>
        /// The state the panels saved, handed to the next panel of the same window.
        /// </summary>
        protected LeftMenuPages.MyBundle _InstanceState;
        EVideoPanelMode _VideoPanelMode = EVideoPanelMode.None;

        protected VideoPanelManager(AppWindow uicWindows)
        {
            OwnerAppWindow = uicWindows;
        }

        public EVideoPanelMode VideoPanelMode
        {
            get { return _VideoPanelMode; }
        }

        public BaseVideoPanel VideoPanel
        {
            get { return _VideoPanel; }
        }

        /// <summary>
        /// Switching to the mode in use does nothing.
        /// </summary>
        public void SetMode(EVideoPanelMode mode, MenuPanelInitParams imps)
        {
            if (mode == _VideoPanelMode)
                return;
            _VideoPanelMode = mode;
            CreateAndSetPanel(mode, imps ?? new MenuPanelInitParams());
            OwnerAppWindow.BackgroudManager_OnChangeMode(mode);
        }

        protected abstract void CreateAndSetPanel(EVideoPanelMode mode, MenuPanelInitParams imps);

        public void SendVideoPanelCommand(EVideoPanelsCommands cmd)
        {
            if (_VideoPanel != null)
                _VideoPanel.SendVideoPanelCommand(cmd);
        }

        public virtual void OnDestroy()
        {
            if (_VideoPanel != null)
            {
                _VideoPanel.OnBeforeDestroyView();
                _VideoPanel.OnAfterDestoryView();
                _VideoPanel = null;
            }
        }
    }
}

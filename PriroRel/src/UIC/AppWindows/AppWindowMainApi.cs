using System;
using System.Collections.Generic;
using ChList;
using BaseTypes;
using EPG.Data;

namespace UIC.AppWindows
{
    /// <summary>
    /// The dialog buttons of a menu page.
    /// </summary>
    public enum EMenuPanelDialogButton { None, Ok, Cancel, Back, CustomButton, SecondCustomButton }

    public enum EBackType { ByButton, ByKey }

    /// <summary>
    /// Commands to the page of the menu.
    /// </summary>
    public enum EMenuPanelCommands { MoveUp, MoveDown, CyclicLeft, FocusToMenuOrVideo }

    /// <summary>
    /// Commands to the content panel of the video area.
    /// </summary>
    public enum EVideoPanelsCommands { AfterShowEpgPanel, EnableSearch, RcClose, RequestFocusNow, UpdateLanguageID, UpdateShowDescription }

    /// <summary>
    /// The window's back button, that the keys can reach from the menu's buttons.
    /// </summary>
    public interface IBackButton
    {
        void FocusToBackButton();
    }

    /// <summary>
    /// How taps on the video act.
    /// </summary>
    public class VideoTapMode
    {
        /// <summary>
        /// A first tap shows the OSD and a second opens the channel list, so the OSD toolbar needs
        /// no back button.
        /// </summary>
        public bool bOpenChannelListBySecondTap;
    }

    /// <summary>
    /// The search of the channel list: whether its box is shown.
    /// </summary>
    public class ChannelSearchManager
    {
        bool _bVisible;
        string _Filter = "";
        public event Action<bool> OnSearchModeChanged;

        /// <summary>
        /// The text the channel list is filtered by while search is shown.
        /// </summary>
        public string Filter { get { return _bVisible ? _Filter : ""; } }

        public void SetFilter(string text)
        {
            _Filter = text ?? "";
        }

        /// <summary>
        /// Whether the name passes the filter: it holds the text, case aside.
        /// </summary>
        public bool IsMatch(string name)
        {
            string f = Filter;
            return f.Length == 0 || (name != null && name.IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public bool IsSeachModeVisible()
        {
            return _bVisible;
        }

        public void SetSearchModeVisible(bool v)
        {
            if (v == _bVisible)
                return;
            _bVisible = v;
            OnSearchModeChanged?.Invoke(v);
        }
    }

    /// <summary>
    /// The channel list's state in a window: the folder shown and the node selected. A selection
    /// change is told with whether it stayed in the same folder.
    /// </summary>
    public class UIChListState
    {
        Node _Folder;
        Node _CurrentNode;

        public event Action<bool> SelectedChanged;

        public Node CurrentNode { get { return _CurrentNode; } }

        /// <summary>
        /// The nodes of the folder shown, the root of the channel list at first.
        /// </summary>
        public List<Node> GetCurrentItems(out Node folder)
        {
            if (_Folder == null && ChannelList._m != null)
                _Folder = ChannelList._m.m_Tree.m_Root;
            folder = _Folder;
            return _Folder == null ? new List<Node>() : _Folder.Children;
        }

        /// <summary>
        /// Selects a node; a folder node opens that folder.
        /// </summary>
        public void Set(Node node, bool bFromUser, bool bPlay)
        {
            if (node == null)
                return;
            Node folderBefore = _Folder;
            if (node.Type == Node.EType.Folder)
                _Folder = node;
            _CurrentNode = node;
            SelectedChanged?.Invoke(folderBefore == _Folder);
        }

        /// <summary>
        /// The list serves the guide or the channels; nothing here depends on which.
        /// </summary>
        public void SetEpgMode(bool epg)
        {
        }
    }

    /// <summary>
    /// The panel beside the menu that shows the selected channel's guide events.
    /// </summary>
    public abstract class ChRightDescriptionPanelBase
    {
        public abstract bool IsVisible();
        public abstract void Hide();
        public abstract void Update(Channel ch, EpgChannel epgChannel, Node node);
        public abstract void RequestFocus();
    }

    /// <summary>
    /// Shows and hides a window's right description panel; the window makes the panel.
    /// </summary>
    public class ChRightDescriptionPanelManager
    {
        readonly AppWindow OwnerAppWindow;
        ChRightDescriptionPanelBase _Panel;
        Node _Node;

        /// <summary>
        /// The panel showed or hid; true when Back hid it.
        /// </summary>
        public event Action<bool> OnVisibleChanged;

        public ChRightDescriptionPanelManager(AppWindow w)
        {
            OwnerAppWindow = w;
        }

        public bool IsVisible()
        {
            return _Panel != null && _Panel.IsVisible();
        }

        /// <summary>
        /// Shows the guide of the node's channel.
        /// </summary>
        public void Show(Node node)
        {
            if (node == null || node.Channel == null)
                return;
            bool before = IsVisible();
            if (_Panel == null)
            {
                _Panel = OwnerAppWindow.CreateChRightDescriptionPanel();
                CPC.Scheduler.CPCScheduler._m.Changed += OnSchedulerChanged;
            }
            _Node = node;
            _Panel.Update(node.Channel, EPG.EpgInstance.MainStorage.FindGlobal(node.Channel.m_ID), node);
            if (!before)
                OnVisibleChanged?.Invoke(false);
        }

        public void Hide(bool fromBack)
        {
            if (_Panel == null)
                return;
            CPC.Scheduler.CPCScheduler._m.Changed -= OnSchedulerChanged;
            _Panel.Hide();
            _Panel = null;
            OnVisibleChanged?.Invoke(fromBack);
        }

        /// <summary>
        /// The scheduler's tasks changed: the marks of planned records follow, as in the guide list.
        /// </summary>
        void OnSchedulerChanged(object sender, EventArgs e)
        {
            CPC.PlatformDepended.Sync.UIRunAsync(() =>
            {
                if (_Panel != null)
                    Show(_Node);
            });
        }

        /// <summary>
        /// Shows the current channel's guide, or hides the panel that is shown.
        /// </summary>
        public void Toggle()
        {
            if (IsVisible())
                Hide(false);
            else
                Show(OwnerAppWindow.UIChListState.CurrentNode);
        }
    }

    public abstract partial class AppWindow : Layouts.IMenuCaptionPanelOwner
    {
        public readonly UIChListState UIChListState = new UIChListState();
        public readonly ChannelSearchManager ChannelSearchManager = new ChannelSearchManager();
        public readonly VideoTapMode VideoTapMode = new VideoTapMode();
        public IBackButton BackButton;
        ChRightDescriptionPanelManager _ChRightDescriptionPanelManager;
        /// <summary>
        /// The window's controls are locked against taps until unlocked.
        /// </summary>
        public bool bLocked;

        public ChRightDescriptionPanelManager ChRightDescriptionPanelManager
        {
            get
            {
                if (_ChRightDescriptionPanelManager == null)
                    _ChRightDescriptionPanelManager = new ChRightDescriptionPanelManager(this);
                return _ChRightDescriptionPanelManager;
            }
        }

        public abstract ChRightDescriptionPanelBase CreateChRightDescriptionPanel();

        public ELeftPanelMode IUIMainApi_GetMenuMode()
        {
            return LeftMenuPanelManager == null ? ELeftPanelMode.None : LeftMenuPanelManager.LeftPanelMode;
        }

        public EVideoPanelMode IUIMainApi_VideoPanel_GetMode()
        {
            return VideoPanelManager == null ? EVideoPanelMode.None : VideoPanelManager.VideoPanelMode;
        }

        public void IUIMainApi_SwitchMode(ELeftPanelMode lp, EVideoPanelMode vp, MenuPanelInitParams mp)
        {
            if (VideoPanelManager != null)
                VideoPanelManager.SetMode(vp, mp);
            if (LeftMenuPanelManager != null)
                LeftMenuPanelManager.SetMode(lp, mp);
        }

        /// <summary>
        /// Back from the menu: it returns to the page before, or closes the menu at the top.
        /// </summary>
        public void IUIMainApi_Back(EBackType type, EMenuPanelDialogButton btn)
        {
            if (LeftMenuPanelManager != null)
                LeftMenuPanelManager.GoBack();
        }

        public bool IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands cmd)
        {
            return LeftMenuPanelManager != null && LeftMenuPanelManager.SendMenuPanelCommand(cmd);
        }

        public void IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands cmd)
        {
            if (VideoPanelManager != null)
                VideoPanelManager.SendVideoPanelCommand(cmd);
        }

        /// <summary>
        /// The user acted; this window has no sleep timer to put off.
        /// </summary>
        public void IUIMainApi_AnyEventForNotSleep()
        {
        }
    }
}

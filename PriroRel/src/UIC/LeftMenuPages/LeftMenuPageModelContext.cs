using System;
using System.Collections.Generic;
using BaseEngine;
using ChList;
using UIC.Actions.Items;
using UIC.AppWindows;
using UIC.UIElemetModels;

namespace UIC.LeftMenuPages
{
    /// <summary>
    /// The page's dialog buttons as its owner shows them.
    /// </summary>
    public interface IButtonsControl
    {
        void SetButtonVisible(EMenuPanelDialogButton btn, bool visible);
        void SetButtonText(EMenuPanelDialogButton btn, string text);
    }

    /// <summary>
    /// What a page model asks of the view that holds it.
    /// </summary>
    public interface ILeftMenuPageOwnerApi
    {
        void ILeftMenuPageOwnerApi_SetFocus(int index);
        void ILeftMenuPageOwnerApi_UpdateAfterVisibleChange();
        void ILeftMenuPageOwnerApi_AddButtonsTo(LeftMenuPageModelContext context, IGroup panel);
    }

    /// <summary>
    /// One row of a menu page: a caption, a line under it, and what a click does.
    /// </summary>
    public class LeftMenuItem
    {
        public string Caption;
        public string Description;
        public Node Node;
        public Action OnClick;
        public bool bSelected;
    }

    /// <summary>
    /// The model of a left menu page: its rows, caption and dialog buttons. Create makes the page
    /// of a menu mode: the main menu, the channel list, the channel list of the guide, or the
    /// remote control.
    /// </summary>
    public class LeftMenuPageModelContext
    {
        /// <summary>
        /// The OK caption of a page without an OK button.
        /// </summary>
        public const string NO_OK_BUTTON = "\u0001";

        public enum EResult { Succsess, Error, NotHandled }

        public readonly AppWindow OwnerAppWindow;
        public readonly ELeftPanelMode Mode;
        protected readonly IGroup _Parent;
        protected readonly UIElemetModelsViewCreator _Creator;
        protected MenuPanelInitParams _Params;
        protected readonly List<LeftMenuItem> _Items = new List<LeftMenuItem>();
        public bool bAfterCreateLeftPanelCalled;

        protected LeftMenuPageModelContext(ELeftPanelMode mode, IGroup parent, UIElemetModelsViewCreator creator, MenuPanelInitParams p, AppWindow wnd)
        {
            Mode = mode;
            _Parent = parent;
            _Creator = creator;
            _Params = p;
            OwnerAppWindow = wnd;
        }

        public static LeftMenuPageModelContext Create(ELeftPanelMode mode, IGroup parent, MyBundle state, UIElemetModelsViewCreator creator, MenuPanelInitParams p, ref int initFocusedIndex, AppWindow wnd)
        {
            LeftMenuPageModelContext m;
            switch (mode)
            {
                case ELeftPanelMode.TV:
                case ELeftPanelMode.Guide:
                    m = new ChannelListPageModel(mode, parent, creator, p, wnd);
                    break;
                case ELeftPanelMode.TextAndChannelsRelationsButtons:
                    m = new RemoteControlPageModel(mode, parent, creator, p, wnd);
                    break;
                default:
                    m = new MainMenuPageModel(mode, parent, creator, p, wnd);
                    break;
            }
            m.FillItems();
            initFocusedIndex = -1;
            for (int i = 0; i < m._Items.Count; i++)
            {
                creator.CreateMenuItemView(parent, m._Items[i]);
                if (m._Items[i].bSelected)
                    initFocusedIndex = i;
            }
            return m;
        }

        /// <summary>
        /// A list dialog gives one list view instead of rows; the pages here give rows.
        /// </summary>
        public static bool IsListModeDialog(ELeftPanelMode mode)
        {
            return false;
        }

        /// <summary>
        /// A page opened with the remote control takes the focus.
        /// </summary>
        public static bool IsNeedFocusAfterCreate(AppWindow wnd, ELeftPanelMode mode)
        {
            return !LeftPanelMode.IsNone(mode);
        }

        protected virtual void FillItems()
        {
        }

        public virtual string GetCaption()
        {
            return "";
        }

        public object GetViewObjectForListMode()
        {
            return null;
        }

        public virtual void AfterCreateLeftPanel()
        {
        }

        /// <summary>
        /// Left on the page goes back.
        /// </summary>
        public bool IsLeftButtonToBack()
        {
            return true;
        }

        public string GetCancelCaption()
        {
            return null;
        }

        /// <summary>
        /// The screen stays on while the page is shown.
        /// </summary>
        public bool IsNoSleep()
        {
            return false;
        }

        public virtual bool SendMenuPanelCommand(EMenuPanelCommands cmd)
        {
            return false;
        }

        /// <summary>
        /// A page without changes to undo has nothing to cancel: Back goes on.
        /// </summary>
        public virtual bool OnCancel()
        {
            return false;
        }

        public virtual bool DoCustomButton()
        {
            return false;
        }

        public virtual bool DoSecondCustomButton()
        {
            return false;
        }

        /// <summary>
        /// OK on a page of rows has nothing to save; the menu goes back.
        /// </summary>
        public virtual EResult DoSelfOK(bool isHardwareKey)
        {
            return EResult.NotHandled;
        }

        public void OnUpdateOfParameter(MenuPanelInitParams imps)
        {
            _Params = imps;
        }

        public void BeforeDestroy()
        {
        }

        public virtual bool IsNeedButtons()
        {
            return true;
        }

        public virtual string GetOKButtomCaptionOrNull()
        {
            return NO_OK_BUTTON;
        }

        public virtual string GetCustomButtonCaptionOrNull()
        {
            return null;
        }

        public virtual string GetSecondCustomButtomCaptionOrNull()
        {
            return null;
        }

        public virtual bool IsCancelBackButton()
        {
            return false;
        }

        public virtual Node GetCurrentNodeIfChannelList()
        {
            return null;
        }

        public virtual void UpdateNodeIfChannelList(Node node)
        {
        }

        public void OnSaveInstanceState(MyBundle state)
        {
            if (state != null)
                state.PutString("LeftMenuPage", Mode.ToString());
        }

        /// <summary>
        /// True when the page took the Menu key.
        /// </summary>
        public virtual bool OnMenuButton()
        {
            return false;
        }

        public virtual void OnVideoPanelChanged(EVideoPanelMode mode, Node node)
        {
        }
    }

    /// <summary>
    /// The main menu: the channel list, the guide, the scheduler's tasks and the content panels.
    /// </summary>
    class MainMenuPageModel : LeftMenuPageModelContext
    {
        public MainMenuPageModel(ELeftPanelMode mode, IGroup parent, UIElemetModelsViewCreator creator, MenuPanelInitParams p, AppWindow wnd)
            : base(mode, parent, creator, p, wnd)
        {
        }

        public override string GetCaption()
        {
            return CPC.Loc.g.GetString("Menu");
        }

        protected override void FillItems()
        {
            _Items.Add(new LeftMenuItem() { Caption = CPC.Loc.g.GetString("Channels"), OnClick = () => OwnerAppWindow.LeftMenuPanelManager.SetMode(ELeftPanelMode.TV, new MenuPanelInitParams()) });
            _Items.Add(new LeftMenuItem() { Caption = CPC.Loc.g.GetString("Guide"), OnClick = SwitchToGuide.ShowGuide });
            AddPanel("Scheduler", EVideoPanelMode.SchedulerTasks);
            AddPanel("Channel list", EVideoPanelMode.ChannelList);
            AddPanel("TV", EVideoPanelMode.FullTvList);
            AddPanel("Radio", EVideoPanelMode.RadioList);
            AddPanel("Teletext", EVideoPanelMode.Teletext);
            AddPanel("Channel relations", EVideoPanelMode.ChannelRelList);
            AddPanel("Remote control", EVideoPanelMode.RcContentList);
        }

        /// <summary>
        /// A row that shows the content panel of the mode beside the menu.
        /// </summary>
        void AddPanel(string caption, EVideoPanelMode mode)
        {
            _Items.Add(new LeftMenuItem() { Caption = CPC.Loc.g.GetString(caption), OnClick = () => OwnerAppWindow.VideoPanelManager.SetMode(mode, new MenuPanelInitParams()) });
        }
    }

    /// <summary>
    /// The remote control beside the video: the keys of the remote the screens answer as text
    /// lines; its buttons open the channel list or the channel relations. OK and Cancel close it.
    /// </summary>
    class RemoteControlPageModel : LeftMenuPageModelContext
    {
        public RemoteControlPageModel(ELeftPanelMode mode, IGroup parent, UIElemetModelsViewCreator creator, MenuPanelInitParams p, AppWindow wnd)
            : base(mode, parent, creator, p, wnd)
        {
        }

        public override string GetCaption()
        {
            return CPC.Loc.g.GetString("Remote control");
        }

        protected override void FillItems()
        {
            var seen = new HashSet<UIC.Actions.MyKeycode>();
            foreach (UIC.Actions.MyKeycode k in Enum.GetValues(typeof(UIC.Actions.MyKeycode)))
                if (k != UIC.Actions.MyKeycode.None && seen.Add(k))
                    _Items.Add(new LeftMenuItem() { Caption = k.ToString() });
        }

        /// <summary>
        /// Null: the default OK caption.
        /// </summary>
        public override string GetOKButtomCaptionOrNull()
        {
            return null;
        }

        public override string GetCustomButtonCaptionOrNull()
        {
            return CPC.Loc.g.GetString("Channels");
        }

        public override string GetSecondCustomButtomCaptionOrNull()
        {
            return CPC.Loc.g.GetString("Channel relations");
        }

        /// <summary>
        /// Cancel has nothing to undo (OnCancel gives false), so the back button closes the panel.
        /// </summary>
        public override bool IsCancelBackButton()
        {
            return true;
        }

        public override bool DoCustomButton()
        {
            OwnerAppWindow.LeftMenuPanelManager.SetMode(ELeftPanelMode.TV, new MenuPanelInitParams());
            return true;
        }

        public override bool DoSecondCustomButton()
        {
            OwnerAppWindow.VideoPanelManager.SetMode(EVideoPanelMode.ChannelRelList, new MenuPanelInitParams());
            return true;
        }

        public override EResult DoSelfOK(bool isHardwareKey)
        {
            OwnerAppWindow.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.RcClose);
            return EResult.Succsess;
        }
    }

    /// <summary>
    /// The channel list of the window's channel-list state: a folder opens, a channel plays. In
    /// the guide a channel shows its events instead.
    /// </summary>
    class ChannelListPageModel : LeftMenuPageModelContext
    {
        public ChannelListPageModel(ELeftPanelMode mode, IGroup parent, UIElemetModelsViewCreator creator, MenuPanelInitParams p, AppWindow wnd)
            : base(mode, parent, creator, p, wnd)
        {
            wnd.UIChListState.SetEpgMode(mode == ELeftPanelMode.Guide);
        }

        public override string GetCaption()
        {
            return CPC.Loc.g.GetString(Mode == ELeftPanelMode.Guide ? "Guide" : "Channels");
        }

        protected override void FillItems()
        {
            Node folder;
            var current = CPC.Engines.CurrentChannelStore.UI_GetCurrent_ChannelID(GraphID.Current());
            foreach (Node n in OwnerAppWindow.UIChListState.GetCurrentItems(out folder))
            {
                if (!OwnerAppWindow.ChannelSearchManager.IsMatch(n.Name))
                    continue;
                Node node = n;
                var item = new LeftMenuItem() { Caption = n.Name, Node = n, OnClick = () => OnNodeClick(node) };
                item.bSelected = n.Channel != null && n.Channel.m_ID.Equals(current);
                _Items.Add(item);
            }
        }

        void OnNodeClick(Node n)
        {
            OwnerAppWindow.UIChListState.Set(n, true, Mode != ELeftPanelMode.Guide);
            if (n.Type == Node.EType.Channel && Mode != ELeftPanelMode.Guide)
                UicCPCMainManager.PlayChannel(GraphID.Current(), n.Channel);
            if (n.Type == Node.EType.Vod)
                OwnerAppWindow.VideoPanelManager.SetMode(EVideoPanelMode.Vod, new MenuPanelInitParams() { Url = n.Url });
        }

        public override Node GetCurrentNodeIfChannelList()
        {
            return OwnerAppWindow.UIChListState.CurrentNode;
        }

        public override void UpdateNodeIfChannelList(Node node)
        {
            OwnerAppWindow.UIChListState.Set(node, false, false);
        }
    }
}

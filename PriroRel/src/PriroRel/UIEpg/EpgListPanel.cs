/*
 * Shows the EPG event list for the channel selected in the channel list, under a toolbar that
 * holds a search field, buttons and a clock. The panel follows SelectedChanged, looks up that
 * channel's EPG data and hands it to the list view. Search text from the toolbar is looked up in
 * the EPG of the channels in the current folder. A match on another channel selects that channel
 * first, then the list moves to the matching time. A click on a future event opens a menu for
 * recording, a reminder or the description. A click on a past event shows its description and then
 * tunes live TV to that channel, at the event's start time when the event is in the archive.
 * EpgPanelToolbarBase builds the grid with the clock; EpgPanelToolbar adds the search helper and
 * buttons, and re-divides the width when the size or search mode changes. CreateView must run
 * before anything that uses _Toolbar.
 */
using System;
using PriroRel.MainForm.LeftCaption;
using UIC;
using UIC.Actions.Items;
using UIC.AppWindows;
using UIC.Helpers;
using UIC.Layouts;
using UIC.LeftMenuPages;
using UIC.OptionsElements;
using UIC.PlatformDepended;
using UIC.UIElemetModels;
using UIC.UIElemetModels.TopButtons;
using PriroRel.UIElements;
using CPC;
using CPC.PlatformDepended;
using CPC.Customization;
using CPC.Engines;
using PriroRel.UIElements.TopPanel;
using ChList;
using PriroRel.PopupDialogs;
using NoPCL;
using PriroRel.FtvAppWindows;
using PriroRel.UIElements.TopPanel.Buttons;
using PriroRel.MyViews;
using PriroRel.Code;
using BaseTypes;
using EPG.Data;
using ProgSharedRes;
using ProgSharedRes.Customization;
using System.Collections.Generic;
using PriroRel.MyViews.UIEPG;
using static CPC.Customization.BaseCustom;

namespace PriroRel.UIEpg {
    /// <summary>
    /// _Toolbar is null until CreateView runs. Members that dereference it without a check assume
    /// the view already exists.
    /// </summary>
    class EpgListPanel : BaseEpgVideoPanel, IUIKeyEvent, ISearchTextPanelOwner, IEpgPanelCommands {

        BaseEpgEventsListView _EpgEventsListView;
        EpgPanelToolbar _Toolbar;
        readonly Xamarin.Forms.StackLayout _MainLayout = new Xamarin.Forms.StackLayout();
        Node _ChannelNode;
        /// <summary>
        /// Set when the panel is destroyed; the queued first load in AfterCreatePanel checks it so
        /// it does nothing if the panel has gone away before the UI thread runs it.
        /// </summary>
        bool _bDestroed = false;
        Xamarin.Forms.View _EpgItemsView;
        /// <summary>
        /// Set together with _MenuChannel in OnEpgEventClick2, just before the click is handled,
        /// and only when both a channel and an EPG channel were found.
        /// </summary>
        EpgEvent _MenuEvent;
        BaseTypes.Channel _MenuChannel;
        public EpgChannel CurrentEpgChannel {
            get {
                return _EpgEventsListView.CurrentEpgChannel;
            }
        }
        public Node CurrentChannelNode {
            get {
                return _ChannelNode;
            }
        }

        public EpgListPanel(AppWindow wnd) : base(wnd) {
            _EpgEventsListView = new PriroRel.MyViews.UIEPG.NativeEpgEventsListView2();
        }

        /// <summary>
        /// The context menu is bound to the node selected at creation time. The first channel load
        /// is queued to the UI thread rather than run here. If the list view's DoNow returns false
        /// after that load, focus is handed back to the channel list side.
        /// </summary>
        public override void AfterCreatePanel() {
            FtvPopupMenus.SetGuideContextMenu(_MainLayout, false, OwnerAppWindow.UIChListState.CurrentNode, OwnerAppWindow);
            OwnerAppWindow.UIChListState.SelectedChanged += OnSelectedChannelChanged;

            Sync.UIRunAsync(delegate () {
                if (!_bDestroed) {
                    OnSelectedChannelChanged(false);
                    if (!_EpgEventsListView.DoNow()) {
                        IEpgListAdapterOwner_ReturnForcusToChannelList();
                    }
                }
            });			
        }

        /// <summary>
        /// Back is consumed only when the toolbar exists and is in search mode. In that case it
        /// leaves search mode.
        /// </summary>
        public override bool OnBackPressed(EBackType bt, bool isHardwareKey) {
            return _Toolbar != null && _Toolbar.OnBackPressed();
        }

        /// <summary>
        /// In Guide mode this only shows the guide. Otherwise it opens the full menu in Guide mode,
        /// unless the menu panel is hidden by customization. The channel parameters default to
        /// current playback and are replaced by the selected node when that node is a channel. It
        /// always reports the key as handled.
        /// </summary>
        public override bool OnMenuButton() {
            if (OwnerAppWindow.IUIMainApi_GetMenuMode() == ELeftPanelMode.Guide) {
                SwitchToGuide.ShowGuide();
            } else {
                if (Manager.Current.IsHide(EHideFlags.MenuPanel)) {
                    return true;
                }
                MenuPanelInitParams mp = new MenuPanelInitParams(EMenuMode.FullMenu);
                mp._SetChannelParams = CurrentChannelStore.GetCurrentPlaybackParams();
                if (OwnerAppWindow.UIChListState.CurrentNode != null && OwnerAppWindow.UIChListState.CurrentNode.Type == Node.EType.Channel) {
                    mp._SetChannelParams = new SetChannelParams(OwnerAppWindow.UIChListState.CurrentNode);
                }
                OwnerAppWindow.IUIMainApi_SwitchMode(ELeftPanelMode.Guide, EpgGridSettings.EpgMode, mp);
            }

            return true;
        }

        public override Xamarin.Forms.View CreateView(MyBundle state) {

            _MainLayout.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            _MainLayout.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;

            // The toolbar constructor adds its grid to _MainLayout before the list view is added.
            // The toolbar is therefore Children[0], which _MainLayout_SizeChanged relies on.
            _Toolbar = new EpgPanelToolbar(_MainLayout, this);
            _EpgItemsView = _EpgEventsListView.OnCreate(true, EpgGridSettings.ShowDescription);
            _EpgItemsView.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            _MainLayout.Children.Add(_EpgItemsView);
            // Initial guess of a full screen height; _MainLayout_SizeChanged replaces it once real
            // sizes are known.
            _EpgItemsView.HeightRequest = OwnerAppWindow.DisplayState.ScreenHeightDip;

            _MainLayout.SizeChanged += _MainLayout_SizeChanged;
            _EpgEventsListView.SetUIKeyEvent(this);
            _EpgEventsListView.OnEventClick += OnEpgEventClick;
            _EpgEventsListView.OnRightMouseOrLongClick += OnEpgEventRightOrLongClick;
            _EpgEventsListView.SetRequestFocusOnToolBar(_Toolbar.RequestFocus);
            BaseEpgOnCreate(true);
            return _MainLayout;
        }

        private void _MainLayout_SizeChanged(object sender, EventArgs e) {
            // The list gets the parent's height minus the toolbar row. For example, a 700 high
            // parent with a 60 high toolbar gives the list 640.
            double hsize = ((Xamarin.Forms.View)_MainLayout.Parent).Height;
            _MainLayout.HeightRequest = hsize;
            _EpgItemsView.HeightRequest = hsize - _MainLayout.Children[0].Height;
        }

        protected override void UpdateSchedulerList(object sender, EventArgs ar) {
            _EpgEventsListView.UpdateSchedulerList();
        }

        /// <summary>
        /// Only a channel node yields an EPG channel. For any other node, ch stays null and the
        /// list is given null. Exceptions are logged and swallowed, so a failed lookup leaves the
        /// previous list in place.
        /// </summary>
        void OnSelectedChannelChanged(bool sameFolder) {
            try {
                Node n = OwnerAppWindow.UIChListState.CurrentNode;
                EpgChannel ch = null;
                bool bHaveParent = false;
                if (n != null && n.Type == Node.EType.Channel) {
                    if (GlobalCPC.bScreenShortModeHideCaptions) {
                        ch = ScreenShotSamples.MyEpgChannel;
                    } else {
                        // If the global storage has no entry, a new EpgChannel wraps the plain
                        // channel, so ch is never null for a channel node.
                        ch = EPG.EpgInstance.MainStorage.FindGlobal(n.Channel.m_ID);
                        if (ch == null) {
                            ch = new EpgChannel(n.Channel, null);
                        }
                    }

                    // True only when the channel has at least one event or archive timeline entry.
                    bHaveParent = ch != null && ch.GetEventsOrArchiveTimeline().Count > 0;
                }

                // With no EPG data the guide is shown, except when sameFolder is true. The first
                // load in AfterCreatePanel passes false.
                if (!bHaveParent) {
                    if (!sameFolder) {
                        SwitchToGuide.ShowGuide();
                    }
                }

                _ChannelNode = n;
                _EpgEventsListView.SetEventsList(ch, _Toolbar.bIsSearchMode);
            } catch (Exception ee) {
                UILog.Log("EpgList on select Error! " + ee.ToString());
            }
        }

        public override void OnBeforeDestroyView() {
            // The flag and the unsubscribe come first, so neither the queued first load nor a
            // later selection change reaches a list view that is being torn down.
            _bDestroed = true;
            OwnerAppWindow.UIChListState.SelectedChanged -= OnSelectedChannelChanged;
            BaseEpgOnDestroy();
            if (_Toolbar != null) {
                _Toolbar.OnDestroy();
            }
            _EpgEventsListView.OnBeforeDestroyView();
        }

        public override void OnAfterDestoryView() {
            _EpgEventsListView.OnAfterDestroyView();
        }


        public override void SendVideoPanelCommand(EVideoPanelsCommands cmd) {
            switch (cmd) {
                case EVideoPanelsCommands.RequestFocusNow:
                    DoNow();
                    break;
                case EVideoPanelsCommands.AfterShowEpgPanel:
                    _EpgEventsListView.DoRequestFocus();
                    break;
                case EVideoPanelsCommands.UpdateLanguageID:
                    _EpgEventsListView.UpdateLanguageID();
                    break;
                case EVideoPanelsCommands.EnableSearch:
                    _Toolbar.EnableSearchMode();
                    break;
                case EVideoPanelsCommands.UpdateShowDescription:
                    // Queued to the UI thread and run under the same lock(this) that OnTimer
                    // takes.
                    Sync.UIRunAsync(delegate () {
                        lock (this) {
                            _EpgEventsListView.UpdateShowDescription(EpgGridSettings.ShowDescription);
                        }
                    });
                    break;
                default:
                    break;
            }
        }

        public void DoNow() {
            // DoNow's false result is turned into an error sound here. AfterCreatePanel instead
            // returns focus to the channel list.
            if (!_EpgEventsListView.DoNow()) {
                UiSounds.PlayError();
            }
        }

        /// <summary>
        /// Empty text only plays the error sound. With fromBegin the search starts with no channel
        /// and DateTime.MinValue; otherwise it starts from the current channel at the list marker's
        /// UTC time. Both toolbar callbacks pass false.
        /// </summary>
        public void DoSearch(string text, bool fromBegin) {
            if (String.IsNullOrEmpty(text)) {
                UiSounds.PlayError();
                return;
            }

            DateTime dt = DateTime.MinValue;
            EpgChannel ch = fromBegin ? null : CurrentEpgChannel;
            if (!fromBegin) {
                dt = _EpgEventsListView.GetMarkerUtcTimeOrMin();
            }

            Node curChannelFolder;
            // Only channel nodes of the current folder that have data in the global EPG storage
            // become search candidates. Channels without EPG data are never searched.
            List<Node> list = OwnerAppWindow.UIChListState.GetCurrentItems(out curChannelFolder);
            List<EpgChannel> chList = new List<EpgChannel>();
            foreach (Node node in list) {
                if (node.Type == Node.EType.Channel) {
                    EpgChannel c = EPG.EpgInstance.MainStorage.FindGlobal(node.Channel.m_ID);
                    if (c != null) {
                        chList.Add(c);
                    }
                }
            }

            if (EpgFunctions.EpgFindText(text,
                true, true, ch, dt, out ChannelID outChannelId, out DateTime dtOut,
                EPG.EpgInstance.MainStorage.MainBaseDefaultLanguage, chList, EPG.EpgInstance.MainStorage)) {

                // CompareIDstrict returns 0 for equal IDs. The channel selection changes only when
                // there is no current EPG channel or the match lies on another channel.
                if (CurrentEpgChannel == null || outChannelId.CompareIDstrict(CurrentEpgChannel.OrigenalChannel.m_ID) != 0) {

                    foreach (Node node in list) {
                        if (node.Type == Node.EType.Channel && node.Channel.m_ID.CompareIDstrict(outChannelId) == 0) {
                            curChannelFolder = node;
                            break;
                        }
                    }
                    // If no node in the folder has the matched ID, curChannelFolder still holds
                    // the folder from GetCurrentItems, and that folder is set instead.
                    OwnerAppWindow.UIChListState.Set(curChannelFolder, false, false);
                }

                // The second argument is true only outside search mode. A failed jump to the
                // matched time plays the error sound even though the search succeeded.
                if (!_EpgEventsListView.GotoUtcTime(dtOut,!_Toolbar.bIsSearchMode, false)) {
                    UiSounds.PlayError();
                }
            } else {
                UiSounds.PlayError();
            }
        }

        public void AfterSearch() {
            _EpgEventsListView.DoRequestFocus();
        }

        protected override void OnTimer(object source, EventArgs e) {
            // The lock is shared with the UpdateShowDescription command. The toolbar itself moves
            // the clock update onto the UI thread.
            lock (this) {
                _Toolbar.OnTimer();
            }
        }

        public void IUIKeyEvent_OnRight() {
            // RightMenuMode chooses which side the menu is on. The arrow pointing toward the menu
            // sends focus there, and the other arrow, in IUIKeyEvent_OnLeft too, goes to the
            // toolbar.
            if (Options.RightMenuMode) {
                OwnerAppWindow.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.FocusToMenuOrVideo);
            } else {
                _Toolbar.RequestFocus();
            }

        }

        public void IUIKeyEvent_OnLeft() {
            if (!Options.RightMenuMode) {
                OwnerAppWindow.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.FocusToMenuOrVideo);
            } else {
                _Toolbar.RequestFocus();
            }
        }

        public void IUIKeyEvent_OnFocus() {
            _Toolbar.RequestFocus();
        }

        public void OnEpgEventClick(EpgEvent item) {
            // Both click kinds are queued to the UI thread and differ only in the rightClick flag.
            Sync.UIRunAsync(delegate () {
                OnEpgEventClick2(item, false, OwnerAppWindow);
            });
        }

        public void OnEpgEventRightOrLongClick(EpgEvent item) {
            Sync.UIRunAsync(delegate () {
                OnEpgEventClick2(item, true, OwnerAppWindow);
            });
        }
        void OnEpgEventClick2(EpgEvent ev, bool rightClick, AppWindow w) {
            EpgChannel ch = CurrentEpgChannel;
            if (ch == null) {
                return;
            }

            // The menu channel is the selected node's channel when that node is a channel, and
            // otherwise the EPG channel's original channel. The click is dropped when there is no
            // EPG channel or the resolved channel is null.
            if (CurrentChannelNode != null && CurrentChannelNode.Type == Node.EType.Channel) {
                _MenuChannel = CurrentChannelNode.Channel;
            } else {
                _MenuChannel = ch.OrigenalChannel;
            }

            if (_MenuChannel == null) {
                return;
            }

            _MenuEvent = ev;
            OnEpgEventClick(ev, rightClick, _EpgEventsListView, ch, CurrentChannelNode, w);
        }

        /// <summary>
        /// Future events compare UtcTime with DateTime.UtcNow. Their menu lists "Planned record"
        /// only when GlobalCPC.IsProgDVBEnginePossible is true, always lists "Set a reminder", and
        /// lists "Full description" only when the trimmed description is not empty. Events that are
        /// not in the future open no menu.
        /// </summary>
        public static void OnEpgEventClick(EpgEvent ev, bool rightClick,
            BaseEpgEventsListView evList, EpgChannel ch, Node CurrentChannelNode, AppWindow w) {
            EpgEventText text = ev.GetDefaultEpgText(EPG.EpgInstance.MainStorage.MainBaseDefaultLanguage);
            string descr = EpgFunctions.GetEventFullDesriptionForList(ev, text).Trim();
            if (ev.UtcTime > DateTime.UtcNow) {
                List<string> lst = new List<string>();
                if (GlobalCPC.IsProgDVBEnginePossible) {
                    lst.Add(Loc.g.GetString("Planned record"));
                }
                lst.Add(Loc.g.GetString("Set a reminder"));
                if (!String.IsNullOrEmpty(descr)) {
                    lst.Add(Loc.g.GetString("Full description"));
                }

                new PopupCustomListMenu(w, lst, -1, "", "EpgGridMenu", delegate (int index) {
                    // Without the record entry every menu index sits one lower, so it is shifted
                    // up to keep the case numbers fixed. For example, "Full description" at index
                    // 1 becomes 2 and opens the message box.
                    if (!GlobalCPC.IsProgDVBEnginePossible) {
                        index++;
                    }
                    switch (index) {
                        case 0:
                            EpgFunctions.AddRecordTask(evList._RecordInterval, ch, ev, w);
                            break;
                        case 1:
                            EpgFunctions.AddReminder(evList._RecordInterval, ch, ev, EPG.EpgInstance.MainStorage.MainBaseDefaultLanguage, w);
                            break;
                        case 2:
                            MessageBox.ShowMessageBox(text.Caption, descr, null, w);
                            break;
                    }
                }, true);
            } else {
                // A right or long click on an event that has started does nothing. A plain click
                // shows the description and passes a callback that leaves EPG mode and switches to
                // live TV.
                if (!rightClick) {
                    MessageBox.ShowMessageBox(text.Caption, descr, delegate () {
                        w.UIChListState.SetEpgMode(false);
                        w.IUIMainApi_SwitchMode(ELeftPanelMode.TV, EVideoPanelMode.Live, new MenuPanelInitParams());
                        // An archived event passes its start time, so playback starts at that
                        // point. Any other event just tunes the channel.
                        if (evList.IsArchive(ev)) {
                            // Uses the node passed in, even when the menu channel was resolved
                            // from the EPG channel because that node was not a channel.
                            CPC.Engines.Main.SetCurrentChannel(new SetChannelParams(CurrentChannelNode) { utcTime = ev.UtcTime });
                        } else {
                            CPC.Engines.Main.SetCurrentChannel(new SetChannelParams(CurrentChannelNode));
                        }

                    }, w);
                }
            }
        }

        public void IEpgListAdapterOwner_ReturnForcusToChannelList() {
            OwnerAppWindow.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.FocusToMenuOrVideo);
        }

        public void IEpgListAdapterOwner_ToSearchPanel() {
            _Toolbar.RequestFocus();
        }

        public bool IEpgListAdapterOwner_IsSearchPanelVisible() {
            return _Toolbar.bIsSearchMode;
        }

        /// <summary>
        /// Enter and every text change both search onward from the current channel and marker, not
        /// from the start.
        /// </summary>
        public void ISearchTextPanelOwner_OnEnterKey(string txt) {
            DoSearch(txt, false);
        }

        public void ISearchTextPanelOwner_OnMenu() {
            OnMenuButton();
        }

        public void ISearchTextPanelOwner_OnTextChanged(string txt) {
            DoSearch(txt, false);
        }

        /// <summary>
        /// Key presses are left unhandled and panel focus needs no action here.
        /// </summary>
        public void ISearchTextPanelOwner_OnKeyPress(UICKeyEventArgs UicArgs, ref bool handled) {
        }

        public void ISearchTextPanelOwner_OnTextBoxPanelFocus() {
        }

        public bool ISearchTextPanelOwner_IsNeedSearchButton() {
            return true;
        }

        public void IEpgPanelCommands_Menu() {
            OnMenuButton();
        }

        public bool IsNeedLeftPanelCaption() {
            return true;
        }
    }

    /// <summary>
    /// Builds a one-row grid holding the clock, a zero-width entry, a fixed-height placeholder
    /// button and a star-sized filler. The entry is not focusable, and its negative left margin
    /// equal to ColumnSpacing cancels the column gap it would otherwise add.
    /// </summary>
    class EpgPanelToolbarBase {
        protected Xamarin.Forms.Grid _MainLayout = new DefaultFrameworkGrid("EpgPanelToolbarBase");
        protected MyGridGroupHor _MyMainLayoutGroup;
        protected PriroRel.UIElements.TopPanel.TopPanelClockView _TopPanelClockView;

        protected UIC.Layouts.WindowButtonsHelper _WindowButtonsHelper;
        protected TopButtonsParams _ButtonBaseParams;
        protected AppWindow OwnerAppWindow;

        public EpgPanelToolbarBase(AppWindow o) {
            OwnerAppWindow = o;
            _ButtonBaseParams = new TopButtonsParams(null, false, o);
            _MainLayout.BackgroundColor = MyColors.EpgPanelBackground;
            _MainLayout.RowDefinitions.Add(new Xamarin.Forms.RowDefinition() { Height = Xamarin.Forms.GridLength.Auto });
            _MainLayout.ColumnSpacing = Dimentions.ToolBarButtonDiv;
            _MainLayout.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            _MainLayout.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
            _MyMainLayoutGroup = new MyGridGroupHor(_MainLayout);
            _TopPanelClockView = new TopPanelClockView(_MyMainLayoutGroup, OwnerAppWindow);
            MyViews.NativeEntry _FakeEntry = new MyViews.NativeEntry(OwnerAppWindow);
            _FakeEntry.WidthRequest = 0;
            _FakeEntry.Focusable = false;
            _FakeEntry.Margin = new Xamarin.Forms.Thickness(-_MainLayout.ColumnSpacing, _FakeEntry.Margin.Top, 0, _FakeEntry.Margin.Bottom);
            _MyMainLayoutGroup.AddChild(_FakeEntry);
            _MyMainLayoutGroup.AddChild(new PriroRel.MainForm.LeftCaption.Elements.FakeTopButtonForFixHeight(_ButtonBaseParams));
            _MyMainLayoutGroup.AddStarChild(new Xamarin.Forms.Grid() {HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand },false);
        }

        /// <summary>
        /// The lock pairs with the one in the queued OnTimer body, so a clock tick and its
        /// destruction do not run at the same time.
        /// </summary>
        public void OnDestroy() {
            lock (this) {
                if (_TopPanelClockView != null) {
                    _TopPanelClockView.OnDestroy();
                }
            }
        }
        public void OnTimer() {
            // Called from the panel's timer under the panel's lock. The clock update itself is
            // queued to the UI thread and locks the toolbar.
            Sync.UIRunAsync(delegate () {
                lock (this) {
                    if (_TopPanelClockView != null) {
                        _TopPanelClockView.OnTimer();
                    }
                }
            });
        }

    }

    class EpgPanelToolbar : EpgPanelToolbarBase {
        EpgListPanel _EpgListPanel;
        UIC.Layouts.SearchEpgPanelHelper _SearchEpgPanelHelper;
        List<TopButtonBase> _TopButtons = new List<TopButtonBase>();

        public bool bIsSearchMode {
            get {
                return _SearchEpgPanelHelper.SearchTextPanelModel.bSearchMode;
            }
        }

        /// <summary>
        /// The search helper is created first, then the To-TV and Menu buttons are appended to
        /// _TopButtons. Window buttons are created with an empty list of their own. If ToolBarGuide
        /// is hidden by customization, the whole grid is invisible. The grid is then appended to
        /// place, which the panel's SizeChanged handler reads as Children[0].
        /// </summary>
        public EpgPanelToolbar(Xamarin.Forms.StackLayout place, EpgListPanel p) : base(p.OwnerAppWindow) {
            _EpgListPanel = p;
            UIElemetModelsViewCreator creator = new UIElementCreatorForms(_MyMainLayoutGroup, null, null);
            IGroup igr = creator.RootGroup;
            _SearchEpgPanelHelper = new UIC.Layouts.SearchEpgPanelHelper();
            _SearchEpgPanelHelper.Create(_TopButtons, creator, igr, _ButtonBaseParams, _EpgListPanel);
            _SearchEpgPanelHelper.SearchTextPanelModel.OnSeachModeChange += _SearchTextPanelModel_OnSeachModeChange;

            _TopButtons.Add(new TopButtonEpgPanelToTV(creator, igr, _ButtonBaseParams, _EpgListPanel));
            _TopButtons.Add(new TopButtonEpgPanelMenu(creator, igr, _ButtonBaseParams, _EpgListPanel, _SearchEpgPanelHelper.SearchTextPanelModel));

            _WindowButtonsHelper = new UIC.Layouts.WindowButtonsHelper();
            _WindowButtonsHelper.Create(new List<TopButtonBase>(), creator, igr, _ButtonBaseParams, true);
            if (Manager.Current.IsHide(EHideFlags.ToolBarGuide)) {
                _MainLayout.IsVisible = false;
            }
            FrameworkConverter.SetDelayedSizeChangedIfNeed(_MainLayout, UpdateVisibleOfButtons);
            place.Children.Add(_MainLayout);
        }


        void UpdateVisibleOfButtons() {
            double ColumnSpacing = _MainLayout.ColumnSpacing;
            // Starting width is the grid width less padding, the window buttons' divider width and
            // one spacing. For example, 800 - 0 - 100 - 8 gives 692.
            double maxWidth = _MainLayout.Width - _MainLayout.Padding.HorizontalThickness - _WindowButtonsHelper.CurrentHorizontalDivModelWidth - ColumnSpacing;
            List<ITopPanelItem> l = new List<ITopPanelItem>();
            if (_SearchEpgPanelHelper.SearchTextPanelModel.bSearchMode) {
                l.Add(_SearchEpgPanelHelper);
            }
            l.AddRange(_TopButtons);
            _WindowButtonsHelper.AddTopPanelItems(l);
            l.Add(_TopPanelClockView);

            // Items take width in order: the search helper only in search mode, the top buttons,
            // the window-button items and the clock. One spacing more is subtracted for each item
            // whose pull returns true. Whatever is left goes to the search field.
            foreach (ITopPanelItem model in l) {
                if (model.ITopPanelItem_UpdateWidthPull(ref maxWidth)) {
                    maxWidth -= ColumnSpacing;
                }
            }
            _SearchEpgPanelHelper.ApplyWidth(maxWidth);
        }

        /// <summary>
        /// Focuses the first top button that is visible. Nothing is focused when none is visible.
        /// </summary>
        public void RequestFocus() {
            foreach (TopButtonBase b in _TopButtons) {
                if (b.RequestFocusIfVisible()) {
                    return;
                }
            }
        }

        public void EnableSearchMode() {
            _SearchEpgPanelHelper.SearchTextPanelModel.EnableSearchMode(true);
        }

        public bool OnBackPressed() {
            if (bIsSearchMode) {
                _SearchEpgPanelHelper.SearchTextPanelModel.EnableSearchMode(false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// On each search mode change every top button re-evaluates its visibility for the current
        /// menu and video modes. The widths are then divided again.
        /// </summary>
        private void _SearchTextPanelModel_OnSeachModeChange(object sender, EventArgs e) {
            bool b = bIsSearchMode;
            ELeftPanelMode lp = _EpgListPanel.OwnerAppWindow.IUIMainApi_GetMenuMode();
            EVideoPanelMode vp = _EpgListPanel.OwnerAppWindow.IUIMainApi_VideoPanel_GetMode();
            foreach (TopButtonBase button in _TopButtons) {
                button.OnUpdateVisible(lp, vp);
            }
            UpdateVisibleOfButtons();
        }
    }

}

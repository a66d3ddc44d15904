using System;
using CPC.PlatformDepended;
using PriroRel.FtvAppWindows;
using PriroRel.MainForm;
using PriroRel.VideoPanels.SwipeActions;
using UIC.Actions;
using UIC.AppWindows;
using UIC.Helpers;
using Xamarin.Forms;

namespace PriroRel.OSD
{
    /// <summary>
    /// The OSD of the main window: a layer over the video, beside the menu, that holds the OSD
    /// panels.
    /// </summary>
    class OSDManagerForms : UIC.OSD.OSDManager
    {
        readonly Grid _OsdLayer = new DefaultFrameworkGrid("OSD");

        public OSDManagerForms(AppWindowForms w)
            : base(w)
        {
            _OsdLayer.InputTransparent = true;
            _OsdLayer.CascadeInputTransparent = false;
            Action showChannelInfo = () => Sync.UIRunAsync(() => { if (IsWorking) ShowPanel(new ChannelInfo.OSDChannelInfo(OwnerAppWindow), true); });
            CPC.Engines.Main.OnPlayback += (ch, f) => showChannelInfo();
            CPC.Engines.Main.OnSelectGraph += id => showChannelInfo();
            ActionsManager._m.Executed += OnAction;
            TimeShiftTimeWindow.OnSeek += offset => CPC.Engines.HybridTimeShift._m.Seek(CPC.Engines.HybridTimeShift._m.UtcPosition + offset);
            OnAfterSwipe += () => { if (_Swipe is ZoomSwipe) ShowPanel(new OSDZoom(OwnerAppWindow), false); else if (_Swipe is VolumeSwipe) ShowPanel(new OSDVolume(OwnerAppWindow), false); };
            Device.StartTimer(TimeSpan.FromSeconds(1), OnTimer);
        }

        /// <summary>
        /// The window is still the main one: it has not closed.
        /// </summary>
        bool IsWorking { get { return AppWindowsManager.MainWindow == OwnerAppWindow; } }

        OSDToolbar _Toolbar;
        View _ToolbarView;
        BaseUIPanel _Panel;
        DateTime _HideTime = DateTime.MaxValue;

        /// <summary>
        /// The OSD hides this long after the last thing it showed.
        /// </summary>
        public static TimeSpan g_ShowTime = TimeSpan.FromSeconds(5);

        public BaseUIPanel Panel { get { return _Panel; } }
        public OSDToolbar Toolbar { get { return _Toolbar; } }

        /// <summary>
        /// Opens the OSD panel at the bottom of the video, with the toolbar above the video when
        /// withToolbar.
        /// </summary>
        public void ShowPanel(BaseUIPanel panel, bool withToolbar)
        {
            View v = panel.CreateView();
            v.VerticalOptions = LayoutOptions.End;
            ShowPanel(v);
            _Panel = panel;
            panel.AfterCreate();
            if (withToolbar)
                ShowToolbar(true);
        }

        public void ShowToolbar(bool show)
        {
            _HideTime = DateTime.Now + g_ShowTime;
            if (show == (_Toolbar != null))
                return;
            if (show)
            {
                _Toolbar = new OSDToolbar(OwnerAppWindow);
                _ToolbarView = _Toolbar.CreateView();
                _ToolbarView.VerticalOptions = LayoutOptions.Start;
                OsdLayer.Children.Add(_ToolbarView);
                _Toolbar.AfterCreate();
                return;
            }
            _Toolbar.OnDestroy();
            _OsdLayer.Children.Remove(_ToolbarView);
            _Toolbar = null;
        }

        /// <summary>
        /// The actions of the keys and buttons show the panel of their value.
        /// </summary>
        void OnAction(EAction a)
        {
            if (!IsWorking)
                return;
            bool zoom = a == EAction.ZoomIn || a == EAction.ZoomOut;
            if (zoom && !(_Panel is OSDZoom))
                ShowPanel(new OSDZoom(OwnerAppWindow), false);
            else if (!zoom && !(_Panel is OSDVolume))
                ShowPanel(new OSDVolume(OwnerAppWindow), false);
            else
                _Panel.UpdateInformation();
            _HideTime = DateTime.Now + g_ShowTime;
        }

        /// <summary>
        /// The open panel takes the key first; the volume keys change the volume, the channel keys
        /// switch the current graph's channel, digits show the remote's keypad, the context menu key
        /// opens the menu of the picture last touched, Escape and Back close the OSD.
        /// </summary>
        public override bool OnKey(UICKeyEventArgs args)
        {
            bool gui = false;
            if (_Panel != null && _Panel.OsdOnKeypress(args, ref gui))
                return true;
            MyKeycode k = args.UpdatedKey;
            bool taken = true;
            if (k == MyKeycode.VolumeUp || k == MyKeycode.VolumeDown)
            {
                if (args.bIsDown)
                    ActionsManager._m.Execute(k == MyKeycode.VolumeUp ? EAction.VolumeUp : EAction.VolumeDown);
            }
            else if (k == MyKeycode.ChUp || k == MyKeycode.ChDown)
            {
                if (args.bIsDown)
                    SwitchChannel(k == MyKeycode.ChUp ? 1 : -1);
            }
            else if (k >= MyKeycode.D0 && k <= MyKeycode.D9)
            {
                if (args.bIsDown && !(_OpenPanel is FrameworkConverter.FrameBorder && _Panel == null))
                {
                    ShowPanel(new RcNumberToolTipPanel().Create());
                    _HideTime = DateTime.Now + g_ShowTime;
                }
            }
            else if (k == MyKeycode.ContextMenu && VideoLayout != null)
            {
                if (args.bIsDown)
                    VideoLayout.TryOpenContextMenu(_TouchX, _TouchY);
            }
            else if ((k == MyKeycode.Escape || k == MyKeycode.Back) && (_OpenPanel != null || _Toolbar != null || IsTimeshiftShown))
            {
                if (args.bIsDown)
                    ToNoneOrRecordMode();
            }
            else
                taken = false;
            return taken;
        }

        /// <summary>
        /// The next or previous channel of the list, round, in the current graph.
        /// </summary>
        static void SwitchChannel(int dir)
        {
            var list = ChList.ChannelList._m;
            if (list == null || list.Channels.Count == 0)
                return;
            int i = list.Channels.IndexOf(CPC.Engines.CurrentChannelStore.UI_GetCurrent_Channel());
            int n = list.Channels.Count;
            UIC.UicCPCMainManager.PlayChannel(BaseEngine.GraphID.Current(), list.Channels[((i < 0 ? 0 : i + dir) % n + n) % n]);
        }

        SwipeProcess _Swipe;

        /// <summary>
        /// The window's touch path, x and y in the main layout: a drag on the menu's edge resizes the
        /// menu; a drag over the video sets the volume (right third), zoom (middle) or brightness
        /// (left third) when vertical, the timeshift when horizontal; a tap selects the
        /// picture-in-picture under it, else shows or hides the OSD.
        /// </summary>
        public bool OnTouch(EMyTouchAction a, float x, float y)
        {
            switch (a)
            {
                case EMyTouchAction.ACTION_DOWN:
                    _TouchX = x;
                    _TouchY = y;
                    _Swipe = null;
                    _bTouch = true;
                    var pl = OwnerAppWindow.PanelsLayout as PanelsLayoutManagerForms;
                    var menu = pl == null ? null : pl._LeftPanel.Root2;
                    if (menu != null && menu.IsVisible && menu.Width > 0 && Math.Abs(x - (menu.X + menu.Width)) <= TOUCH_SLOP)
                    {
                        _MenuEdge.Parent = null;
                        _MenuEdge.Parent = pl.MainRootLayout;
                        _Swipe = new HorizontalMenuResizeSwipe(x, y, _MenuEdge);
                    }
                    return true;
                case EMyTouchAction.ACTION_MOVE:
                    if (!_bTouch)
                        return false;
                    if (_Swipe == null)
                    {
                        float dx = x - _TouchX, dy = y - _TouchY;
                        if (Math.Abs(dx) <= TOUCH_SLOP && Math.Abs(dy) <= TOUCH_SLOP)
                            return true;
                        double w = OwnerAppWindow.DisplayState.ScreenWidthDip;
                        if (Math.Abs(dx) > Math.Abs(dy))
                            _Swipe = new TimeshiftSwipe(_TouchX, _TouchY, false);
                        else if (_TouchX > w * 2 / 3)
                            _Swipe = new VolumeSwipe(_TouchX, _TouchY, true);
                        else if (_TouchX > w / 3)
                            _Swipe = new ZoomSwipe(_TouchX, _TouchY, true);
                        else
                            _Swipe = new BrightnessSwipe(_TouchX, _TouchY, true);
                    }
                    _Swipe.OnMove(x, y);
                    return true;
                case EMyTouchAction.ACTION_UP:
                    if (!_bTouch)
                        return false;
                    _bTouch = false;
                    var vl = VideoLayout;
                    if (_Swipe != null)
                        _Swipe.OnFinish();
                    else if (vl != null && vl.TryTouchToPip(x, y))
                        return true;
                    else if (_Toolbar != null)
                        ToNoneOrRecordMode();
                    else
                        ShowPanel(new ChannelInfo.OSDChannelInfo(OwnerAppWindow), true);
                    return true;
                default:
                    if (!_bTouch)
                        return false;
                    _bTouch = false;
                    if (_Swipe != null)
                        _Swipe.OnCancel();
                    return true;
            }
        }

        VideoPanelsLayoutManagerWithLowChild VideoLayout
        {
            get
            {
                var pl = OwnerAppWindow.PanelsLayout as PanelsLayoutManagerForms;
                return pl == null ? null : pl.VideoPanelsLayout as VideoPanelsLayoutManagerWithLowChild;
            }
        }

        const float TOUCH_SLOP = 8;
        float _TouchX, _TouchY;
        bool _bTouch;
        readonly MyViews.NativeGrid _MenuEdge = new MyViews.NativeGrid();

        bool OnTimer()
        {
            if (!IsWorking)
                return false;
            if (DateTime.Now > _HideTime && !_bTouch)
            {
                _HideTime = DateTime.MaxValue;
                ToNoneOrRecordMode();
            }
            if (_Toolbar != null)
                _Toolbar.OnTimer();
            if (_Panel != null)
                _Panel.OnTimer();
            return true;
        }

        /// <summary>
        /// The layer goes over the video once the window's layout exists.
        /// </summary>
        public Grid OsdLayer
        {
            get
            {
                if (_OsdLayer.Parent == null)
                {
                    var pl = OwnerAppWindow.PanelsLayout as PanelsLayoutManagerForms;
                    if (pl != null)
                        pl._LeftMenuAndOsdLayoutManager.AddOsdLayer(_OsdLayer);
                }
                return _OsdLayer;
            }
        }

        View _OpenPanel;

        public View OpenPanel
        {
            get { return _OpenPanel; }
        }

        /// <summary>
        /// Opens the panel over the video in place of the one open.
        /// </summary>
        public void ShowPanel(View panel)
        {
            IOSDPanelOwner_Close();
            _OpenPanel = panel;
            OsdLayer.Children.Add(panel);
        }

        public override void IOSDPanelOwner_Close()
        {
            if (_OpenPanel == null)
                return;
            _OsdLayer.Children.Remove(_OpenPanel);
            _OpenPanel = null;
            bool timeshift = _Panel is OSDTimeShift;
            if (_Panel != null)
                _Panel.OnDestroy();
            _Panel = null;
            if (timeshift)
                base.ShowTimeshift(false);
        }

        /// <summary>
        /// The timeshift shows as a panel over the video, for the OSD's time.
        /// </summary>
        public override void ShowTimeshift(bool show)
        {
            if (!show && _Panel is OSDTimeShift)
            {
                IOSDPanelOwner_Close();
                return;
            }
            if (show)
            {
                ShowPanel(new OSDTimeShift(OwnerAppWindow), false);
                _HideTime = DateTime.Now + g_ShowTime;
            }
            base.ShowTimeshift(show);
        }

        /// <summary>
        /// The toolbar goes too.
        /// </summary>
        public override void ToNoneOrRecordMode()
        {
            base.ToNoneOrRecordMode();
            if (_Toolbar != null)
                ShowToolbar(false);
        }

        /// <summary>
        /// The layer is over the video from the window's first size on; the OSD panels are laid
        /// out again for each new size.
        /// </summary>
        public override void OnRotate()
        {
            FrameworkConverter.ForceLayout(OsdLayer);
        }
    }
}

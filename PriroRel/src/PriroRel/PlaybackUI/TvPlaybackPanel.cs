/*
 * Hosts one player's video inside a grid of stacked layers: the playback view, a cover for the
 * previous channel's picture, optional subtitles and, for picture-in-picture panes, a recording
 * mark. In multi-channel mode the grid sits inside a bordered frame, and tapping the frame selects
 * the panel's graph. The engine connects a native surface or its own view through the
 * IVideoPanelOfPlayer_ calls. Video-size, ratio, zoom, rotation and size-change events all end in
 * ManualUpdateLayout, which fits and centres the picture and passes the rectangle to the surface
 * API. _Index 0 marks the main pane and higher indices the small panes; engine callbacks reach the
 * UI thread through Sync.UIRunAsync.
 */
using System;
using System.Collections.Generic;
using BaseTypes;
using BaseEngine;
using CPC.Helpers;
using CPC.PlatformDepended;
using CPC.Engines;
using CPC.Engines.ProgEngine;
using CPC.Engines.Settings;
using Xamarin.Forms;
using CPC.Customization;
using UIC;
using UIC.OptionsElements;
using UIC.AppWindows;
using static CPC.Loc;
using ProgSharedRes;
using ProgSharedRes.Customization;
using static PriroRel.FrameworkConverter;
using PriroRel.MyViews;
using PriroRel.MainForm;
using PriroRel.FtvAppWindows;
using PriroRel.Code;

namespace PriroRel.PlaybackUI
{
    //--------------------------------------------------------------------

    internal class TvPlaybackPanel : RadioPlaybackPanel,
                                     CPC.Engines.IVideoWindow,
                                     CPC.Engines.MultiChannel.IBaseVideoWindow
    {
        private const bool bWinUi3ModeWithSizeFromWindow = false;
        /// <summary>
        /// Set to true in SetIndex2 when the panel becomes the main pane (index 0).
        /// </summary>
        private bool _bForceResizeForWinUI3Mode;

        /// <summary>
        /// Created only when multi-channel support is on; it wraps _RootLayout and carries the
        /// border and the tap gesture. A null frame means frameless mode, and several methods check
        /// for it.
        /// </summary>
        FrameBorder _Frame = null;
        /// <summary>
        /// One star row and one star column, so every layer fills cell 0,0; children added later
        /// draw over earlier ones. Destroy sets it to null, and the early returns treat null as
        /// destroyed.
        /// </summary>
        Grid _RootLayout = null;
        /// <summary>
        /// Holds the current video view; each connect path removes the previous view before it adds
        /// a new one.
        /// </summary>
        Grid _PlaybackViewPlace = null;
        /// <summary>
        /// Native surface built by CreateNewSurface; it is then the same object as _VideoView.
        /// </summary>
        MyViews.INativeSurfaceView _SurfaceView2 = null;
        /// <summary>
        /// View currently shown in _PlaybackViewPlace, either a native surface or a view handed
        /// over by the engine.
        /// </summary>
        View _VideoView = null;
        /// <summary>
        /// Layout interface of the current surface, taken from the engine in AddView or from the
        /// surface in DoAfterCreateSurface; layout does nothing while it is null.
        /// </summary>
        IMyLayoutInterface _SurfaceAPI = null;
        HidePrevChannelPictureManager _HidePrevChannelPictureManager;
        /// <summary>
        /// Holds the recording mark; it is a child of _RootLayout only while a small pane's graph
        /// records.
        /// </summary>
        StackLayout _RecordIndLayout;

        /// <summary>
        /// Last channel applied, so a repeated set-channel call for the same ID is ignored.
        /// </summary>
        ChannelID _LastChannelID = null;


        /// <summary>
        /// Zoom factor where 1 means 100 percent.
        /// </summary>
        float _ChannelZoom;
        SubtitlesPanelOverVideo _SubtitlesPanel;
        /// <summary>
        /// Ratio and letterbox state; a negative Value means stretching the picture to the whole
        /// panel.
        /// </summary>
        CurrentRatioStorage _CurrentRatioXY;
        /// <summary>
        /// Last video size reported by the engine, in pixels; zero means unknown, and layout then
        /// shrinks the surface to 1x1.
        /// </summary>
        int _VideoWidth;
        int _VideoHeight;
        /// <summary>
        /// Lets the first size change install the context menu exactly once.
        /// </summary>
        bool _Inited = false;
        /// <summary>
        /// OnResume only acts after a preceding OnSuspend.
        /// </summary>
        bool _Suspended = false;

        /// <summary>
        /// Receiver passed at the last connect. It is handed to the surface API once one exists,
        /// and the next connect compares against it to decide whether to recreate the surface.
        /// </summary>
        BaseEngine.IMySurfaceEvents _LastMySurfaceEvents;

        /// <summary>
        /// Outermost view of the panel, the frame when one exists and otherwise the root grid; this
        /// is what gets added to and removed from the video panels layout.
        /// </summary>
        View RealRootView
        {
            get
            {
                {
                    if (_Frame != null)
                        return _Frame;
                }
                return _RootLayout;
            }
        }

        //--------------------------------------------------------------------

        internal TvPlaybackPanel(AppWindow o)
            : base(o)
        {
            _RootLayout = new DefaultFrameworkGrid("TvPlaybackPanel");
            _PlaybackViewPlace = new DefaultFrameworkGrid("pv");

            // Starts empty; UpdateRecordInd adds the image the first time a recording is shown.
            StackLayout l = new StackLayout();
            l.InputTransparent = false;
            _RecordIndLayout = l;

            _ChannelZoom = 1;
            _CurrentRatioXY = new CurrentRatioStorage();

        }

        //--------------------------------------------------------------------
        public override void Create(GraphID graphID, int index)
        {
            PreCreate(graphID, index);

            // The main pane becomes the global video window; Destroy clears it only if it still
            // points here.
            if (index == 0)
                Main.g_IVideoWindow = this;

            _RootLayout.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            _RootLayout.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });


            // The frame and its tap-to-select gesture exist only in multi-channel mode.
            if (GlobalCPC.bSupportMultiChannel2)
            {
                _Frame = new FrameBorder();
                _Frame.VerticalOptions = LayoutOptions.FillAndExpand;

                // The recording layout is not in the grid yet, so the border starts in its
                // non-recording colour.
                SetupFrameBorder();

                _RootLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                _RootLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                _Frame.Content = _RootLayout;

                _Frame.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(()=> SelectGraph())
                });

            }
            if (!GlobalUI.bTransparentUiBackground)
            {
                _RootLayout.BackgroundColor = MyColors.Black;
            }

            // The order of additions sets the stacking: video at the bottom, then the
            // previous-channel cover, then subtitles; the recording mark and screenshot image are
            // added later and sit on top.
            GridAdd(_RootLayout, _PlaybackViewPlace, 0, 0);

            View BackView;

            _HidePrevChannelPictureManager = new HidePrevChannelPictureManager(out BackView);
            GridAdd(_RootLayout, BackView, 0, 0);

            // The subtitles panel may return no view, and then nothing is added.
            _SubtitlesPanel = new SubtitlesPanelOverVideo(out BackView, _GraphID);
            if (BackView != null)
            {
                BackView.VerticalOptions = LayoutOptions.FillAndExpand;
                BackView.HorizontalOptions = LayoutOptions.FillAndExpand;
                GridAdd(_RootLayout, BackView, 0, 0);
            }

            View ViewForAdd = RealRootView;
            // Every size change of the outer view re-runs layout; the first one also installs the
            // context menu. Subscribed before the view is placed, which may size it at once.
            ViewForAdd.SizeChanged += new EventHandler(_BlackRect_SizeChanged);
            ((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout).VideoPanelsLayout.SetupVideoPanel(ViewForAdd, _Index, this);


            // Engine and recording events are subscribed once the panel is placed; DoneEvents in
            // Destroy removes the same three handlers.
            InitEvents();

            // Registers as the video panel of its graph so the engine can connect a surface.
            // OnSuspend unregisters it; OnResume and OnUpdateInPlaceOfCreate register it again.
            Main.Engine_SetVideoPanelOfPlayer(_GraphID, this);

            // Sets the recording mark for the current state; the main pane never shows it.
            UpdateRecordInd();
        }

        void WinUI3Resize(double width, double height)
        {
            // The width and height arguments are ignored; layout reads the root grid's own size.
            ManualUpdateLayout(false);
        }
        //--------------------------------------------------------------------

        public override bool IsTV()
        {
            return true;
        }

        //--------------------------------------------------------------------

        public override void OnResizeMainLayout()
        {
            // Only small panes lay out again here; the main pane follows its own SizeChanged
            // event.
            if (_Index != 0)
                ManualUpdateLayout(false);         
        }
        //--------------------------------------------------------------------

        public override void OnUpdateInPlaceOfCreate()
        {
            Main.Engine_SetVideoPanelOfPlayer(_GraphID, this);
        }

        //--------------------------------------------------------------------

        public override bool TryPipWindowClick(double X, double Y, bool LongClick)
        {

            // Hit-tests a click given in main-window coordinates against this pane's frame, with
            // the edges counted as inside. Example: at location (100,50) with a 200x120 frame, X
            // from 100 to 300 and Y from 50 to 170 match. The main pane and frameless panes never
            // claim a click.
            if (_Index == 0)
                return false;
            if (_Frame == null)
                return false;

            Xamarin.Forms.Point Loc = GetLocationOnMainTvWindow();

            if (Loc.X > X || Loc.Y > Y)
                return false;
            if (Loc.X + _Frame.Width < X || Loc.Y + _Frame.Height < Y)
                return false;

            // A long click opens the stop menu only when GlobalUI.bPossibleContextMenu is false;
            // otherwise it is still reported as handled.
            if(LongClick)
            {
                if (!CPC.Customization.GlobalUI.bPossibleContextMenu)
                    OnLongPress();
            }
            else
                Sync.UIRunAsync(() => SelectGraph());

            return true;
        }

        private void SelectGraph()
        {
            IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_Select(_GraphID);
        }
        private void OnLongPress()
        {
            // One-item list: choosing index 0 closes this panel's graph, and any other result does
            // nothing.
            List<String> li = new List<string>();
            li.Add(g.GetString("Stop"));

            UicApi.Owner.ShowCustomListDlg(li, -1, "",
                (index) =>
                {
                    if (index == 0)
                        IEnginePlatformApi.g_EnginePlatformApi.EnAPI_Graph_Close(_GraphID);
                }, false); ;

        }
        //--------------------------------------------------------------------

        void _BlackRect_SizeChanged(object sender, System.EventArgs e)
        {
            {
                if (Log.g_EngineLog.IsLogEnabled)
                {
                    Log.WriteLine(string.Format("sur: {0}back rect layoutChange {1},{2}", _Index,
                    (sender as View).Width, (sender as View).Height));
                }

                // The first size change installs the video context menu on the root grid; later
                // ones only lay out again.
                if (!_Inited)
                {
                    _Inited = true;
                    FtvPopupMenus.SetVideoContextMenu(_RootLayout, _GraphID, OwnerAppWindow);
                }

                if (_Index == 0)
                {
                    ManualUpdateLayout(false);
                }
                else
                    ManualUpdateLayout(false);

            }
        }

        //--------------------------------------------------------------------

        public override void Destroy()
        {
            // Unsubscribing stops engine callbacks reaching this panel once it is torn down.
            base.Destroy();

            DoneEvents();

            FtvPopupMenus.ResetVideoContextMenu(_RootLayout);
            if (Main.g_IVideoWindow == this)
                Main.g_IVideoWindow = null;

            if (_HidePrevChannelPictureManager != null)
                _HidePrevChannelPictureManager.Destroy();
    
            if (_SubtitlesPanel != null)
                _SubtitlesPanel.OnDestroy();


            // A second Destroy finds _RootLayout null and skips the layout removal. The main pane
            // clears the video panel of the current graph, not of _GraphID.
            if (_RootLayout != null)
            {
                if (_Index == 0)
                    Main.Engine_SetVideoPanelOfPlayer(GraphID.Current(), null);
                ((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout).VideoPanelsLayout.RemoveVideoPanel(RealRootView);
            }

            // With the root null, ManualUpdateLayout and the engine callbacks return at once.
            _RootLayout = null;
            _SurfaceView2 = null;
            _VideoView = null;
        }

        public override void OnSuspend()
        {
            // Tells the surface's event receiver that its source is gone, then unregisters from
            // the engine until OnResume.
            if (_SurfaceAPI != null)
            {
                BaseEngine.IMySurfaceEvents Ev = _SurfaceAPI.GetMySurfaceEventsReceiver();
                if (Ev != null)
                    Ev.ISourceEvents_Destroy();

            }

            CPC.Engines.Main.Engine_SetVideoPanelOfPlayer(_GraphID, null);

            _Suspended = true;
        }
        public override bool OnResume()
        {
            // Returns false and does nothing unless a suspend came first.
            if (!_Suspended)
                return false;
            _Suspended = false;
            CPC.Engines.Main.Engine_SetVideoPanelOfPlayer(_GraphID, this);

            return true;
        }
        //--------------------------------------------------------------------

        public override void OnRotate()
        {
            // Rotation forces the surface to resize even when the computed rectangle has not
            // changed.
            ManualUpdateLayout(true);
        }

        //--------------------------------------------------------------------

        public void IVideoWindow_SetRatioManual(BaseTypes.Ratio ratio)
        {
            // The ratio is recorded as coming from the UI buttons, so the storage can tell it
            // apart from a ratio reported by the video.
            _CurrentRatioXY.SetFromERatio2(ratio, CurrentRatioStorage.ERatioSource.FromUIButtons);
            ManualUpdateLayout(false);
        }

        public void IVideoWindow_LetterBox(BaseTypes.ELetterBox lb)
        {
            _CurrentRatioXY.SetChannelLetterBox(lb);
            ManualUpdateLayout(false);
        }

        public BaseTypes.Ratio IVideoWindow_GetRatio()
        {
            return _CurrentRatioXY.Ratio;
        }

        //--------------------------------------------------------------------

        public void IVideoWindow_SetZoom(int percent)
        {
            SetZoomValue(percent);
            ManualUpdateLayout(false);
        }

        //--------------------------------------------------------------------

        void SetZoomValue(int percent)
        {
            // Percent to factor, for example 150 becomes 1.5.
            _ChannelZoom = percent / 100.0f;
        }

        //--------------------------------------------------------------------

        public int IVideoWindow_GetZoom()
        {
            // Converts back to percent, truncating any fraction.
            return (int)(_ChannelZoom * 100);
        }


        #region -------------------- InitEvents --------------------------


        public void InitEvents()
        {
            // Render init and video size come from the default engine API, recording state from
            // the static engine events.
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.InitRender_AddEvent(AsyncThread_InitPlayer);
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.VideoSizeChanged_AddEvent(OnVideoSize);
            StaticEngineEvents.UpdateRecordState_AddEvent(OnRecordState);
        }

        // A recording started or ended: the mark and border follow.
        void OnRecordState(RecordProcessID id, ERecordUpdateType t, string fname, CPC.Scheduler.ESchedulerCommand cmd)
        {
            // The destroy check runs inside the UI callback, because the panel may be destroyed
            // before the callback runs.
            Sync.UIRunAsync(() => { if (!m_bDestroing) UpdateRecordInd(); });
        }

        //--------------------------------------------------------------------

        public virtual void DoneEvents()
        {
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.VideoSizeChanged_RemoveEvent(OnVideoSize);
            StaticEngineEvents.UpdateRecordState_RemoveEvent(OnRecordState);
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.InitRender_RemoveEvent(AsyncThread_InitPlayer);
        }

        //--------------------------------------------------------------------

        public void AsyncThread_InitPlayer(BaseEngine.GraphID graphID)
        {
            // Passes when the graph is the media player, is the current graph, or equals this
            // panel's graph; all other events are ignored.
            if (!graphID.IsMediaPlayer && !graphID.IsCurrent && !graphID.Equals(_GraphID))
                return;

            // Checked again on the UI thread, where a video view must also exist before the
            // previous-channel cover is told that the player initialised.
            if (!m_bDestroing && _HidePrevChannelPictureManager != null)
            {
                Sync.UIRunAsync(() =>
                {
                    if (!m_bDestroing && _HidePrevChannelPictureManager != null && _VideoView != null)
                        _HidePrevChannelPictureManager.OnInitPlayer();
                });
            }
        }
        #endregion -------------------- InitPlayer --------------------------


        public override void IVideoPanelOfPlayer_RequestRecreateOfSurface()
        {
            // Recreates only a native surface in place; a view supplied by the engine is left
            // alone.
            if (_RootLayout == null || m_bDestroing)
                return;
            if (_SurfaceView2 != null)
            {
                Log.WriteLine("sur: RequestRecreateOfSurface");
                _SurfaceView2.SoftRecreate();
                Log.WriteLine("sur: RequestRecreateOfSurface end");
            }
        }

        public override BaseEngine.MySurfaceWrapper IVideoPanelOfPlayer_RequestResendOfSurface()
        {
            // Returns null when the panel is destroyed or holds no native surface.
            if (_RootLayout == null || m_bDestroing)
                return null;
            if (_SurfaceView2!=null)
            {
                Log.WriteLine("sur: RequestResendOfSurface");
                return _SurfaceView2.ResendOfSurface();
            }
            return null;
        }

        /// <summary>
        /// The engine supplies its own Forms view and layout interface; any previous view is taken
        /// out of the playback place first.
        /// </summary>
        public override void IVideoPanelOfPlayer_OnPlayerEngineConnect_AddView(object formsView, IMyLayoutInterface api)
        {
            if (m_bDestroing)
                return;
            if (_RootLayout == null)
                return;

            if (_VideoView != null)
                _PlaybackViewPlace.Children.Remove(_VideoView);

            _VideoView = formsView as Xamarin.Forms.View;


            _SurfaceAPI = api;

            GridAdd(_PlaybackViewPlace, _VideoView, 0, 0);

            // In screenshot mode a sample image is laid over the video.
            if (GlobalCPC.bScreenShortMode)
                AddScreenShort();

        }

        public override void IVideoPanelOfPlayer_OnPlayerEngineDisconnect_RemoveView(object formsView)
        {
            if (_RootLayout != null && !m_bDestroing)
            {
                // Only the view that is currently shown is removed; a disconnect for an older view
                // is ignored.
                if (formsView == _VideoView)
                {
                    _PlaybackViewPlace.Children.Remove(_VideoView);
                    _VideoView = null;
                }
            }
        }

        public override void IVideoPanelOfPlayer_OnPlayerEngineConnect(EVideoPanelOfPlayerType type, IMySurfaceEvents receiver)
        {
            if (_RootLayout == null || m_bDestroing)
                return;
            // Under OpenGL or on macOS, a request for any surface type becomes a request for a
            // View surface.
            if (type == EVideoPanelOfPlayerType.Any)
            {
                if (VideoOptionsManager.bUseOpenGl || GlobalCPC.CpcPlatform == ECpcPlatform.macOS)
                {
                    type = EVideoPanelOfPlayerType.View;
                }
            };
            // An existing native surface is dropped when the receiver is null, asks to recreate
            // the surface every time, differs from the last one, or needs another surface type.
            // Otherwise CreateNewSurface reuses it and only rebinds the receiver.
            if (_SurfaceView2 != null && _SurfaceAPI != null)
            {
                if (receiver == null || receiver.ISourceEvents_IsRecreateSurfaceEveryTime() ||
                    _LastMySurfaceEvents != receiver || 
                    _SurfaceAPI.GetSurfaceType() != type)
                {
                    Log.WriteLine("sur: destroy on connect engine");

                    DestroyOldSurface();
                }
            }

            _LastMySurfaceEvents = receiver;
            CreateNewSurface(type);
        }

        /// <summary>
        /// Lets the layout interface prepare, then takes the view out and destroys the native
        /// surface. _VideoView stays set but is no longer a child, which makes CreateNewSurface
        /// build a new surface.
        /// </summary>
        private void DestroyOldSurface()
        {
            if (_SurfaceAPI != null)
            {
                _SurfaceAPI.BeforeDestroy();
            }

            if (_VideoView != null)
            {
                _PlaybackViewPlace.Children.Remove(_VideoView);
                _SurfaceView2.DestoryOldSurface(false);
            }
            _SurfaceView2 = null;
        }

        private void CreateNewSurface(EVideoPanelOfPlayerType type)
        {
            // Reuse path: the shown view and its API stay, and only the event receiver is rebound.
            if (_SurfaceAPI != null && _VideoView != null &&
                            _PlaybackViewPlace.Children.IndexOf(_VideoView) >= 0)
            {
                _SurfaceAPI.SetMySurfaceEventsReceiver(_LastMySurfaceEvents);
                return;
            }
            // A new native surface has no API until its creation callback, DoAfterCreateSurface,
            // fires.
            _VideoView = new NativeSurfaceView();
            _SurfaceView2 = _VideoView as MyViews.INativeSurfaceView;
            _SurfaceView2.SetAfterCreateSurface(new EventHandler(DoAfterCreateSurface));
            // A minimum of 1 lets layout shrink the surface to 1x1 while the video size is
            // unknown.
            _VideoView.MinimumHeightRequest = 1;
            _VideoView.MinimumWidthRequest = 1;


            _SurfaceView2.SetGraphID(_GraphID);
            _SurfaceView2.SetAppWindowForms((OwnerAppWindow as AppWindowForms));

            GridAdd(_PlaybackViewPlace, _VideoView, 0, 0);

            if (GlobalCPC.bScreenShortMode)
                AddScreenShort();

        }

        /// <summary>
        /// The image covers the whole panel above the video and ignores input, so taps still reach
        /// the panel.
        /// </summary>
        void AddScreenShort()
        {
            var ss = new Image();
            ss.Source = ImageSource.FromFile(ScreenShotSamples.BackSSImageName);
            ss.Aspect = Aspect.Fill;

            ss.InputTransparent = true;

            GridAdd(_RootLayout, ss, 0, 0);
}

        /// <summary>
        /// Fires once the native surface exists: it fetches the API, binds the remembered receiver
        /// and lays out, because the API was missing until now.
        /// </summary>
        private void DoAfterCreateSurface(object sender, EventArgs ev)
        {
            if (_SurfaceView2 == null)
            {
                Log.WriteLine("sur: Error! No _SurfaceView2 in DoAfterCreateSurface");
                return;
            }
            this._SurfaceAPI = this._SurfaceView2.GetAPI();
 
            _SurfaceAPI.SetMySurfaceEventsReceiver(_LastMySurfaceEvents);

            ManualUpdateLayout(false);
        }
        //--------------------------------------------------------------------
        public override void IVideoPanelOfPlayer_OnPlayerEngineDisconnect()
        {
            // Unbinds only the receiver; the surface and view stay in place for the next connect.
            if (this._SurfaceAPI != null)
                this._SurfaceAPI.SetMySurfaceEventsReceiver(null);
        }

        #region -------------------- etc ---------------------------------

        /// <param name="focrceUpdate">принудительно изменить размер окна, для поворота</param>
        private void ManualUpdateLayout(bool focrceUpdate)
        {
            // Computes the picture rectangle in pixels and passes it to the surface API. It
            // returns early when the panel is destroyed, has no API, has no width yet, or the
            // player is external.
            if (_RootLayout == null || m_bDestroing)
                return;

            int ww = DisplayState.DipToPixels(_RootLayout.Width);
            int hh = DisplayState.DipToPixels(_RootLayout.Height);

            if (_SurfaceAPI == null)
                return;

            // A width below one pixel means the grid has not been measured yet.
            if (ww < 1)
                return;

            if (Main.IsExternalPlayer)
            {
                Log.WriteLine("sur: Skip for external player");
                return;
            }

            if (_VideoView != null)
            {
                // A known video size gets a fitted rectangle; an unknown size collapses the
                // surface in the else branch.
                if (_VideoWidth > 0)
                {
                    double wwf = _VideoWidth;
                    double hhf = _VideoHeight;

                    // The possible-first-frame notice needs a width above one and a receiver.
                    if (wwf > 1)
                    if (_LastMySurfaceEvents != null)
                    {
                        _LastMySurfaceEvents.ISourceEvents_PossibleFirstFrame();
                    }

                    BaseEngine.MyLayoutInterfaceLayoutParams p = new MyLayoutInterfaceLayoutParams();
                    p.UiZoom = _ChannelZoom;
                    // A negative ratio means fill: the video size is replaced by the panel size
                    // and the zoom stays at the channel zoom, so the picture stretches over the
                    // whole panel.
                    if (_CurrentRatioXY.Value < 0)
                    {
                        wwf = ww;
                        hhf = hh;
                    }
                    else
                    {
                        // With a ratio of zero, the height stays the reported video height.
                        // Otherwise the height comes from width / (ratio * pixel scale); for
                        // example 1920 / (16/9 * 1) = 1080.
                        if (_CurrentRatioXY.Value == 0)
                        {
                            Log.WriteLine("sur: Error ratio=0");
                        }
                        else
                            hhf = (int)(wwf / (_CurrentRatioXY.Value * VideoOptionsManager.GetPixelRatioScale(OwnerAppWindow)));
                        // Fit factors per axis. Example: a 1280x720 panel with 1920x1080 video
                        // gives 0.667 and 0.667, so the smaller one, 0.667, fits the whole
                        // picture.
                        float wUi = ww / (float)wwf;
                        float hUi = hh / (float)hhf;

                        p.UiZoom = Math.Min(wUi, hUi) * (_Index > 0 ? 1 : _ChannelZoom);//вписали видео в _RootLayout. с учетом тяги.
                        if (_Index == 0)
                            p.UiZoom *= _CurrentRatioXY.CalculAddZoomFromLetterBox();
                    }

                    if (_Index == 0)
                    {
                        // The main pane's zoom is scaled by the overscan factor chosen for this
                        // video width.
                        p.UiZoom = VideoOptionsManager.GetOverscanValue((int)wwf) * p.UiZoom;
                    }
                    // Scaled size, centred. Example: a 1280x720 panel at zoom 1.5 on 1280x720
                    // video gives 1920x1080 at Left -320 and Top -180, so the overflow is split
                    // evenly on both sides.
                    p.Width = (int)(wwf * p.UiZoom);
                    p.Height = (int)(hhf * p.UiZoom);
                    p.Left = (ww - p.Width) / 2; // без учета смещения координат наружу
                    p.Top = (hh - p.Height) / 2;

                    // The channel zoom goes along separately from the fitted zoom; on the main
                    // pane it includes the letterbox factor.
                    p.ChannelZoom = _ChannelZoom;
                    if (_Index == 0)
                        p.ChannelZoom *= _CurrentRatioXY.CalculAddZoomFromLetterBox();
                    p.bFocrceUpdate = focrceUpdate;
                    // Small panes are flagged for the foreground.
                    p.bNeedToForegroundInWPF = _Index > 0;
                    p.Ratio = _CurrentRatioXY.Ratio;

                    // Offset of this pane within the main window in pixels; it is (0,0) for the
                    // main pane.
                    Point Loc = GetLocationOnMainTvWindow();
                    p.ShiftX = DisplayState.DipToPixels(Loc.X);
                    p.ShiftY = DisplayState.DipToPixels(Loc.Y);

                    // Any exception from the surface layout is caught, so the subtitle layout and
                    // logging still run.
                    try
                    {
                        _SurfaceAPI.MyLayout2(p);
                    }
                    catch { }

                    // Subtitles are fitted to the same picture rectangle.
                    SubtitlesLayout(p.Left, p.Top, p.Width, p.Height);

                    if (BaseTypes.Tools.Log.bEnabledLogs)
                    {
                        Log.WriteLine(string.Format("sur: WND size {0}x{1} video size {2}x{3} (ratio {4}:{5} z{6}) {7} left={8} index={9} gid={10}", p.Width, p.Height,
                            wwf, hhf, _CurrentRatioXY.Ratio.X, _CurrentRatioXY.Ratio.Y, p.UiZoom, _VideoView.Width, p.Left, _Index, _GraphID.UnsafeID));
                        Log.WriteLine(string.Format("sur: LxT {0}x{1}", _VideoView.X, _VideoView.Y));
                    }
                }
                else
                {
                    // Without a video size the surface is shrunk to 1x1 at the origin until
                    // OnVideoSize reports one. This call has no try block.
                    Log.WriteLine("sur: ManualUpdateLayout width=0");
                    BaseEngine.MyLayoutInterfaceLayoutParams p = new MyLayoutInterfaceLayoutParams();
                     p.Left= p.Top = 0;
                    p.bNeedToForegroundInWPF = _Index > 0;
                        p.Width = p.Height = 1;
                    _SurfaceAPI.MyLayout2(p);
                }
            }
            else
            {
                Log.WriteLine("sur: ManualUpdateLayout SurfaceView=0");
            }
        }

        /// <summary>
        /// Finds the first SubtitlesView in the root grid and sets its margins to the video
        /// rectangle in DIPs. Right and bottom are half the leftover space, matching the centring.
        /// Example: a 640-wide root with a 480-wide picture gives a right margin of 80.
        /// </summary>
        void SubtitlesLayout(int l,int t, int w, int h)
        {
            View labelSub =null;
            foreach(View v in _RootLayout.Children)
            {
                if(v is PriroRel.MyViews.SubtitlesView)
                {
                    labelSub = v;
                    break;
                }
            }

            if (labelSub == null)
                return;

            UICRect R = new UICRect(DisplayState.PixelsToDip(l), DisplayState.PixelsToDip(t), DisplayState.PixelsToDip(w), DisplayState.PixelsToDip(h));
            labelSub.Margin = new Thickness(R.Left
                , R.Top, (_RootLayout.Width - R.Width) / 2,
                (_RootLayout.Height - R.Height) / 2);
        }

        Xamarin.Forms.Point GetLocationOnMainTvWindow()
        {
            Xamarin.Forms.Point Loc = new Xamarin.Forms.Point(0, 0);

            try
            {
                // Only a small pane with a frame has an offset. It adds the frame padding, then
                // the X and Y of the root grid and each parent up to the main root layout, which
                // is not added, or up to a missing parent.
                if (_Index > 0 && _Frame != null)
                {
                    Loc.X += _Frame.Padding.Left;
                    Loc.Y += _Frame.Padding.Top;

                    View v = _RootLayout;
                    View root = ((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout).MainRootLayout;
                    do
                    {
                        if (v == null)
                            break;
                        Loc.X += v.X;
                        Loc.Y += v.Y;

                        v = v.Parent as View;
                    }
                    while (root != v);
                }
            }
            catch (Exception e)
            {
                Log.WriteLine("GetLocationOnMainTvWindow crash! " + e.ToString());
            }

            return Loc;
        }

        #endregion --------------------------------------------------------------

        public override void UpdatePipstate(bool fullscreen)
        {
            // Picture-in-picture state reaches only a native surface; a view supplied by the
            // engine is not told.
            if (_SurfaceView2 != null)
            {
                _SurfaceView2.UpdatePipstate(fullscreen);
            }
        }

        public void OnVideoSize(GraphID graphID, int w, int h, Ratio ratio, bool notPossibleDoubleResize)
        {
            // Same graph filter as AsyncThread_InitPlayer.
            if (!graphID.IsMediaPlayer && !graphID.IsCurrent && !graphID.Equals(_GraphID))
                return;

            if (BaseTypes.Tools.Log.bEnabledLogs)
            {
                Log.WriteLine(string.Format("sur: VideoSizeChanged {0}x{1} ratio={2}/{3} ", w, h, ratio.X, ratio.Y));
            }
            _VideoWidth = w;
            _VideoHeight = h;

            // The channel is applied first so that the ratio reported by the video lands on top of
            // the channel's ratio state.
            Channel ch = CurrentChannelStore.UI_GetCurrent_Channel(graphID);
            _CurrentRatioXY.OnSetChannel(ch);
            _CurrentRatioXY.SetFromERatio2(ratio, CurrentRatioStorage.ERatioSource.FromVideo);

            // The zoom follows the channel, or 100 percent. The layout is posted to the UI thread
            // and forces a resize unless a double resize is ruled out.
            SetZoomValue(GetZoomFromChannel(ch));
            if (BaseTypes.Tools.Log.bEnabledLogs)
            {
                Log.WriteLine(string.Format("sur: after set {0}/{1} ", _CurrentRatioXY.Ratio.X, _CurrentRatioXY.Ratio.Y));
            }

            Sync.UIRunAsync(() => {
                ManualUpdateLayout(!notPossibleDoubleResize);
            });
        }
        public override
        void IBaseVideoWindow_NotEngineModes_OnSetChannel(GraphID graphID, Channel ch)
        {
            // Calls for other graphs are ignored. A repeated channel ID returns early. A null
            // channel always passes and leaves _LastChannelID unchanged.
            if (!_GraphID.Equals(graphID))
                return;

            if (ch != null)
            {
                if (_LastChannelID != null && _LastChannelID.CompareIDes(ch.m_ID) == 0)
                    return;
                _LastChannelID = ch.m_ID;
            }

            _CurrentRatioXY.OnSetChannel(ch);

            // Unless the previous picture is kept, the size is cleared so the next layout shrinks
            // the surface until the new video reports its size.
            if (!EnginesSettings.bSavePictureFromPreviousChannel)
            {
                _VideoHeight = 0;
                _VideoWidth = 0;
            }

            if (_HidePrevChannelPictureManager != null)
                _HidePrevChannelPictureManager.OnSetChannel();

            // Applies the channel's zoom and lays out again.
            IVideoWindow_SetZoom(GetZoomFromChannel(ch));
        }

        protected override void RemoveVideoPanel()
        {
            ((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout).VideoPanelsLayout.RemoveVideoPanel(RealRootView);
}
        int GetZoomFromChannel(Channel ch)
        {
            // Only zoom values from 1 to 999 are used. Zero, negative values or 1000 and above
            // give 100; for example m_Zoom 1000 returns 100.
            if (ch != null && ch.m_Zoom > 0 && ch.m_Zoom < 1000)
                return ch.m_Zoom;
            return 100;
        }

        public override void ResetOfSurface()
        {
            // Android only: recreate the surface in place, then send it to the engine again.
            if (GlobalCPC.CpcPlatform == ECpcPlatform.Android &&
                _SurfaceView2 != null)
            {
                _SurfaceView2.SoftRecreate();
                _SurfaceView2.ResendOfSurface();
            }
        }

        public override void SetIndex2(int index)
        {
            // Acts only when the index actually changes. It then re-registers a new main pane,
            // updates the recording mark, and moves the outermost view to its new slot.
            if(index != _Index)
            {
                _Index = index;
                if(index == 0)
                        _bForceResizeForWinUI3Mode = true;

            if (_Index == 0)
                Main.g_IVideoWindow = this;
            UpdateRecordInd();
            if (_Frame == null)
                ((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout).VideoPanelsLayout.SetVideoPanelIndex(_RootLayout, _Index, this, false);
            else
            {
                // Padding and border colour follow the new index before the move.
                SetupFrameBorder();

					// The native surface is held in changing-parent mode while the frame moves to
					// another slot, and released straight after.
					if (_SurfaceView2 != null)
						_SurfaceView2.SetChaningParentMode(true);
					((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout).VideoPanelsLayout.SetVideoPanelIndex(_Frame, _Index, this, false);
					if (_SurfaceView2 != null)
						_SurfaceView2.SetChaningParentMode(false);
            }
            }
        }
        
        void SetupFrameBorder()
        {
            if (_Frame == null)
                return;
            // The main pane has no padding; small panes get one unit of padding around the
            // content.
            _Frame.Padding = new Xamarin.Forms.Thickness(_Index == 0 ? 0 : 1);

            // The border shows recording when the recording layout is currently in the grid.
            SetBorderColor(_RootLayout.Children.IndexOf(_RecordIndLayout) >= 0);
        }

        void SetBorderColor(bool rec)
        {
            if (_Frame == null)
                return;

            Xamarin.Forms.Color c;

            // Transparent for the main pane. Small panes use red while recording, otherwise the
            // second entry of the gradient background colours.
            if(_Index == 0)
            {
                c = MyColors.Transparent;
            }
            else
            {
                if(rec)
                {
                    c = MyColors.Red;
                }
                else
                c = WFBackgroudManager.CreateGradientBackgroundColor(255)[1];
            }

            _Frame.SetBorderColor(
                c
            );
        }

        public override void SetGraphID(BaseEngine.GraphID grID)
        {
            base.SetGraphID(grID);


            {
                // The subtitles panel follows the new graph.
                if (_SubtitlesPanel != null)
                    _SubtitlesPanel.OnCurrentGraphChanged(grID);

            }
        }


        void UpdateRecordInd()
        {
            bool needAdd = false;
            // Only small panes can show the mark; the main pane always removes it.
            if(_Index > 0)
            {
                BaseEngine.IBaseEngine gr = Main.Engines.GetEngineByIDOrCurrent(_GraphID);

                // True when the graph records; with no engine or graph the mark is hidden.
                needAdd = gr?.Engine_GetGraphOrCurrent(_GraphID)?.IsAnyRecordingInGraph() == true;

            }
                // The grid changes only when the mark's presence differs from the wanted state, so
                // repeated calls do nothing.
                if (  (_RootLayout.Children.IndexOf(_RecordIndLayout) >= 0) != needAdd)
            {
                if (needAdd)
                {
                    // The image is built once and kept in the layout across later removals and
                    // additions.
                    if(_RecordIndLayout.Children.Count == 0)
                    {
                        Image img = new Image();
                        img.HorizontalOptions = LayoutOptions.EndAndExpand;
                        img.WidthRequest = UIC.Dimentions.Font_Small;
                        img.HeightRequest = UIC.Dimentions.Font_Small;
                        img.Margin = new Xamarin.Forms.Thickness(UIC.Dimentions.LabelLeft);
                        img.Source = UIImagesManager.MyImageFromResource("toolbar_record");
                        _RecordIndLayout.Children.Add(img);
                    }
                    // Added last, so the mark sits above the video; the border turns red together
                    // with it.
                    GridAdd(_RootLayout, _RecordIndLayout, 0, 0);
                    SetBorderColor(true);
                }
                else
                {
                    _RootLayout.Children.Remove(_RecordIndLayout);
                    SetBorderColor(false);
                }
            }
        }
    }
    //--------------------------------------------------------------------
}

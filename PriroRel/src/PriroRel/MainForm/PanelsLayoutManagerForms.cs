/*
 * Builds and sizes the main window's Forms layout: a root grid with a gradient background, and a
 * left panel that stacks a thin EPG divider, the top caption grid and the place where menu content
 * goes. Sizing itself is handed to LeftMenuAndOsdLayoutManager together with the current panel
 * mode, and is triggered by root size changes, menu content changes, mode changes and the end of a
 * resize drag. Root resizes also resize the video panels, notify popup dialogs and pass the size
 * in pixels to the engine. The class registers itself as the radio panel's static layout owner and
 * hosts popup dialogs and an optional right-side description panel.
 */
using System;
using System.Collections.Generic;
using NoPCL;
using CPC.Helpers;
using ProgSharedRes;
using UIC;
using UIC.AppWindows;


using PriroRel.MainForm;
using PriroRel.MainForm.LeftMenu;
using PriroRel.MyViews;
using PriroRel.PopupDialogs;
using PriroRel.VideoPanels;
using PriroRel.UIEpg;
using CPC;

using UIC.UIElemetModels;

using PriroRel.Code;
using PriroRel.UIScheduler;
using CPC.Engines;
using Xamarin.Forms;
using PriroRel.MyViews.Helpers;

using UIC.LeftMenuPages;

using PriroRel.FtvAppWindows;


namespace PriroRel.MainForm
{
    public  class PanelsLayoutManagerForms : UIC.AppWindows.PanelsLayoutManager
        , PriroRel.VideoPanels.RadioContentPanel.IRadioLayoutOwnerApi
    {
        /// <summary>
        /// Read when the constructor places the background, so the value at construction time
        /// decides the background's grid row.
        /// </summary>
        public static int RootLayoutVideoRowIndex;


        private Grid _RootLayout = new DefaultFrameworkGrid("RootLayout");

        internal Grid RootLayout
        {
            get
            {
                return this._RootLayout;
            }
        }

        /// <summary>
        /// The same grid as RootLayout, exposed as a plain View.
        /// </summary>
        internal View MainRootLayout
        {
            get
            {
                return this._RootLayout;
            }
        }
        

        private MyViews.NativeGradientBackground _BackgroundView = new MyViews.NativeGradientBackground();


        public  VideoPanelsLayoutManagerBase VideoPanelsLayout;

        /// <summary>
        /// Set to the full window size at origin 0,0 in BeforeResizingEvents.
        /// </summary>
        private UIC.UICRect _LastVideoPanelRect;

        /// default mode

        private StackLayout _EpgDivFrame = new StackLayout();
        internal StackLayout _ResizeDivFrame = new StackLayout();

        private Grid _LeftTopCaptionLayout = new DefaultFrameworkGrid("LeftTopCaptionLayout");
        internal Grid LeftTopCaptionLayout
        {
            get
            {
                return this._LeftTopCaptionLayout;
            }
        }

        /// <summary>
        /// Its children are added in the constructor in this order: EPG divider, caption grid, menu
        /// place.
        /// </summary>
        internal MyViews.GradientStackLayout2 _LeftPanel = new PriroRel.MyViews.GradientStackLayout2(true, true);
            
        public Grid _LeftPanelMenuPlace = new DefaultFrameworkGrid("LeftPanelMenuPlace");/// where we adding LeftPanel.Content

        internal MyViews.GradientStackLayout2 _OsdParentPanel = new PriroRel.MyViews.GradientStackLayout2(true, true);/// OSD must be here (left menu)
        internal MyViews.GradientStackLayout2 _RightDescriptionLayout = null;/// last channel description - TV mode only

        internal LeftMenuAndOsdLayoutManager _LeftMenuAndOsdLayoutManager;

        public PanelsLayoutManagerForms(UIC.AppWindows.AppWindow wnd)
            : base(wnd)
        {
            // Static registration, so the most recently constructed instance is the one the radio
            // panel calls.
            PriroRel.VideoPanels.RadioContentPanel.RadioLayoutOwnerApi = this;

            _LeftMenuAndOsdLayoutManager = new LeftMenuAndOsdLayoutManager(this);


            // GridAdd takes column then row: column 0, row RootLayoutVideoRowIndex.
            FrameworkConverter.GridAdd(this._RootLayout, this._BackgroundView, 0, RootLayoutVideoRowIndex);// mode changes in MainFormForms
         

            this._LeftPanelMenuPlace.BackgroundColor = MyColors.Transparent;
            

            /// do not forget changes in MainFormForms
            this.VideoPanelsLayout = new VideoPanelsLayoutManagerWithLowChild(this);


            MainRootLayout.SizeChanged += OnMainLayoutSized;

            // Safe-area padding on left, top and bottom; the right edge gets none.
            _LeftPanel.Padding = new Thickness(FTVDisplayState.SafeAreaPadding.Left, FTVDisplayState.SafeAreaPadding.Top,
                0,                              FTVDisplayState.SafeAreaPadding.Bottom);

            {
                // A one-unit line whose visibility is set by UpdateDivState2 and by resize begin.
                this._EpgDivFrame.HeightRequest = 1;
                this._EpgDivFrame.HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
                this._EpgDivFrame.BackgroundColor = MyColors.portret_epg_div_color;
                _LeftPanel.Add(_EpgDivFrame);


                this._LeftTopCaptionLayout.HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
                this._LeftTopCaptionLayout.VerticalOptions = LayoutOptions.Fill;
                // A single Auto row sizes the caption grid to its content.
                this._LeftTopCaptionLayout.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                _LeftPanel.Add(_LeftTopCaptionLayout);

               
                this._LeftPanelMenuPlace.HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill, true);
                // FillAndExpand lets the menu place take the left panel's remaining height.
                this._LeftPanelMenuPlace.VerticalOptions = LayoutOptions.FillAndExpand;
                _LeftPanel.Add(this._LeftPanelMenuPlace);
                 
                this._LeftPanelMenuPlace.ChildAdded += this._LeftPanelMenuPlace_ChildAdded;
                // Additions and removals share one handler, so any change of menu content re-runs
                // panel sizing.
                this._LeftPanelMenuPlace.ChildRemoved += this._LeftPanelMenuPlace_ChildAdded;
            }

            this._OsdParentPanel.Root2.SizeChanged += this._LeftMenuAndOsdLayoutManager._OsdParentPanel_SizeChanged;

            _ResizeDivFrame.BackgroundColor = MyColors.SecondColor;
            // Hidden until a resize starts in landscape.
            _ResizeDivFrame.IsVisible = false;

            _OsdParentPanel.MinimumWidthRequest = 5;
            _OsdParentPanel.MinimumHeightRequest = 5;
        }

        /// <summary>
        /// Only the horizontal coordinate is checked. Example: with a 300-wide panel, x = -2 gives
        /// false and x = 150 gives true; a hidden panel always gives false.
        /// </summary>
        public override bool IsMouseInMenuPanel()
        {
            if (!_LeftPanel.IsVisible)
                return false;

            var m = this.OwnerAppWindow.PlatformDependedMouseApi.GetMousePosition(this._LeftPanel.Root2);

            return m[0] >= 0 && m[0] < this._LeftPanel.Width;// for transparent border
        }


        public override void OnMainScreenResize()
        {

        }

        

        /// <summary>
        /// Example: panel height 800, visible divider 1, caption 60 gives 739. Returns -1 until the
        /// panel has a positive height.
        /// </summary>
        public double GetLeftPanelMenuPlaceHeight()
        {
            if(this._LeftPanel.Height > 0)
                return this._LeftPanel.Height - (this._EpgDivFrame.IsVisible ? this._EpgDivFrame.Height : 0)- this._LeftTopCaptionLayout.Height;

            return -1;
        }

        /// <summary>
        /// Order matters: the display state and last rectangle are updated before panels are
        /// resized, and panel sizes are computed before the video panels follow them.
        /// </summary>
        public override void BeforeResizingEvents(double width, double height)
        {
            OwnerAppWindow.DisplayState.UpdateScreenSize(width, height);
            this._LastVideoPanelRect = new UIC.UICRect(0,0,width, height);

            
            UIC.UIManager.PlaybackPanelManager._m.OnResizeMainLayout();
            UpdatePanelSizes(true, false);
            VideoPanelsLayout.ResizeVideoPanels();
        }

        /// <summary>
        /// Bounds of the window's content page; the cast expects the window to be an
        /// AppWindowForms.
        /// </summary>
        Size RootSize => ((OwnerAppWindow as PriroRel.FtvAppWindows.AppWindowForms).AppWindowContentPage).Bounds.Size;

        void OnMainLayoutSized(object sender, EventArgs e)
        {
            UpdatePanelSizes(true, false);

            VideoPanelsLayout.ResizeVideoPanels();
            PriroRel.PopupDialogs.PopupDialogsManager.OnDisplaySizeOrRotate();

            var r = RootSize;
            // Forms sizes are in device-independent units; the engine gets them converted to
            // pixels.
            CPC.Engines.ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper.
                    EnAPI_SetDisplaySize(DisplayState.DipToPixels( r.Width),
                    DisplayState.DipToPixels(r.Height));

            ScaleIfWindowTooSmall(r.Width, r.Height);
        }

       

        /// <summary>
        /// Screen size is re-read from the page bounds after rotation, and the OSD is told only
        /// when one exists.
        /// </summary>
        public override void AfterRotate()
        {
            base.AfterRotate();
            var s = RootSize;
            OwnerAppWindow.DisplayState.UpdateScreenSize(s.Width, s.Height);

            if (OwnerAppWindow.OSD != null)
            {
                OwnerAppWindow.OSD.OnRotate();
            }
        }




        void _LeftPanelMenuPlace_ChildAdded(object sender, ElementEventArgs e)
        {
            
            // While the base class asks to skip layout changes, content changes trigger no
            // resizing.
            if (base.bSkipLauoutChanges) return;

            UpdatePanelSizes(true, false);
        }

        /// <summary>
        /// Every call in this class passes force true and inResizeTime false.
        /// </summary>
        protected override  void UpdatePanelSizes(bool force, bool inResizeTime)
        {
            if (base.bSkipLauoutChanges) return;

            _LeftMenuAndOsdLayoutManager.UpdatePanelSizes(_PlmMode, force, inResizeTime);
        }




        protected override void SetPlmMode2(PanelsLayoutManager.EPLMMode mode)
        {
            // Setting the current mode again returns early and leaves the divider as it is.
            if (_PlmMode == mode) return;
            _PlmMode = mode;
            
            UpdateDivState2(_OsdParentPanel.IsVisible);
        }

        internal void UpdateDivState2(bool isVideoPanelVisiable)
        {
            if (this._EpgDivFrame != null)
            {
                // Visible only when the video panel is visible and either the mode is
                // EpgListHalfWidthMode or it is HalfWidthMode in portrait; HalfWidthMode in
                // landscape hides it.
                this._EpgDivFrame.IsVisible = this._PlmMode == EPLMMode.EpgListHalfWidthMode && isVideoPanelVisiable
                                              || (this._PlmMode == EPLMMode.HalfWidthMode && this.OwnerAppWindow.DisplayState.IsPortret) && isVideoPanelVisiable;
            }
        }

        /// <summary>
        /// Null then non-null creates and attaches the panel; non-null then null detaches and drops
        /// it; a new view on an existing panel only swaps its content; null with no panel does
        /// nothing.
        /// </summary>
        public void SetRightDesctiptionView(Layout vv)
        {
            if (_RightDescriptionLayout == null)
            {
                if (vv == null) return;

                this._RightDescriptionLayout = new MyViews.GradientStackLayout2(true, true);
                this._RightDescriptionLayout.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.LeftPanelOnlyLeft, true);

                var d = Dimentions.LeftRightBorder;

                // Top margin comes from the last toolbar height, so the panel sits below the
                // toolbar.
                this._RightDescriptionLayout.Margin = new Thickness(d,  UIC.Layouts.ExpandedButtonPanelForLeftCaptionMenu.g_LastToolbarHeight,  d, 0);
                _LeftMenuAndOsdLayoutManager.AddRightChListDescriptionFrame(_RightDescriptionLayout.Root2);


            }
            else if (vv == null)
            {
                _LeftMenuAndOsdLayoutManager.RemoveRightChListDescriptionFrame(_RightDescriptionLayout.Root2);
                this._RightDescriptionLayout = null;
                return;
            }

            _RightDescriptionLayout.Content = vv;
        }




        /// <summary>
        /// During a drag, landscape shows the resize divider and portrait shows the EPG divider.
        /// </summary>
        public override void OnBeginResize(bool fromTouch)
        {
            _bIsResizeMode = true;
            if (!OwnerAppWindow.DisplayState.IsPortret)
                _ResizeDivFrame.IsVisible = true;
            else
                _EpgDivFrame.IsVisible = true;

            if (OwnerAppWindow.LeftMenuPanelCaptionModel != null)
                OwnerAppWindow.LeftMenuPanelCaptionModel.OnResizeBegin(fromTouch);

        }

        public override void OnEndResize()
        {
            // Sizes are recomputed once at the end, then the EPG divider returns to its mode-based
            // visibility.
            _ResizeDivFrame.IsVisible = false;
            _bIsResizeMode = false;
            UpdatePanelSizes(true, false);
            UpdateDivState2(_OsdParentPanel.IsVisible);
            if (OwnerAppWindow.LeftMenuPanelCaptionModel != null)
                OwnerAppWindow.LeftMenuPanelCaptionModel.OnResizeEnd();
        }



        public void SetMainVideoPanelColor(Color c)
        {
            VideoPanelsLayout.SetMainVideoPanelColor(c);
        }



        public void ScaleIfWindowTooSmall(double width, double height)
        {

        }


        public void OnRadioOnTopMinHeightChange(double h)
        {
            _LeftMenuAndOsdLayoutManager.OnRadioOnTopMinHeightChange(h);
        }

        internal void AddPopupDialog(PopupBaseDialog p)
        {
            // Popups go to column 0, row 0 of the root grid and are removed by instance.
            FrameworkConverter.GridAdd(this._RootLayout, p, 0, 0);
        }

        internal void RemovePopupDialog(PopupBaseDialog p)
        {
            this._RootLayout.Children.Remove(p);
        }

        internal void SetBackgroundType(PriroRel.MyViews.NativeGradientBackground.EBackgroundType type, bool force)
        {
            this._BackgroundView.SetBackgroundType(type, force);
        }
    }
}

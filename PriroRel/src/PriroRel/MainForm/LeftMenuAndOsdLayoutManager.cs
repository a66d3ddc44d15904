using System;
using UIC.AppWindows;
using Xamarin.Forms;
using static UIC.AppWindows.PanelsLayoutManager;

namespace PriroRel.MainForm
{
    /// <summary>
    /// The grid over the video: the menu panel on the left, the divider the menu is resized by,
    /// the OSD and content panel, and the channel description on the right. In portrait the menu
    /// goes under a 16:9 video row.
    /// </summary>
    class LeftMenuAndOsdLayoutManager
    {
        /// <summary>
        /// The menu takes this share of a landscape window unless the user resized it.
        /// </summary>
        public const double DEFAULT_MENU_WIDTH_PART = 0.4;
        public const double MIN_MENU_WIDTH = 240;

        readonly PanelsLayoutManagerForms _Owner;
        readonly Grid _Layout = new DefaultFrameworkGrid("LeftMenuAndOsdLayout");
        readonly ColumnDefinition _MenuColumn = new ColumnDefinition { Width = new GridLength(0) };
        readonly RowDefinition _VideoRow = new RowDefinition { Height = GridLength.Star };
        readonly RowDefinition _MenuRow = new RowDefinition { Height = new GridLength(0) };
        View _RightDescriptionFrame;
        double _RadioOnTopMinHeight;
        bool _bPortretLayout;

        /// <summary>
        /// The menu width the user dragged to; 0 for the default share.
        /// </summary>
        public double UserMenuWidth;

        public LeftMenuAndOsdLayoutManager(PanelsLayoutManagerForms owner)
        {
            _Owner = owner;
            _Layout.ColumnDefinitions.Add(_MenuColumn);
            _Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            _Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _Layout.RowDefinitions.Add(_VideoRow);
            _Layout.RowDefinitions.Add(_MenuRow);

            FrameworkConverter.GridAdd(_Layout, owner._LeftPanel.Root2, 0, 0);
            owner._ResizeDivFrame.WidthRequest = 4;
            FrameworkConverter.GridAdd(_Layout, owner._ResizeDivFrame, 1, 0);
            FrameworkConverter.GridAdd(_Layout, owner._OsdParentPanel.Root2, 2, 0);
            // The content panels' stack sits over the OSD panel's background in the same cell, not
            // inside it: the video layout's ITvPosition_Set hides that background (Root2), and the
            // channel list with the picture's preview stays.
            ((Grid)owner._OsdParentPanel.Root2).Children.Remove(owner._OsdParentPanel);
            owner._OsdParentPanel.IsClippedToBounds = true;
            FrameworkConverter.GridAdd(_Layout, owner._OsdParentPanel, 2, 0);
            // A new screen size (a resize or a rotation) reflows the panels.
            OwnerAppWindow.DisplayState.OnScreenSizeChanged += UpdateSizes;
        }

        public AppWindow OwnerAppWindow
        {
            get { return _Owner.OwnerAppWindow; }
        }

        public View LeftMenuAndOsdLayout
        {
            get { return _Layout; }
        }

        public double MenuWidth
        {
            get { return _MenuColumn.Width.IsAbsolute ? _MenuColumn.Width.Value : 0; }
        }

        /// <summary>
        /// Places and sizes the menu and the OSD for the mode. Fullscreen: no menu. Full width:
        /// the menu over all. Half width: the menu beside the video, in portrait under it.
        /// </summary>
        public void UpdatePanelSizes(EPLMMode mode, bool force, bool inResizeTime)
        {
            var ds = OwnerAppWindow.DisplayState;
            double w = ds.ScreenWidthDip, h = ds.ScreenHeightDip;
            bool portret = ds.IsPortret && (mode == EPLMMode.HalfWidthMode || mode == EPLMMode.EpgListHalfWidthMode);
            bool menu = mode != EPLMMode.Fullscreen;
            bool osd = mode != EPLMMode.FullWidthMode;

            _Owner._LeftPanel.Root2.IsVisible = menu;
            _Owner._OsdParentPanel.Root2.IsVisible = osd;
            _Owner._OsdParentPanel.IsVisible = osd;
            if (_OsdLayer != null)
                _OsdLayer.IsVisible = osd;
            if (portret != _bPortretLayout || force)
            {
                _bPortretLayout = portret;
                Grid.SetRow(_Owner._LeftPanel.Root2, portret ? 1 : 0);
                Grid.SetColumnSpan(_Owner._LeftPanel.Root2, portret ? 4 : 1);
                Grid.SetColumnSpan(_Owner._OsdParentPanel.Root2, portret ? 2 : 1);
                Grid.SetColumn(_Owner._OsdParentPanel.Root2, portret ? 0 : 2);
                Grid.SetColumnSpan(_Owner._OsdParentPanel, portret ? 2 : 1);
                Grid.SetColumn(_Owner._OsdParentPanel, portret ? 0 : 2);
                if (_OsdLayer != null)
                {
                    Grid.SetColumn(_OsdLayer, portret ? 0 : 2);
                    Grid.SetColumnSpan(_OsdLayer, portret ? 2 : 1);
                }
            }
            if (portret)
            {
                double videoH = Math.Max(w * 9 / 16, _RadioOnTopMinHeight);
                _VideoRow.Height = new GridLength(Math.Min(videoH, h));
                _MenuRow.Height = GridLength.Star;
                _MenuColumn.Width = new GridLength(0);
            }
            else
            {
                _VideoRow.Height = GridLength.Star;
                _MenuRow.Height = new GridLength(0);
                double mw = 0;
                if (!osd)
                    mw = w;
                else if (menu)
                    mw = UserMenuWidth > 0 ? UserMenuWidth : Math.Max(MIN_MENU_WIDTH, w * DEFAULT_MENU_WIDTH_PART);
                _MenuColumn.Width = new GridLength(Math.Min(mw, w));
            }
            Grid.SetColumnSpan(_Owner._LeftPanel.Root2, !osd ? 4 : (portret ? 4 : 1));
            _Owner.UpdateDivState2(osd);
        }

        /// <summary>
        /// The menu's edge is dragged to x; the video keeps at least the menu's minimum.
        /// </summary>
        public void SetUserMenuWidth(double x)
        {
            double w = OwnerAppWindow.DisplayState.ScreenWidthDip;
            UserMenuWidth = System.Math.Max(MIN_MENU_WIDTH, System.Math.Min(x, w - MIN_MENU_WIDTH));
            UpdateSizes();
        }

        void UpdateSizes()
        {
            UpdatePanelSizes(_Owner.PlmMode, false, false);
        }

        public void _OsdParentPanel_SizeChanged(object sender, EventArgs e)
        {
            if (OwnerAppWindow.OSD != null)
                OwnerAppWindow.OSD.OnRotate();
        }

        /// <summary>
        /// The OSD's layer goes over the OSD and content panel, in the same cell.
        /// </summary>
        public void AddOsdLayer(View v)
        {
            FrameworkConverter.GridAdd(_Layout, v, Grid.GetColumn(_Owner._OsdParentPanel.Root2), Grid.GetRow(_Owner._OsdParentPanel.Root2));
            Grid.SetColumnSpan(v, Grid.GetColumnSpan(_Owner._OsdParentPanel.Root2));
            _OsdLayer = v;
        }
        View _OsdLayer;

        public void AddRightChListDescriptionFrame(View v)
        {
            _RightDescriptionFrame = v;
            FrameworkConverter.GridAdd(_Layout, v, 3, 0);
        }

        public void RemoveRightChListDescriptionFrame(View v)
        {
            _Layout.Children.Remove(v);
            if (_RightDescriptionFrame == v)
                _RightDescriptionFrame = null;
        }

        /// <summary>
        /// The radio screen over the menu needs at least this height in portrait.
        /// </summary>
        public void OnRadioOnTopMinHeightChange(double h)
        {
            _RadioOnTopMinHeight = h;
            UpdateSizes();
        }

        /// <summary>
        /// The container paints the gradient behind the menu and the OSD together.
        /// </summary>
        public void SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType type, bool force)
        {
            if (_Background == null)
            {
                _Background = new MyViews.NativeGradientBackground();
                Grid.SetColumnSpan(_Background, 4);
                Grid.SetRowSpan(_Background, 2);
                _Layout.Children.Insert(0, _Background);
            }
            _Background.SetBackgroundType(type, force);
        }
        MyViews.NativeGradientBackground _Background;
    }
}

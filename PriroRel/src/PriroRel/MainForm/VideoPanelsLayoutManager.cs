/*
 * Places video playback views on screen. The main view fills the video area, and every other view
 * becomes a picture-in-picture (PIP) panel: a fixed 16:9 box stacked upward from the bottom-right
 * corner by its index. The base class holds the panel registry and the margin arithmetic. One
 * subclass keeps all panels and the menu/OSD layout in one grid cell and treats child order as the
 * index; the other splits main and PIP views into two grids layered around the menu/OSD layout.
 * Callers register a view with SetupVideoPanel, change its role with SetVideoPanelIndex and
 * release it with RemoveVideoPanel, and ResizeVideoPanels reapplies every margin. The TV-position
 * methods lend the main view to another grid and hide the OSD until reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriroRel.MainForm
{
    using ProgSharedRes;
    using UIC.LeftMenuPages.TopMenu;
    using UIC.PlatformDepended;
    using static UIC.UIManager.PlaybackPanelManager;

    using PriroRel.UIElements;
    using Xamarin.Forms;
    using B = PriroRel.MainForm.PanelsLayoutManagerForms;
    using L = UIC.Layouts;
    using M = UIC.LeftMenuPages;
    using H = UIC.Helpers;
    using UIC.Layouts;
    using UIC;
    using static PriroRel.MainForm.LeftMenuAndOsdLayoutManager;
    using CPC;

    public class VideoPanelsLayoutManagerBase : PriroRel.UIEpg.EpgGridPanelTV.ITvPosition
    {
        public UIC.AppWindows.AppWindow OwnerAppWindow;
        /// <summary>
        /// PIP box height as a fraction of screen height; PIP_FixedRatio then gives the width.
        /// </summary>
        protected const double PIP_Scale = 0.22;
        protected const double PIP_FixedRatio = 16.00 / 9.00;
        /// <summary>
        /// Gap kept below the PIP stack, also as a fraction of screen height.
        /// </summary>
        protected const double PIP_BottomPadding = 0.22;
        /// <summary>
        /// Hidden while the main view is lent out through ITvPosition_Set, and shown again by
        /// ITvPosition_Reset.
        /// </summary>
        protected Xamarin.Forms.View _OsdParentPanel = null;
        /// <summary>
        /// When set, the subclasses append views to this stack instead of their grids and skip all
        /// index handling.
        /// </summary>
        protected Xamarin.Forms.StackLayout _AdditionVideoLayout = null;

        protected Xamarin.Forms.Color _MainVideoPanelColor = ProgSharedRes.MyColors.Black;

        /// <summary>
        /// Every registered view in registration order. The grids' child order decides which view
        /// is main, not this list.
        /// </summary>
        internal List<Xamarin.Forms.View> _VideoPanels = new List<Xamarin.Forms.View>();

        public VideoPanelsLayoutManagerBase(UIC.AppWindows.AppWindow w)
        {
            OwnerAppWindow = w;
        }

        /// <summary>
        /// Vertical gap between neighbouring PIP boxes.
        /// </summary>
        protected double PIP_Spacing
        {
            get
            {
                return Dimentions.VerticalDivForElements;
            }
        }

        /// <summary>
        /// Right margin of PIP boxes: half the vertical groups divider.
        /// </summary>
        protected double PIP_RightPadding
        {
            get
            {
                return Dimentions.VerticalGroupsDiv / 2;
            }
        }

        /// <summary>
        /// Base version returns the first registered view, or null when none is registered.
        /// </summary>
        internal virtual Xamarin.Forms.View ViewVideoPanelForWindowDeltaSize()
        {
            if (_VideoPanels.Count == 0)
                return null;
            return _VideoPanels[0];
        }
        /// <summary>
        /// Sets the margin that places a view inside a full-screen cell, and index 0 gets no
        /// margin. For index n, the top margin is screen height minus the bottom pad, minus
        /// VerticalGroupsDiv, minus n steps of (box height + PIP_Spacing); the bottom margin fills
        /// the rest under the box. Example: a 1920×1080 screen with PIP_Spacing 8 and
        /// VerticalGroupsDiv 16 gives a 237.6×422.4 box. Index 1 then gets left 1489.6, top 580.8,
        /// right 8 and bottom 261.6, and index 2 sits 245.6 higher.
        /// </summary>
        protected void UpdateVideoPanelPadding(View vpanel, int index)
        {
            var ds = this.OwnerAppWindow.DisplayState;
            // Main window
            double mainScreenHeightDip = ds.ScreenHeightDip;
            double mainScreenWidthDip = ds.ScreenWidthDip;
            if (index == 0)
            {
                vpanel.Margin = new Xamarin.Forms.Thickness(0);
            }
            else
            {
                // Compute for second window
                double pipScreenHeightDip = ds.ScreenHeightDip * PIP_Scale;
                double pipScreenWidthDip = pipScreenHeightDip * PIP_FixedRatio;
                double scaledBottomPad = PIP_BottomPadding * ds.ScreenHeightDip;
                double panelTop = ds.ScreenHeightDip - scaledBottomPad - (pipScreenHeightDip + PIP_Spacing) * (index) - Dimentions.VerticalGroupsDiv;
                double panelBottom = ds.ScreenHeightDip - panelTop - pipScreenHeightDip;
                vpanel.Margin = new Xamarin.Forms.Thickness(ds.ScreenWidthDip - pipScreenWidthDip - PIP_RightPadding, panelTop, PIP_RightPadding, panelBottom);
                mainScreenHeightDip = mainScreenHeightDip - vpanel.Margin.VerticalThickness;
                mainScreenWidthDip = mainScreenWidthDip - vpanel.Margin.HorizontalThickness;
            }
        }
        /// <summary>
        /// The base has no main view; the subclasses return the view that currently holds the main
        /// position.
        /// </summary>
        public virtual Xamarin.Forms.View GetMainVideoPanel()
        {
            return null;
        }
        /// <summary>
        /// Does nothing here; each subclass reapplies UpdateVideoPanelPadding to every view it
        /// holds.
        /// </summary>
        public virtual void UpdatePaddingForAllVideoPanels()
        {
        }

        /// <summary>
        /// Runs only when at least one view is registered. Any exception is logged and swallowed,
        /// so a layout failure does not reach the caller.
        /// </summary>
        public void ResizeVideoPanels()
        {
            try
            {
                if (_VideoPanels.Count > 0)
                {
                    this.UpdatePaddingForAllVideoPanels();
                }
            }
            catch (Exception ex)
            {
                CPC.UILog.Log("ResizeVideoPanels crash! " + ex.ToString());
            }
        }
        /// <summary>
        /// The virtual members from here down do nothing in the base; the subclasses supply the
        /// behaviour.
        /// </summary>
        public virtual void SetupVideoPanel(View v, int index, IPlaybackPanelBase vw)
        {
        }

        public virtual void SetMainVideoPanelColor(Color c)
        {
        }

        public virtual void SetVideoPanelIndex(View v, int index, IPlaybackPanelBase vw, bool isCreate)
        {
        }

        public virtual void RemoveVideoPanel(View v)
        {
        }

        public virtual void ITvPosition_Set(Grid parent)
        {
        }

        public virtual void ITvPosition_Reset()
        {
        }
    }
    /// <summary>
    /// Keeps the menu/OSD layout and every video view in one cell of VideoPanelsParent, with child
    /// order deciding the role. A view made main is lowered to position 0, with the menu/OSD layout
    /// just above it at position 1, so positions above 1 map to PIP index position minus 1. Each
    /// view placed in the grid is also mapped to its playback API for touch and context-menu hit
    /// tests.
    /// </summary>
    class VideoPanelsLayoutManagerWithLowChild : VideoPanelsLayoutManagerBase
    {
        private LeftMenuAndOsdLayoutManager _LeftMenuAndOsdLayoutManager;
        /// <summary>
        /// Falls back to the shared grid when no view is registered, so callers still get a view to
        /// measure.
        /// </summary>
        internal override View ViewVideoPanelForWindowDeltaSize()
        {
            if (_VideoPanels.Count == 0)
                return this.VideoPanelsParent;
            return _VideoPanels[0];
        }

        Xamarin.Forms.Grid VideoPanelsParent = new DefaultFrameworkGrid(nameof(VideoPanelsParent));
        /// <summary>
        /// Links each view in VideoPanelsParent to its playback API; FindPipGraph reads graph IDs
        /// through it.
        /// </summary>
        private Dictionary<View, IPlaybackPanelBase> _ViewToApi = new Dictionary<View, IPlaybackPanelBase>();

        /// <summary>
        /// Builds a single-cell grid, puts the menu/OSD layout in it first, and places the grid in
        /// the root layout's video row. Views added later share that cell.
        /// </summary>
        public VideoPanelsLayoutManagerWithLowChild(PanelsLayoutManagerForms pl) : base(pl.OwnerAppWindow)
        {
            _OsdParentPanel = pl._OsdParentPanel.Root2;
            _LeftMenuAndOsdLayoutManager = pl._LeftMenuAndOsdLayoutManager;
            // For Osd
            VideoPanelsParent.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Star
            });
            VideoPanelsParent.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Star
            });
            FrameworkConverter.GridAdd(VideoPanelsParent, pl._LeftMenuAndOsdLayoutManager.LeftMenuAndOsdLayout, 0, 0);
            // For Forms
            FrameworkConverter.GridAdd(pl.RootLayout, VideoPanelsParent, 0, PanelsLayoutManagerForms.RootLayoutVideoRowIndex);
        }

        public override void SetVideoPanelIndex(View v, int index, IPlaybackPanelBase vw, bool isCreate)
        {
            if (_AdditionVideoLayout != null)
                return;
            View vpanel = v;
            // The view's grid position, reduced by one above 1 because the menu/OSD layout sits at
            // position 1 once a main view has been lowered.
            int prevIndex = VideoPanelsParent.Children.IndexOf(vpanel);
            if (prevIndex > 1)
                prevIndex--;

            // Lower VideoPanel
            if (index != prevIndex)
            {
                // Lowering the menu/OSD layout first and the view second leaves the view at
                // position 0 with the menu/OSD layout right above it. A move to a PIP index needs
                // no reordering, since the margin alone places the view.
                if (index == 0)
                {
                    FrameworkConverter.GridLowerChild(VideoPanelsParent, _LeftMenuAndOsdLayoutManager.LeftMenuAndOsdLayout);
                    FrameworkConverter.GridLowerChild(VideoPanelsParent, vpanel);
                }
            }

            // Calculate current index
            if (vpanel.Margin.Top == 0)
                prevIndex = 0;
            else
            {
                double pipScreenHeightDip = OwnerAppWindow.DisplayState.ScreenHeightDip * PIP_Scale;
                double pipScreenWidthDip = pipScreenHeightDip * PIP_FixedRatio;
                double scaledBottomPad = PIP_BottomPadding * OwnerAppWindow.DisplayState.ScreenHeightDip;
                // The index last applied is read back from the stored margin by inverting the
                // bottom-margin formula of UpdateVideoPanelPadding. A zero top margin, checked
                // above, means main. With the numbers from there, a bottom of 261.6 gives (261.6 −
                // 237.6 + 1) / 245.6 ≈ 0.10; that truncates to 0, plus 1 gives index 1. A bottom
                // of 507.2 gives 1.10, so index 2.
                prevIndex = (int)((((vpanel.Margin.Bottom) - scaledBottomPad + 1) / (pipScreenHeightDip + PIP_Spacing))) + 1;
            }


            // An unchanged index skips the update. On creation the update still runs, so the PIP
            // state and margin are applied at least once.
            if (prevIndex == index && !isCreate)
                return;
            // Tells the playback view whether it now plays as main (true) or as a PIP.
            vw.UpdatePipstate(index == 0);
            // Video background color
            if (index == 0)
            {
                vpanel.InputTransparent = false;
                if (VideoPanelsParent == null)
                    vpanel.BackgroundColor = _MainVideoPanelColor;


            }
            else
            {
                vpanel.InputTransparent = false;
                if (VideoPanelsParent == null)
                    vpanel.BackgroundColor = MyColors.Transparent;
            }
            UpdateVideoPanelPadding(vpanel, index);
        }

        /// <summary>
        /// Uses the child position in the grid as the index, so the lowest panel (position 0) fills
        /// the screen. Children that are not panels, such as the menu layout, are skipped; positions
        /// above 1 count one less, as in SetVideoPanelIndex.
        /// </summary>
        public override void UpdatePaddingForAllVideoPanels()
        {
            Grid vparent = VideoPanelsParent;
            for (int i = 0; i < vparent.Children.Count; i++)
            {
                var c = vparent.Children[i];
                var panelIndex = _VideoPanels.IndexOf(c);
                if (panelIndex >= 0)
                    UpdateVideoPanelPadding(c, i > 1 ? i - 1 : i);
            }
        }
        /// <summary>
        /// Returns whatever child sits at grid position 0, which is where SetVideoPanelIndex lowers
        /// the main view.
        /// </summary>
        public override View GetMainVideoPanel()
        {
            if (_VideoPanels.Count > 0)
            {
                Grid vparent = VideoPanelsParent;
                if (vparent != null)
                {
                    return vparent.Children[0];
                }
            }
            return null;
        }
        /// <summary>
        /// Drops the view from the registry and the API map, then from whichever container
        /// SetupVideoPanel put it in.
        /// </summary>
        public override void RemoveVideoPanel(View v)
        {
            _VideoPanels.Remove(v);
            try
            {
                _ViewToApi.Remove(v);
            }
            catch { }
            if (_AdditionVideoLayout!=null)
               _AdditionVideoLayout.Children.Remove(v);
            else 
                VideoPanelsParent.Children.Remove(v);
        }

        /// <summary>
        /// Registers a view and positions it. With an additional layout the view is only appended
        /// there and gets no API mapping, so hit tests never see it. Otherwise it joins the shared
        /// cell and SetVideoPanelIndex runs with isCreate, so role and margin are applied even when
        /// the read-back index already matches. Only after that is the view mapped to its API.
        /// </summary>
        public override void SetupVideoPanel(View v, int index, IPlaybackPanelBase vw)
        {
            v.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            v.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            _VideoPanels.Add(v);
            if (_AdditionVideoLayout != null)
            {
                v.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                v.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                _AdditionVideoLayout.Children.Add(v);
                return;
            }
            FrameworkConverter.GridAdd(VideoPanelsParent, v, 0, 0);
            this.SetVideoPanelIndex(v, index, vw, true);
            _ViewToApi[v] = vw;
        }

        /// <summary>
        /// The colour is set on the shared grid, so it shows behind the views.
        /// </summary>
        public override void SetMainVideoPanelColor(Color c)
        {
            _MainVideoPanelColor = c;
            if (VideoPanelsParent != null)
            {
                VideoPanelsParent.BackgroundColor = c;
            }
            else
            {
                var mainPanel = GetMainVideoPanel();
                if (mainPanel != null)
                    mainPanel.BackgroundColor = c;
            }
        }

        /// <summary>
        /// Hit-tests PIP views. It skips any view whose graph is the current graph, and returns the
        /// graph ID of the first other mapped view, in dictionary order, whose Bounds contain the
        /// point. Bounds are in the parent grid's coordinates, so x and y must be too. Returns
        /// GraphID.Invalid with a null panel when there is no current graph or nothing is hit.
        /// </summary>
        private BaseEngine.GraphID FindPipGraph(double x, double y, out View panel)
        {
            panel = null;
            var currGraph = CPC.Engines.Main.GetCurrentGraph();
            if (currGraph != null)
            {
                var currGid = currGraph.ID;
                foreach (var p in _ViewToApi)
                {
                    var gid = p.Value.GetGraphID();
                    if (gid.CompareTo(currGid) == 0)
                        continue;

                    if (p.Key.Bounds.Contains(x, y))
                    {
                        panel = p.Key;
                        gid = p.Value.GetGraphID();
                        return gid;
                    }
                }
            }
            return BaseEngine.GraphID.Invalid();
        }
        /// <summary>
        /// On the Pro4 platform a touch is never treated as a PIP selection. Elsewhere, a touch on
        /// a non-current PIP selects its graph and returns true.
        /// </summary>
        public bool TryTouchToPip(double x, double y)
        {
            if (CPC.Customization.GlobalCPC.CpcPlatform == CPC.Customization.ECpcPlatform.Pro4)
                return false;
            View selectPanel;
            var gid = FindPipGraph(x, y, out selectPanel);
            if (gid.IsInvalid)
                return false;
            CPC.Engines.Main.GetGraph(gid).Select();
            return true;
        }
        /// <summary>
        /// Returns false only when the grid has no children; otherwise it returns true. A hit on a
        /// PIP opens the PIP menu for that graph, and any other point opens the normal menu for the
        /// current graph. The menu is anchored to child 0.
        /// </summary>
        public bool TryOpenContextMenu(double x, double y)
        {
            if (VideoPanelsParent.Children.Count == 0)
                return false; // Processing double click if not valid play
            View selectPanel;
            var gid = FindPipGraph(x, y, out selectPanel);
            bool isPip = !gid.IsInvalid;

            var w = this._LeftMenuAndOsdLayoutManager.OwnerAppWindow;

            if (gid.IsInvalid)
            {
                gid = BaseEngine.GraphID.Current();
            }
            var m = isPip ?
                ProgDvbVideoContextMenu.CreatePip(w, gid) :
                ProgDvbVideoContextMenu.Create(w, gid);
            Menus.ShowContextMenu(m, w, gid, VideoPanelsParent.Children[0], x, y);
            return true;
        }

        /// <summary>
        /// The view taken out of VideoPanelsParent by ITvPosition_Set; null while the main view is
        /// in its normal place.
        /// </summary>
        View _LastTVView;
        /// <summary>
        /// Lends the main view to grid vg. The first call removes the main view from
        /// VideoPanelsParent, tells the platform window about the new parent, adds the view to vg
        /// filling it, and records it. The OSD is then hidden even if no main view was found. Later
        /// calls only move the recorded view from its current grid to vg, and return before the OSD
        /// step.
        /// </summary>
        public override void ITvPosition_Set(Grid vg)
        {
            if (_LastTVView != null)
            {
                ((Grid)_LastTVView.Parent).Children.Remove(_LastTVView);
                vg.Children.Add(_LastTVView);
                return;
            }
            else
            {
                // Try find video panel
                var mainPanel = GetMainVideoPanel();
                if (mainPanel != null)
                {
                    OwnerAppWindow.PlatformDependedWindowApi.IAppMainWindow_TvParentXamarinFormsView(vg);
                    VideoPanelsParent.Children.Remove(mainPanel);
                    _LastTVView = mainPanel;
                    _LastTVView.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                    _LastTVView.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                    vg.Children.Add(_LastTVView);
                }
            }
            if (_OsdParentPanel != null)
                _OsdParentPanel.IsVisible = false;
        }

        /// <summary>
        /// Shows the OSD and reinserts a lent view at position 0, which makes it main again. The
        /// record is cleared either way, so the next ITvPosition_Set starts from scratch.
        /// </summary>
        public override void ITvPosition_Reset()
        {
            if (_OsdParentPanel != null)
                _OsdParentPanel.IsVisible = true;
            if (_LastTVView != null)
            {
                ((Grid)_LastTVView.Parent).Children.Remove(_LastTVView);
                VideoPanelsParent.Children.Insert(0, _LastTVView);
            }
            _LastTVView = null;
        }
    }
    /// <summary>
    /// Keeps the main view and the PIP views in separate single-cell grids. The main view is the
    /// first child of MainVideoParent, and PIP views share PipVideoPanelsParent, where a PIP's
    /// index is its child position plus 1.
    /// </summary>
    class VideoPanelsLayoutManagerForMaui : VideoPanelsLayoutManagerBase
    {
        private View _LastTVView;
        internal override View ViewVideoPanelForWindowDeltaSize()
        {
            // The main grid stands for the video area here, even when it is empty.
            return this.MainVideoParent;
        }

        Xamarin.Forms.Grid MainVideoParent = new DefaultFrameworkGrid("MainVideoPanelsParent");
        Xamarin.Forms.Grid PipVideoPanelsParent = new DefaultFrameworkGrid("PipVideoPanelsParent");
        /// <summary>
        /// The three grids share one cell of the root layout's video row. Added in this order, the
        /// main video is drawn lowest, the menu/OSD layout over it, and the PIP grid on top.
        /// </summary>
        public VideoPanelsLayoutManagerForMaui(PanelsLayoutManagerForms pl) : base(pl.OwnerAppWindow)
        {
            _OsdParentPanel = pl._OsdParentPanel.Root2;
            MainVideoParent.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Star
            });
            MainVideoParent.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Star
            });

            PipVideoPanelsParent.RowDefinitions.Add(new RowDefinition
            {
                Height = GridLength.Star
            });
            PipVideoPanelsParent.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Star
            });


            FrameworkConverter.GridAdd(pl.RootLayout, MainVideoParent, 0, PanelsLayoutManagerForms.RootLayoutVideoRowIndex);
            FrameworkConverter.GridAdd(pl.RootLayout, pl._LeftMenuAndOsdLayoutManager.LeftMenuAndOsdLayout, 0, PanelsLayoutManagerForms.RootLayoutVideoRowIndex);
            FrameworkConverter.GridAdd(pl.RootLayout, PipVideoPanelsParent, 0, PanelsLayoutManagerForms.RootLayoutVideoRowIndex);
        }
        /// <summary>
        /// Swaps panels between the main and PIP grids. Only creation or a change in main or PIP role
        /// triggers an update; moving between PIP indices only forces a layout.
        /// </summary>
        public override void SetVideoPanelIndex(View v, int index, IPlaybackPanelBase vw, bool isCreate)
        {
            if (_AdditionVideoLayout != null)
                return;
            bool wasUpdated = false;
            // The current main view, or null when the main grid is empty.
            var mainPanel = MainVideoParent.Children.Count > 0 ? MainVideoParent.Children[0] : null;
            if (index == 0)
            {
                // Promoting a view replaces the main grid's content. The previous main view, if
                // any, moves to the PIP grid and takes its child position there plus 1 as its
                // index.
                if (mainPanel != v)
                {
                    MainVideoParent.Children.Clear();
                    FrameworkConverter.GridAdd(MainVideoParent, v, 0, 0);
                    if (mainPanel != null)
                        FrameworkConverter.GridAdd(PipVideoPanelsParent, mainPanel, 0, 0);
                    wasUpdated = true;
                    this.UpdateVideoPanelPadding(v, 0);
                    if (mainPanel != null)
                        this.UpdateVideoPanelPadding(mainPanel, PipVideoPanelsParent.Children.IndexOf(mainPanel) + 1);
                }

            }
            else
            {
                // Demoting the main view leaves the main grid empty until another view is
                // promoted.
                if (mainPanel == v)
                {
                    MainVideoParent.Children.Clear();
                    FrameworkConverter.GridAdd(PipVideoPanelsParent, v, 0, 0);
                    wasUpdated = true;
                    this.UpdateVideoPanelPadding(v, index);
                }
            }
            // On creation the PIP state and margins are applied at least once.
            if (isCreate && !wasUpdated)
            {
                wasUpdated = true;
                this.UpdateVideoPanelPadding(v, index);
            }
            if (wasUpdated)
            {
                vw.UpdatePipstate(index == 0);
                // Video background color
                if (index == 0)
                {
                    v.InputTransparent = false;
                    if (MainVideoParent == null)
                        v.BackgroundColor = _MainVideoPanelColor;


                }
                else
                {
                    v.InputTransparent = false;
                    if (MainVideoParent == null)
                        v.BackgroundColor = MyColors.Transparent;
                }
            }
            // Forces layout on the PIP grid's parent whether or not anything moved, so a move
            // between PIP indices still redraws.
            FrameworkConverter.ForceLayout(this.PipVideoPanelsParent.Parent as View);
        }

        /// <summary>
        /// The main view gets index 0 and PIP child i gets i + 1, so two PIPs take indices 1 and 2
        /// and stack upward from the bottom-right. Children not in the registry are skipped.
        /// </summary>
        public override void UpdatePaddingForAllVideoPanels()
        {
            Grid vparent = PipVideoPanelsParent;
            if (MainVideoParent.Children.Count > 0)
                UpdateVideoPanelPadding(MainVideoParent.Children[0], 0);
            for (int i = 0; i < vparent.Children.Count; i++)
            {
                var c = vparent.Children[i];
                var panelIndex = _VideoPanels.IndexOf(c);
                if (panelIndex >= 0)
                    UpdateVideoPanelPadding(c, i + 1);
            }
        }
        /// <summary>
        /// Returns the first child of the main grid, or null when the grid is empty.
        /// </summary>
        public override View GetMainVideoPanel()
        {
            if (MainVideoParent.Children.Count > 0)
            {
                Grid vparent = MainVideoParent;
                if (vparent != null)
                {
                    return vparent.Children[0];
                }
            }
            return null;
        }
        /// <summary>
        /// This class keeps no API map. The view is removed from the main grid if it is there, and
        /// otherwise from the PIP grid.
        /// </summary>
        public override void RemoveVideoPanel(View v)
        {
            _VideoPanels.Remove(v);
            if (_AdditionVideoLayout != null)
                _AdditionVideoLayout.Children.Remove(v);
            else if (MainVideoParent.Children.IndexOf(v) >= 0)
                MainVideoParent.Children.Remove(v);
            else
                PipVideoPanelsParent.Children.Remove(v);
        }

        /// <summary>
        /// Puts the view in the main or PIP grid according to index, then lets SetVideoPanelIndex
        /// finish with isCreate. If the main grid already held a view, that call sorts out which
        /// one stays main.
        /// </summary>
        public override void SetupVideoPanel(View v, int index, IPlaybackPanelBase vw)
        {
            v.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            v.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
            _VideoPanels.Add(v);
            if (_AdditionVideoLayout != null)
            {
                v.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                v.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                _AdditionVideoLayout.Children.Add(v);
                return;
            }
            if (index == 0)
                FrameworkConverter.GridAdd(MainVideoParent, v, 0, 0);
            else
                FrameworkConverter.GridAdd(PipVideoPanelsParent, v, 0, 0);
            this.SetVideoPanelIndex(v, index, vw, true);
        }

        /// <summary>
        /// The colour is set on the main grid, so it shows behind the main view.
        /// </summary>
        public override void SetMainVideoPanelColor(Color c)
        {
            _MainVideoPanelColor = c;
            if (MainVideoParent != null)
            {
                MainVideoParent.BackgroundColor = c;
            }
            else
            {
                var mainPanel = GetMainVideoPanel();
                if (mainPanel != null)
                    mainPanel.BackgroundColor = c;
            }
        }
        /// <summary>
        /// Works as in the single-grid class, except the main view is removed only if it is still
        /// in the main grid. The first call lends the view to vg and hides the OSD; later calls
        /// move the lent view and return early.
        /// </summary>
        public override void ITvPosition_Set(Grid vg)
        {
            if (_LastTVView != null)
            {
                ((Grid)_LastTVView.Parent).Children.Remove(_LastTVView);
                vg.Children.Add(_LastTVView);
                return;
            }
            else
            {
                // Try find video panel
                var mainPanel = GetMainVideoPanel();
                if (mainPanel != null)
                {
                    OwnerAppWindow.PlatformDependedWindowApi.IAppMainWindow_TvParentXamarinFormsView(vg);
                    if (MainVideoParent.Children.IndexOf(mainPanel) >= 0)
                        MainVideoParent.Children.Remove(mainPanel);
                    _LastTVView = mainPanel;
                    _LastTVView.VerticalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                    _LastTVView.HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand;
                    vg.Children.Add(_LastTVView);
                }
            }
            if (_OsdParentPanel != null)
                _OsdParentPanel.IsVisible = false;
        }

        /// <summary>
        /// Clears the main grid before putting the lent view back. A view promoted to main in the
        /// meantime is dropped from the grid, though it stays in the registry.
        /// </summary>
        public override void ITvPosition_Reset()
        {
            if (_OsdParentPanel != null)
                _OsdParentPanel.IsVisible = true;
            if (_LastTVView != null)
            {
                ((Grid)_LastTVView.Parent).Children.Remove(_LastTVView);
                MainVideoParent.Children.Clear();
                FrameworkConverter.GridAdd(MainVideoParent, _LastTVView, 0, 0);
            }
            _LastTVView = null;
        }
    }
}

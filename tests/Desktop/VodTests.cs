/*
 * Tests of the VOD film grid: its layout in rows, keyboard movement, the empty placeholder,
 * playing and locking films, and its focus. `WithGrid` opens the VOD node from the channel list,
 * selects and focuses the first film, runs the test body, and then restores the cyclic-moving
 * option and leaves through `LeaveGrid`. The `Grid` property looks up the current `VodPanel`'s
 * view on every read, so it returns null once the panel has gone. The tests depend on the sample
 * data holding 10 films.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PriroRel.MyViews;
using PriroRel.PlaybackUI;
using PriroRel.VideoPanels.VODui;
using PriroRelDesktop;
using UIC;
using UIC.Actions;
using UIC.AppWindows;
using UIC.UIManager;
using VOD;
using Xamarin.Forms;
using Xunit;

namespace Tests.Desktop
{
    [Collection(DesktopApp.COLLECTION)]
    public class VodTests
    {
        readonly DesktopApp App;

        public VodTests(DesktopApp app)
        {
            App = app;
            app.UseData();
        }

        VodFilmsOverListView Grid
        {
            // The `as` cast gives null when the video panel is not a VOD panel; tests use this to
            // check that the grid has closed.
            get { return App.OnUi(() => (App.Host.Window.VideoPanelManager.VideoPanel as VodPanel)?.View); }
        }

        /// <summary>
        /// Opens the VOD node with the first film selected and the grid in focus; the test runs,
        /// then the first channel plays again with no VOD panel.
        /// </summary>
        void WithGrid(System.Action<VodFilmsOverListView> test)
        {
            // `Options.bCyclicMoving` is static and some tests change it, so its value is saved
            // here and restored in the finally block.
            bool cyclic = Options.bCyclicMoving;
            App.TapInChannelList("VOD");
            try
            {
                // The view is read once and captured, so the test body works on this grid even
                // after the panel changes.
                var g = Grid;
                // The first film is selected before the focus is requested, so the grid takes the
                // focus with item 0 current.
                App.OnUi(() => { g.IVodCollectionModelView_SetFocusItem(0); g.IVodCollectionModelView_RequestFucus(); return 0; });
                App.Host.WaitIdle();
                test(g);
            }
            finally
            {
                Options.bCyclicMoving = cyclic;
                LeaveGrid();
            }
        }

        void LeaveGrid()
        {
            // The panel mode is set to None first to close the VOD panel, then News 24 is played,
            // then the normal TV mode is shown again.
            App.OnUi(() => { App.Host.Window.VideoPanelManager.SetMode(EVideoPanelMode.None, null); return 0; });
            App.TapInChannelList("News 24");
            App.OnUi(() => { App.Host.Window.VideoPanelManager.SetMode(EVideoPanelMode.TVNormal, null); return 0; });
            App.Host.WaitIdle();
        }

        int Selected(VodFilmsOverListView g)
        {
            // Returns the grid's focused index, read on the UI thread.
            return App.OnUi(() => g.IVodCollectionModelView_GetFocusIndex());
        }

        [Fact]
        public void GridHasTheFocusOnceTheMenuHidesOverIt()
        {
            var h = App.Host;
            try
            {
                // The channel list's Back goes to the main menu, which takes the focus, then hides.
                App.Do("Menu", "tap Channels", "tap VOD", "Back", "Back");
                Assert.False(h.Window.LeftMenuPanelManager.IsMenuShown);
                Assert.NotNull(Grid);
                // `Same` checks that the focus manager holds this very grid instance, not merely
                // that something is focused.
                Assert.Same(Grid, App.OnUi(() => h.Window.FocusManager.Focused));
            }
            finally
            {
                LeaveGrid();
            }
        }

        /// <summary>
        /// The width of the main picture as last laid out: 1 without a picture.
        /// </summary>
        int PictureWidth()
        {
            // Waiting first makes sure the last layout pass has run before its width is read.
            App.Host.WaitIdle();
            return App.OnUi(() =>
            {
                // Reads the private `_PlaybackViewPlace` grid of the main playback panel through
                // reflection.
                var place = (Grid)typeof(TvPlaybackPanel).GetField("_PlaybackViewPlace", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PlaybackPanelManager._m.MainPanel);
                // `Single` throws unless the place holds exactly one native surface view, whose
                // last laid-out width is returned.
                return ((NativeSurfaceView.SurfaceApi)place.Children.OfType<NativeSurfaceView>().Single().GetAPI()).LastLayout.Width;
            });
        }

        [Fact]
        public void FilmWithAMissingFileDoesNotKeepThePreviousFilmsPicture()
        {
            var h = App.Host;
            // The catalogue's current text is kept so that the finally block can restore it after
            // a line is appended.
            string cat = Path.Combine(Tools.MyFolders.GetDataPath().GetPath(), "vod.txt"), was = File.ReadAllText(cat);
            // Adds a film entry whose media file does not exist in the data folder.
            File.AppendAllText(cat, "Lost film;Media/lost.ts;;No file\n");
            try
            {
                WithGrid(g =>
                {
                    Assert.True(h.Tap("Evening film"));
                    // A width above 1 shows the first film's picture is being laid out.
                    Assert.True(PictureWidth() > 1);
                    App.TapInChannelList("VOD");
                    Assert.True(h.Tap("Lost film"));
                    // A width of 1 after the missing film shows the previous picture was dropped.
                    Assert.Equal(1, PictureWidth());
                });
            }
            finally
            {
                File.WriteAllText(cat, was);
            }
        }

        [Fact]
        public void VodNodeShowsTheFilmsInRowsAndAnEmptyListItsPlaceholder()
        {
            WithGrid(g =>
            {
                // The column count is a static on the raw view, and the count of 10 comes from the
                // sample catalogue.
                int cols = VodFilmsListViewItemsRawView.g_ColumnsCount, n = g.IVodCollectionModelView_GetCount();
                Assert.Equal(10, n);
                Assert.InRange(cols, 1, 8);
                // Builds one list per row cell: each cell's `StackLayout` holds one
                // `NativeStackLayout` per film, and the first `Label` in each gives the film's
                // name.
                var rows = App.OnUi(() => ((ITemplatedItemsView<Cell>)g).TemplatedItems.Cast<ViewCell>().Select(c => ((StackLayout)c.View).Children.Select(v => ((PriroRel.MyViews.NativeStackLayout)v).Children.OfType<Label>().First().Text).ToList()).ToList());
                // Rounds up, for example `n`=10 and `cols`=4 give (10+3)/4 = 3 rows.
                Assert.Equal((n + cols - 1) / cols, rows.Count);
                for (int i = 0; i < n; i++)
                    Assert.Equal(g.IVodCollectionModelView_GetItem(i).Name, rows[i / cols][i % cols]);
                Assert.Contains("CaptionLabel \"Harbour\"", App.Screen());
                // Replacing the films with an empty list should show the `"No films"` placeholder.
                App.OnUi(() => { g.IVodCollectionModelView_ApplyList(true, new List<VodNode>(), 0); return 0; });
                App.Host.WaitIdle();
                Assert.Contains("DescriptionLabel \"No films\"", App.Screen());
                // Enter with nothing selected plays nothing: the emptied grid keeps the focus, so
                // the key goes to it.
                Assert.Same(g, App.OnUi(() => App.Host.Window.FocusManager.Focused));
                // The current channel is kept so the test can check that Enter switched nothing.
                var ch = CPC.Engines.Main.GetCurrentGraph().m_Channel;
                App.Host.Key(MyKeycode.Enter);
                App.Host.WaitIdle();
                Assert.Same(ch, CPC.Engines.Main.GetCurrentGraph().m_Channel);
            });
        }

        [Fact]
        public void ArrowsAndPagesMoveThroughTheFilmsWrappingWhenCyclicAndBackLeaves()
        {
            var h = App.Host;
            WithGrid(g =>
            {
                // A 2000-pixel width gives at least 3 columns, so moves within a row and moves
                // between rows can be told apart.
                h.Resize(2000, DesktopHost.HEIGHT);
                h.WaitIdle();
                int cols = VodFilmsListViewItemsRawView.g_ColumnsCount;
                Assert.True(cols >= 3, cols.ToString());
                Options.bCyclicMoving = false;
                h.Key(MyKeycode.DirLeft);
                h.WaitIdle();
                // With cyclic moving off, Left on the first film stays at index 0.
                Assert.Equal(0, Selected(g));
                h.Key(MyKeycode.DirRight);
                h.WaitIdle();
                Assert.Equal(1, Selected(g));
                h.Key(MyKeycode.DirDown);
                h.WaitIdle();
                // Down moves one whole row, from index 1 to `1+cols`.
                Assert.Equal(1 + cols, Selected(g));
                h.Key(MyKeycode.PageUp);
                h.WaitIdle();
                Assert.Equal(1, Selected(g));
                // A page down past the end comes back row by row to the last row with this column.
                h.Key(MyKeycode.PageDown);
                h.WaitIdle();
                // For example, with 4 columns, (9-1)/4*4 = 8, so the selection ends at index 9,
                // the last film in column 1.
                Assert.Equal(1 + (9 - 1) / cols * cols, Selected(g));
                Options.bCyclicMoving = true;
                h.Key(MyKeycode.PageUp);
                h.WaitIdle();
                h.Key(MyKeycode.DirLeft);
                h.WaitIdle();
                h.Key(MyKeycode.DirLeft);
                h.WaitIdle();
                // With cyclic moving on, Left from index 0 wraps to the end of the first row; for
                // example, 3 when there are 4 columns.
                Assert.Equal(cols - 1, Selected(g));
                h.Key(MyKeycode.DirRight);
                h.WaitIdle();
                // Right from the row's last column wraps back to index 0.
                Assert.Equal(0, Selected(g));
                // A narrow window still has one column: Down moves a film at a time.
                h.Resize(50, DesktopHost.HEIGHT);
                h.WaitIdle();
                Assert.Equal(1, VodFilmsListViewItemsRawView.g_ColumnsCount);
                h.Key(MyKeycode.DirDown);
                h.WaitIdle();
                Assert.Equal(1, Selected(g));
                // The default size is restored before Back, so later tests see the usual layout.
                h.Resize(DesktopHost.WIDTH, DesktopHost.HEIGHT);
                h.WaitIdle();
                // `Key` returns true when the key was handled; Back closes the VOD panel, so
                // `Grid` becomes null.
                Assert.True(h.Key(MyKeycode.Back));
                h.WaitIdle();
                Assert.Null(Grid);
            });
        }

        [Fact]
        public void EnterOrATapPlaysTheFilmAndTheContextMenuOrALongPressLocksIt()
        {
            var h = App.Host;
            WithGrid(g =>
            {
                h.Key(MyKeycode.DirRight);
                h.WaitIdle();
                // The current item after Right is film 1, the one the context menu acts on.
                VodNode film = App.OnUi(() => g.IVodContextMenuOwner_GetCurrentItem());
                Assert.True(h.Key(MyKeycode.ContextMenu));
                h.WaitIdle();
                // The context menu is captioned with the film's name and offers a `"[ ] Lock"`
                // entry.
                Assert.Contains("CaptionLabel \"" + film.Name + "\"", App.Screen());
                Assert.True(h.Tap("[ ] Lock"));
                h.WaitIdle();
                Assert.True(film.bLocked);
                h.Key(MyKeycode.Enter);
                h.WaitIdle();
                // A locked film does not start on Enter, so the playing URL is not the film's.
                Assert.NotEqual(film.Url, CPC.Engines.Main.GetCurrentGraph().m_Channel.Url);
                // The film is unlocked directly on the model, so the next Enter plays it and
                // closes the grid.
                film.bLocked = false;
                h.Key(MyKeycode.Enter);
                h.WaitIdle();
                Assert.Equal(film.Url, CPC.Engines.Main.GetCurrentGraph().m_Channel.Url);
                Assert.Null(Grid);
            });
            // A second `WithGrid` is needed because playing the film above has closed the grid.
            WithGrid(g =>
            {
                // A long press on a film opens its lock menu.
                VodNode film = App.OnUi(() => g.IVodCollectionModelView_GetItem(1));
                // `"press "` sends a long press on the item with that name.
                Assert.True(h.Input("press " + film.Name));
                h.WaitIdle();
                Assert.Contains("CaptionLabel \"" + film.Name + "\"", App.Screen());
                Assert.True(h.Tap("[ ] Lock"));
                h.WaitIdle();
                Assert.True(film.bLocked);
                // Once unlocked, a plain tap on a film plays it.
                film.bLocked = false;
                Assert.True(h.Tap("Sea"));
                h.WaitIdle();
                Assert.Equal("Sea", CPC.Engines.Main.GetCurrentGraph().m_Channel.Name);
            });
        }
    }
}

/*
 * Tests the playback panels: the main picture's native surface and how its layout follows the
 * ratio, zoom and letterbox menus and a source without a picture, pictures in picture opened from
 * the channel list's menu, swapping the main picture with a pip, switching between TV and radio,
 * the channel list preview, and subtitles. Helpers read private fields by reflection, read a
 * surface's last layout, open a row of the context menu, and open or close a second graph. Tests
 * that start a second graph call ClosePip in a finally block, so the shared app is left with one
 * graph playing the first channel. Engine and view calls run through App.OnUi.
 */
using System;
using System.Linq;
using System.Reflection;
using BaseEngine;
using ChList;
using CPC.Engines;
using PriroRel.MainForm;
using PriroRel.MyViews;
using PriroRel.PlaybackUI;
using UIC;
using UIC.Actions;
using UIC.Actions.Items;
using UIC.AppWindows;
using UIC.UIManager;
using Xamarin.Forms;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// Shares the DesktopApp fixture with the other desktop test classes, and runs serially with
    /// them.
    /// </summary>
    [Collection(DesktopApp.COLLECTION)]
    public class PlaybackTests
    {
        readonly DesktopApp App;

        /// <summary>
        /// Runs before every test, since xUnit builds a new instance for each one.
        /// </summary>
        public PlaybackTests(DesktopApp app)
        {
            App = app;
            app.UseData();
        }

        T Field<T>(object o, string name)
        {
            // Looks the private instance field up on the runtime type, so fields declared only on
            // a base type are not found; a missing name throws NullReferenceException, and a wrong
            // T throws InvalidCastException.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        MyLayoutInterfaceLayoutParams Layout(NativeSurfaceView v)
        {
            // Returns the layout parameters that the surface's API last recorded, read on the UI
            // thread.
            return App.OnUi(() => ((NativeSurfaceView.SurfaceApi)v.GetAPI()).LastLayout);
        }

        /// <summary>
        /// A row of the main picture's menu, as the ContextMenu key opens it.
        /// </summary>
        void Menu(string row)
        {
            App.Host.Key(MyKeycode.ContextMenu);
            App.Host.WaitIdle();
            // The row's text is the assertion message, so a failure names the row that was not
            // found.
            Assert.True(App.Host.Tap(row), row);
            App.Host.WaitIdle();
        }

        [Fact]
        public void MainPanelHostsTheGraphsSurfaceAndFitsRatioLetterboxAndZoomAndRebuildsTheSurface()
        {
            var h = App.Host;
            h.WaitIdle();
            // The cast throws if the main panel is not a TV panel.
            var panel = (TvPlaybackPanel)PlaybackPanelManager._m.MainPanel;
            var place = Field<Grid>(panel, "_PlaybackViewPlace");
            // Single throws unless the playback grid holds exactly one native surface.
            var surface = App.OnUi(() => place.Children.OfType<NativeSurfaceView>().Single());
            Assert.Equal(Main.GetCurrentGraph().ID.m_ID, surface.GraphID.m_ID);
            // The engine's 1280x720 picture fits the panel at 16:9.
            var p = Layout(surface);
            Assert.True(p.Width > 1);
            Assert.Equal(16.0 / 9, (double)p.Width / p.Height, 1);
            // The 16:9 width is kept as the reference for the zoom and the no-picture checks
            // below.
            int w169 = p.Width;

            Menu("Ratio 4:3");
            p = Layout(surface);
            // The aspect ratio is compared at 1 decimal place.
            Assert.Equal(4.0 / 3, (double)p.Width / p.Height, 1);
            // The subtitles keep to the picture: the 4:3 picture leaves bars at the sides.
            var sub = App.OnUi(() => Field<Grid>(panel, "_RootLayout").Children.OfType<SubtitlesView>().Single());
            Assert.True(App.OnUi(() => sub.Margin.Left) > 0);
            // The ratio goes back to 16:9 before the zoom check, which compares against w169.
            Menu("Ratio 16:9");

            // A zoom of 150 scales the surface width by 1.5; for example, 1280 becomes 1920,
            // compared at 0 decimal places.
            App.OnUi(() => { ZoomIn.SetZoom(150); return 0; });
            h.WaitIdle();
            Assert.Equal(w169 * 1.5, Layout(surface).Width, 0);
            // Back to 100, the width must equal the reference exactly.
            App.OnUi(() => { ZoomIn.SetZoom(100); return 0; });
            h.WaitIdle();
            Assert.Equal(w169, Layout(surface).Width);

            // Letterbox sets a channel zoom above 1; No letterbox returns it to 1 at 2 decimal
            // places.
            Menu("Letterbox 16:9");
            Assert.True(Layout(surface).ChannelZoom > 1);
            Menu("No letterbox");
            Assert.Equal(1, Layout(surface).ChannelZoom, 2);

            // A source without a picture shrinks the main surface to a point, kept behind.
            App.OnUi(() => UicCPCMainManager.PlayChannel(GraphID.Current(), new BaseTypes.Channel() { Name = "None", Url = "Media/none.ts" }));
            App.Host.WaitIdle();
            p = Layout(surface);
            Assert.Equal(1, p.Width);
            Assert.False(p.bNeedToForegroundInWPF);
            // Replaying the first channel restores the 16:9 width.
            App.OnUi(() => UicCPCMainManager.PlayChannel(GraphID.Current(), ChannelList._m.Channels[0]));
            App.Host.WaitIdle();
            Assert.Equal(w169, Layout(surface).Width);

            // A new receiver rebuilds the surface in the playback grid.
            App.OnUi(() => { panel.IVideoPanelOfPlayer_OnPlayerEngineConnect(EVideoPanelOfPlayerType.View, null); return 0; });
            h.WaitIdle();
            var surface2 = App.OnUi(() => place.Children.OfType<NativeSurfaceView>().Single());
            // The grid again holds exactly one surface, and it is a new instance.
            Assert.NotSame(surface, surface2);
        }

        [Fact]
        public void PipIsPlacedKeepsItsSlotOnResizeAndARecordingReddensItsBorder()
        {
            var h = App.Host;
            var w = h.Window;
            var main = Main.GetCurrentGraph().ID;
            // The channel list's menu of a channel opens it as a picture in picture.
            App.Do("Menu", "tap Channels", "DirDown", "ContextMenu", "tap Picture in picture", "Menu");
            try
            {
                Assert.Equal(2, PlaybackPanelManager._m.Count);
                // The pip is the graph whose id differs from the main one; Single throws unless
                // there is exactly one such graph.
                GraphID pip = Main.GetGraphs().Single(g => g.ID.m_ID != main.m_ID).ID;
                Assert.Equal(ChannelList._m.Channels[1], Main.GetGraph(pip).m_Channel);
                var panel = (TvPlaybackPanel)PlaybackPanelManager._m.ShowGraph(pip, false);
                var frame = Field<View>(panel, "_Frame");
                var margin = App.OnUi(() => frame.Margin);
                // The pip sits in the right half of the host, below the top edge.
                Assert.True(margin.Left > DesktopHostWidth / 2 && margin.Top > 0);
                // Resizing to 1000×600 and back must leave the pip's margin as it was.
                h.Resize(1000, 600);
                h.WaitIdle();
                h.Resize(PriroRelDesktop.DesktopHost.WIDTH, PriroRelDesktop.DesktopHost.HEIGHT);
                h.WaitIdle();
                Assert.Equal(margin, App.OnUi(() => frame.Margin));

                // The frame is cast to Frame so that its border colour can be read.
                var border = (Frame)frame;
                Assert.NotEqual(ProgSharedRes.MyColors.Red, App.OnUi(() => border.BorderColor));
                // Starts a one-minute recording of the pip into Records/pip.ts under the data
                // path; a null result fails the test.
                Assert.NotNull(App.OnUi(() => Main.GetGraph(pip).StartRecord(System.IO.Path.Combine(Tools.MyFolders.GetDataPath().GetPath(), "Records", "pip.ts"), System.TimeSpan.FromMinutes(1), CPC.Scheduler.ESchedulerCommand.Nothing)));
                h.WaitIdle();
                Assert.Equal(ProgSharedRes.MyColors.Red, App.OnUi(() => border.BorderColor));
            }
            finally
            {
                // Runs even if an assertion fails, so later tests start with one graph.
                ClosePip(main);
            }
        }

        /// <summary>
        /// News 24 again in a picture in picture, through the channel list's menu; its graph.
        /// </summary>
        GraphID OpenPip(GraphID main)
        {
            // Without DirDown the first row of the channel list is used; Single throws unless
            // exactly one graph besides main exists.
            App.Do("Menu", "tap Channels", "ContextMenu", "tap Picture in picture", "Menu");
            return Main.GetGraphs().Single(g => g.ID.m_ID != main.m_ID).ID;
        }

        /// <summary>
        /// The main graph is the main picture again, on News 24, and the others close.
        /// </summary>
        void ClosePip(GraphID main)
        {
            App.OnUi(() =>
            {
                // The main graph is selected before the others close, so the current graph is
                // never one that is being closed.
                Main.GetGraph(main).Select();
                foreach (var g in Main.GetGraphs())
                    if (g.ID.m_ID != main.m_ID)
                        g.Close();
                // The channel is replayed only when main plays another one, so a graph already on
                // channel 0 is not restarted.
                if (Main.GetGraph(main).m_Channel != ChannelList._m.Channels[0])
                    UicCPCMainManager.PlayChannel(main, ChannelList._m.Channels[0]);
                return 0;
            });
            App.Host.WaitIdle();
        }

        RadioPlaybackPanel Panel(GraphID g)
        {
            // Casts the graph's video panel; this throws InvalidCastException if the panel is of
            // another type.
            return (RadioPlaybackPanel)Main.GetVideoPanelOfPlayer(g);
        }

        /// <summary>
        /// The input line of a tap (or a touch cancelled) at the centre of the graph's picture.
        /// </summary>
        string TouchAt(GraphID g, string cancel = "")
        {
            // Bounds are read on the UI thread; callers pass " cancel" with its leading space.
            var b = App.OnUi(() => Field<View>(Panel(g), "_Frame").Bounds);
            // The centre is truncated to whole pixels, and the start equals the end, so the input
            // is a tap; for example, bounds at 800,400 sized 320×180 give "drag 960 490 960 490".
            return "drag " + (int)b.Center.X + " " + (int)b.Center.Y + " " + (int)b.Center.X + " " + (int)b.Center.Y + cancel;
        }

        [Fact]
        public void NewPipLeavesTheMainPictureCurrentAndItsMenuClosesThePip()
        {
            var h = App.Host;
            var main = Main.GetCurrentGraph().ID;
            GraphID pip = OpenPip(main);
            try
            {
                // A new pip does not become the current graph.
                Assert.Equal(main.m_ID, Main.GetCurrentGraph().ID.m_ID);
                Assert.Equal(1, Panel(pip).Index);
                // A cancelled touch on the pip leaves main current, while the menu opened next
                // closes the pip rather than the main picture.
                Assert.True(h.Input(TouchAt(pip, " cancel")));
                h.WaitIdle();
                h.Key(MyKeycode.ContextMenu);
                h.WaitIdle();
                Assert.True(h.Tap("Close"));
                h.WaitIdle();
                // GetGraph returns null for a closed graph.
                Assert.Null(Main.GetGraph(pip));
                Assert.Equal(1, PlaybackPanelManager._m.Count);
                Assert.Equal(main.m_ID, Main.GetCurrentGraph().ID.m_ID);
                // With the pip gone, main keeps index 0.
                Assert.Equal(0, Panel(main).Index);
            }
            finally
            {
                ClosePip(main);
            }
        }

        [Fact]
        public void TapOnAPipMakesItTheMainPictureAndMakeMainSwapsBack()
        {
            var h = App.Host;
            var layout = ((PanelsLayoutManagerForms)h.Window.PanelsLayout).VideoPanelsLayout;
            var main = Main.GetCurrentGraph().ID;
            GraphID pip = OpenPip(main);
            try
            {
                // The pip's margin before the swap; after the swap the main picture's frame takes
                // this same box.
                var box = App.OnUi(() => Field<View>(Panel(pip), "_Frame").Margin);
                // A full tap on the pip makes it the current graph with index 0, and its frame
                // becomes the layout's main video panel.
                Assert.True(h.Input(TouchAt(pip)));
                h.WaitIdle();
                Assert.Equal(pip.m_ID, Main.GetCurrentGraph().ID.m_ID);
                Assert.Equal(0, Panel(pip).Index);
                Assert.Same(Field<View>(Panel(pip), "_Frame"), App.OnUi(() => layout.GetMainVideoPanel()));
                Assert.Equal(1, Panel(main).Index);
                Assert.Equal(box, App.OnUi(() => Field<View>(Panel(main), "_Frame").Margin));
                // The same point is now the old main picture's box: its menu swaps it back.
                h.Key(MyKeycode.ContextMenu);
                h.WaitIdle();
                Assert.True(h.Tap("Make main"));
                h.WaitIdle();
                Assert.Equal(main.m_ID, Main.GetCurrentGraph().ID.m_ID);
                Assert.Same(Field<View>(Panel(main), "_Frame"), App.OnUi(() => layout.GetMainVideoPanel()));
                // After Make main, the pip gets its box back.
                Assert.Equal(box, App.OnUi(() => Field<View>(Panel(pip), "_Frame").Margin));
            }
            finally
            {
                ClosePip(main);
            }
        }

        [Fact]
        public void TheOpenChannelInfoAndTheCaptionFollowThePictureMadeTheMainOne()
        {
            var main = Main.GetCurrentGraph().ID;
            string other = ChannelList._m.Channels[1].Name;
            // Reads the main window's caption each time it is called, so every assertion sees the
            // current value.
            Func<string> caption = () => ((PriroRel.WPF.Code.PlatformDependedCode.WpfAppMainWindow)App.Host.Window.PlatformDependedWindowApi).Caption;
            App.WithOsdShown(() =>
            {
                try
                {
                    Assert.Equal("News 24", caption());
                    // The new picture's start shows the channel info and caption of the main picture.
                    string screen = App.Do("Menu", "tap Channels", "DirDown", "ContextMenu", "tap Picture in picture", "Menu");
                    Assert.Contains("InfoLabel \"1 News 24\"", screen);
                    Assert.Equal("News 24", caption());
                    // This point lies in the pip's box, so the tap makes channel 1 the main
                    // picture and its channel info replaces the old one.
                    screen = App.Do("drag 1133 466 1133 466");
                    Assert.Contains("InfoLabel \"2 " + other + "\"", screen);
                    Assert.DoesNotContain("InfoLabel \"1 News 24\"", screen);
                    Assert.Equal(other, caption());
                    // The point now holds the old main picture's box, so tapping it brings News 24
                    // back to the caption.
                    App.Do("drag 1133 466 1133 466");
                    Assert.Equal("News 24", caption());
                    // The caption follows each swap: after Make main it shows the other channel.
                    App.Do("ContextMenu", "tap Make main");
                    Assert.Equal(other, caption());
                    // Closing the pip leaves a single graph and the News 24 caption.
                    App.Do("drag 1133 466 1133 466", "ContextMenu", "tap Close");
                    Assert.Single(Main.GetGraphs());
                    Assert.Equal("News 24", caption());
                }
                finally
                {
                    ClosePip(main);
                }
            });
        }

        [Fact]
        public void MainPictureSwitchingBetweenTvAndRadioKeepsItsPlaceBesideAPip()
        {
            var h = App.Host;
            var layout = ((PanelsLayoutManagerForms)h.Window.PanelsLayout).VideoPanelsLayout;
            var main = Main.GetCurrentGraph().ID;
            GraphID pip = OpenPip(main);
            try
            {
                // Music Radio, then News 24 again, in the main picture.
                h.Key(MyKeycode.ChUp);
                h.WaitIdle();
                // ChUp puts the radio channel into the main graph; the same panel object stays the
                // main panel at index 0.
                Assert.False(Panel(main).IsTV());
                Assert.Same(Panel(main), PlaybackPanelManager._m.MainPanel);
                Assert.Equal(0, Panel(main).Index);
                // For radio the layout's main video panel is the panel's _RadioLayout; for TV it
                // is _Frame again.
                Assert.Same(Field<View>(Panel(main), "_RadioLayout"), App.OnUi(() => layout.GetMainVideoPanel()));
                h.Key(MyKeycode.ChDown);
                h.WaitIdle();
                Assert.True(Panel(main).IsTV());
                Assert.Equal(0, Panel(main).Index);
                Assert.Same(Field<View>(Panel(main), "_Frame"), App.OnUi(() => layout.GetMainVideoPanel()));
                // The pip keeps index 1 through both switches.
                Assert.Equal(1, Panel(pip).Index);
            }
            finally
            {
                ClosePip(main);
            }
        }

        /// <summary>
        /// The host width as a double, for the margin check of the pip.
        /// </summary>
        const double DesktopHostWidth = PriroRelDesktop.DesktopHost.WIDTH;

        [Fact]
        public void LongPressOnAPipOffersStopWhichClosesIt()
        {
            var h = App.Host;
            var main = Main.GetCurrentGraph().ID;
            // Playing into GraphID.Invalid() starts a new graph on channel 0; the returned id is
            // used as the pip.
            GraphID pip = App.OnUi(() => UicCPCMainManager.PlayChannel(GraphID.Invalid(), ChannelList._m.Channels[0]));
            h.WaitIdle();
            var b = App.OnUi(() => Field<View>(PlaybackPanelManager._m.ShowGraph(pip, false), "_Frame").Bounds);
            // The main picture takes no long press.
            Assert.False(h.Input("press 10 10"));
            h.WaitIdle();
            // Input returns whether the press was taken: true on the pip, false at 10,10 on the
            // main picture.
            Assert.True(h.Input("press " + (int)b.Center.X + " " + (int)b.Center.Y));
            h.WaitIdle();
            Assert.True(h.Tap("Stop"));
            h.WaitIdle();
            // Stop closes the pip's graph and leaves main current.
            Assert.Null(Main.GetGraph(pip));
            Assert.Equal(1, PlaybackPanelManager._m.Count);
            Assert.Equal(main.m_ID, Main.GetCurrentGraph().ID.m_ID);
        }

        [Fact]
        public void ChannelListOfTheMainMenuShowsThePictureInItsPreview()
        {
            var h = App.Host;
            var w = h.Window;
            h.WaitIdle();
            // The TV picture's view before the menu opens, tracked while the preview rehosts it.
            var tv = App.OnUi(() => ((PanelsLayoutManagerForms)w.PanelsLayout).VideoPanelsLayout.GetMainVideoPanel());
            Assert.Equal(EVideoPanelMode.TVNormal, w.VideoPanelManager.VideoPanelMode);
            try
            {
                Assert.True(h.Input("Menu"));
                h.WaitIdle();
                Assert.True(h.Input("tap Channel list"));
                h.WaitIdle();
                // In the channel list the picture is hosted by the view whose StyleId is
                // TvPreview.
                Assert.Equal("TvPreview", App.OnUi(() => tv.Parent.StyleId));
                // Walks up the parent chain and checks that every visual element is visible; the
                // element's text is the failure message.
                for (Element e = tv; e != null; e = e.Parent)
                    Assert.True(!(e is VisualElement) || App.OnUi(() => ((VisualElement)e).IsVisible), e.ToString());
                // Back closes the menu, then leaves the panel for the TV picture.
                h.Input("Back");
                h.WaitIdle();
                h.Input("Back");
                h.WaitIdle();
                Assert.Equal(EVideoPanelMode.TVNormal, w.VideoPanelManager.VideoPanelMode);
            }
            finally
            {
                // Resets both panel modes even if an assertion fails.
                App.OnUi(() => { w.LeftMenuPanelManager.SetMode(ELeftPanelMode.None, null); w.VideoPanelManager.SetMode(EVideoPanelMode.TVNormal, null); return 0; });
                h.WaitIdle();
            }
            // Back to TV puts the picture back.
            Assert.NotEqual("TvPreview", App.OnUi(() => tv.Parent.StyleId));
        }

        [Fact]
        public void SubtitlesOfTheChannelShowInTimeOverThePictureAndGoWithIt()
        {
            var h = App.Host;
            // News 24 plays again: the lines of Media/news24.srt from its start, each for 3 s,
            // over again after the last.
            h.Key(MyKeycode.ChDown);
            h.WaitIdle();
            h.Key(MyKeycode.ChUp);
            h.WaitIdle();
            foreach (string line in new[] { "Good evening, this is News 24.", "The weather stays mild tonight." })
                Assert.True(System.Threading.SpinWait.SpinUntil(() => App.Screen().Contains("SubtitlesView \"" + line + "\""), 20000), line);
            // A source without a picture removes the subtitles view.
            App.OnUi(() => UicCPCMainManager.PlayChannel(GraphID.Current(), new BaseTypes.Channel() { Name = "None", Url = "Media/none.ts" }));
            h.WaitIdle();
            Assert.DoesNotContain("SubtitlesView", App.Screen());
            // News 24 plays again so that later tests find it.
            App.OnUi(() => UicCPCMainManager.PlayChannel(GraphID.Current(), ChannelList._m.Channels[0]));
            h.Key(MyKeycode.Escape);
            h.WaitIdle();
        }
    }
}

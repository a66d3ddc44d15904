/*
 * UI tests for search, the guide grid and the startup skin, run against the shared desktop app
 * fixture. Each test drives the app with `DesktopApp.Do` scripts of taps, keys and typing, and
 * checks the screen text that `Do` returns. Tests that change the UI first save the video panel's
 * mode and always call `Restore` in a finally block, so the next test in the collection starts
 * from the same window state.
 */
using PriroRel.PopupDialogs;
using PriroRel.UIEpg;
using UIC;
using UIC.AppWindows;
using Xamarin.Forms;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// Search keeps its box and finds with no channel shown, the guide grid has a guide menu of
    /// its own, the main window's skin at start.
    /// </summary>
    [Collection(DesktopApp.COLLECTION)]
    public class SearchGuideGridAndSkinTests
    {
        /// <summary>
        /// One app instance is shared by every test in the collection, so any window state a test
        /// leaves behind is seen by the next test.
        /// </summary>
        readonly DesktopApp DesktopApp;

        public SearchGuideGridAndSkinTests(DesktopApp app)
        {
            DesktopApp = app;
            // xUnit builds a new instance for each test, so `UseData` runs before every test.
            app.UseData();
        }

        AppWindow W
        {
            get { return DesktopApp.Host.Window; }
        }

        /// <summary>
        /// Popups, the right panel and the menu closed, the video panel in its mode before.
        /// </summary>
        void Restore(EVideoPanelMode mode)
        {
            // The lambda returns 0 because `OnUi` runs a function on the UI thread and hands back
            // its value.
            DesktopApp.OnUi(() =>
            {
                PopupDialogsManager.CloseAll();
                W.ChRightDescriptionPanelManager.Hide(false);
                W.VideoPanelManager.SetMode(mode, new MenuPanelInitParams());
                W.LeftMenuPanelManager.SetMode(ELeftPanelMode.None, null);
                return 0;
            });
            // Waiting for idle lets the closes and mode changes finish before the next test reads
            // the screen.
            DesktopApp.Host.WaitIdle();
        }

        [Fact]
        public void SearchBoxKeepsTheFocusWhileTypingAndTheGuideSearchButtonComesBack()
        {
            // The mode is read before the try block so that the finally block can put it back even
            // when an assertion fails.
            EVideoPanelMode mode = W.IUIMainApi_VideoPanel_GetMode();
            try
            {
                // The letters are typed one at a time, so `"Mu"` in the entry shows the box kept
                // the focus after the first key.
                string screen = DesktopApp.Do("Menu", "tap Channels", "tap toolbar_search", "type M", "type u");
                Assert.Contains("NativeEntry \"Mu\"", screen);
                Assert.Contains("CaptionLabel \"Music Radio\"", screen);
                // `"Mu"` matches Music Radio and not News 24; one more letter (`"Mux"`) then
                // matches neither.
                Assert.DoesNotContain("CaptionLabel \"News 24\"", screen);
                Assert.DoesNotContain("CaptionLabel \"Music Radio\"", DesktopApp.Do("type x"));
                DesktopApp.Do("Back", "tap Guide", "tap News 24", "Back", "Back");
                // The menu must be hidden here so that the next taps reach the guide's own
                // toolbar.
                Assert.False(W.LeftMenuPanelManager.IsMenuShown);
                Assert.Contains("NativeEntry \"late\"", DesktopApp.Do("tap toolbar_search", "type late"));
                // Back closes the search box, and the guide's search button is shown again in the
                // returned screen.
                Assert.Contains("ImageButtonView \"toolbar_search\"", DesktopApp.Do("Back"));
            }
            finally
            {
                Restore(mode);
            }
        }

        [Fact]
        public void GuideSearchWhileAFilmPlaysMovesTheChannellessListToTheMatch()
        {
            EVideoPanelMode mode = W.IUIMainApi_VideoPanel_GetMode();
            try
            {
                // With a film playing the guide list opens on the VOD node: no channel.
                DesktopApp.Do("Menu", "tap Channels", "tap VOD", "Back", "Back", "tap Sea", "Menu", "tap Guide", "Back", "Back");
                // This cast throws if the guide list did not open as an `EpgListPanel`.
                var list = (EpgListPanel)W.VideoPanelManager.VideoPanel;
                Assert.Null(DesktopApp.OnUi(() => list.CurrentEpgChannel));
                DesktopApp.Do("tap toolbar_search", "type late");
                // Typing a query moves the list from the empty VOD node to a channel that has a
                // match.
                Assert.NotNull(DesktopApp.OnUi(() => list.CurrentEpgChannel));
            }
            finally
            {
                Restore(mode);
                // Playing News 24 again replaces the film started above, so later tests begin on a
                // channel.
                DesktopApp.TapInChannelList("News 24");
            }
        }

        [Fact]
        public void GuideGridHasAGuideMenuOfItsOwnWhoseGuideListGoesBack()
        {
            EVideoPanelMode mode = W.IUIMainApi_VideoPanel_GetMode();
            try
            {
                // A right click on `toolbar_tv` opens its menu, where `Guide grid` switches the
                // video panel to the grid.
                DesktopApp.Do("Menu", "tap Guide", "tap News 24", "rclick toolbar_tv", "tap Guide grid", "Back", "Back");
                Assert.Equal(EVideoPanelMode.EpgGrid, W.IUIMainApi_VideoPanel_GetMode());
                // The grid's menu holds only what acts in the grid.
                string menu = DesktopApp.Do("rclick Guide");
                Assert.Contains("\"Guide list\"", menu);
                Assert.DoesNotContain("\"Search\"", menu);
                Assert.DoesNotContain("\"Show description\"", menu);
                DesktopApp.Do("tap Guide list");
                Assert.Equal(EVideoPanelMode.EpgList, W.IUIMainApi_VideoPanel_GetMode());
                // The chosen guide mode is also stored in `EpgGridSettings.EpgMode`, a static, so
                // the finally block resets it to the list.
                Assert.Equal(EVideoPanelMode.EpgList, EpgGridSettings.EpgMode);
            }
            finally
            {
                EpgGridSettings.EpgMode = EVideoPanelMode.EpgList;
                Restore(mode);
            }
        }

        [Fact]
        public void MainWindowShowsItsSkinAtStart()
        {
            // The fixture's data names the sample skin, whose main colour is #FFE0E0E0.
            Assert.Equal(Color.FromHex("#FFE0E0E0"), DesktopApp.StartSubtitlesColour);
        }
    }
}

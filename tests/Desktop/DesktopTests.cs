/*
 * Runs checks on the one desktop app that the collection fixture shares: its start state, keys and
 * window resizes, theme gradients, crash reports and a second launch's command line. Each step
 * drives the host with Key, Tap or Resize, then waits with WaitIdle before it reads any state, and
 * reads views through OnUi on the Forms main thread. Because every test uses the same app, a test
 * that changes options, mode or theme puts them back in a finally block.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ChList;
using CPC.Scheduler;
using PriroRel.MainForm;
using PriroRel.MyViews;
using PriroRel.MainLifeCycle;
using PriroRelDesktop;
using UIC;
using UIC.Actions;
using UIC.AppWindows;
using UIC.UIManager;
using Xamarin.Forms;
using Xunit;

namespace Tests.Desktop
{
    [Collection(DesktopApp.COLLECTION)]
    public class DesktopTests
    {
        readonly DesktopApp DesktopApp;

        public DesktopTests(DesktopApp app)
        {
            DesktopApp = app;
            // Another test class may have pointed the data-folder variable somewhere else, so it
            // is reset here; otherwise paths such as the logs folder used below would not lead to
            // this fixture's copy.
            app.UseData();
        }

        [Fact]
        public void StartShowsTheMainWindowPlayingTheFirstChannel()
        {
            DesktopApp.Host.WaitIdle();
            string screen = DesktopApp.Screen();
            Assert.True(UicCPCMainManager.IsStarted);
            Assert.NotEmpty(ChannelList._m.Channels);
            Assert.NotEmpty(CPCScheduler._m.GetItems());
            // After start, the engine's current graph holds the first channel of the list.
            Assert.Equal(ChannelList._m.Channels[0].Name, CPC.Engines.Main.GetCurrentGraph().m_Channel.Name);
            Assert.True(PlaybackPanelManager._m.IsTvPlayback);
            Assert.Contains("AppMainWindowContentPage \"Trial, 30 days left\"", screen);
            Assert.Contains("NativeSurfaceView", screen);
            Assert.Equal(ProgSharedRes.MyColors.AppBackgroundColor, DesktopApp.OnUi(() => DesktopApp.Host.App.MainPage.BackgroundColor));
        }

        [Fact]
        public void WindowEventsReflowTheLayoutAndMoveTheFocusAndBackClosesPopupThenMenu()
        {
            var h = DesktopApp.Host;
            var w = h.Window;
            Assert.True(((PriroRel.WPF.Code.PlatformDependedCode.WpfAppMainWindow)w.PlatformDependedWindowApi).Topmost);
            Assert.True(h.Key(MyKeycode.Menu));
            h.WaitIdle();
            Assert.True(w.LeftMenuPanelManager.IsMenuShown);
            var focused = DesktopApp.OnUi(() => w.FocusManager.Focused);
            h.Key(MyKeycode.DirDown);
            h.WaitIdle();
            Assert.NotSame(focused, DesktopApp.OnUi(() => w.FocusManager.Focused));
            // The left panel is captured once; its Grid row shows how each resize laid it out: row
            // 0 at 1000x600 (landscape), row 1 at 600x1000 (portrait).
            var left = w.FtvPanelsLayout._LeftPanel.Root2;
            h.Resize(1000, 600);
            h.WaitIdle();
            Assert.Equal(1000, w.DisplayState.ScreenWidthDip);
            Assert.Equal(0, DesktopApp.OnUi(() => Grid.GetRow(left)));
            h.Resize(600, 1000);
            h.WaitIdle();
            Assert.True(w.DisplayState.IsPortret);
            Assert.Equal(1, DesktopApp.OnUi(() => Grid.GetRow(left)));
            // Restores the host's default size so later tests see the usual layout.
            h.Resize(DesktopHost.WIDTH, DesktopHost.HEIGHT);
            h.WaitIdle();
            int choice = 0;
            // choice starts at 0, so the -1 below can only come from the dialog's callback when
            // Back cancels it.
            DesktopApp.OnUi(() => PriroRel.PopupDialogs.PopupListDialog.Show(w, new System.Collections.Generic.List<string> { "One" }, 0, "Popup", i => choice = i));
            h.WaitIdle();
            // Back goes to the topmost layer first: this press closes the popup and leaves the
            // menu open, and the next press closes the menu.
            Assert.True(h.Key(MyKeycode.Back));
            h.WaitIdle();
            Assert.Equal(-1, choice);
            Assert.True(w.LeftMenuPanelManager.IsMenuShown);
            Assert.True(h.Key(MyKeycode.Back));
            h.WaitIdle();
            Assert.False(w.LeftMenuPanelManager.IsMenuShown);
            Assert.False(DesktopApp.OnUi(() => left.IsVisible));
        }

        [Fact]
        public void ThemeGivesTheGradientToThePanelsTheModeNeeds()
        {
            var w = DesktopApp.Host.Window;
            var pl = w.FtvPanelsLayout;
            // The alpha of the gradient a panel's background paints; 0 for none.
            Func<Xamarin.Forms.View, int> bg = v => ((Grid)v).Children[0].Background is RadialGradientBrush r ? (int)Math.Round(r.GradientStops[0].Color.A * 255) : 0;
            var scheme = Options.ColorScheme;
            var types = DesktopApp.OnUi(() =>
            {
                // The try/finally runs inside the UI-thread call, so the mode, scheme and skin are
                // restored on that thread even if a lookup throws.
                try
                {
                    Options.ColorScheme = Options.EColorScheme.Gray;
                    AppWindowsManager._m.ApplySkinAndTheme();
                    // Worked case: in TV mode the left panel has alpha 0 and the menu/OSD layout
                    // has the left-panel transparency; in fullscreen the two swap, which types[2]
                    // and types[3] encode.
                    var tv = new[] { bg(pl._LeftPanel.Root2), bg(pl._LeftMenuAndOsdLayoutManager.LeftMenuAndOsdLayout) };
                    w.BackgroudManager_OnChangeMode(EVideoPanelMode.Fullscreen);
                    var full = new[] { bg(pl._LeftPanel.Root2), bg(pl._LeftMenuAndOsdLayoutManager.LeftMenuAndOsdLayout) };
                    int left = ProgSharedRes.WFBackgroudManager.GetLeftPanelTransparency();
                    return new[] { tv, full, new[] { 0, left }, new[] { left, 0 } };
                }
                finally
                {
                    w.BackgroudManager_OnChangeMode(EVideoPanelMode.TVNormal);
                    Options.ColorScheme = scheme;
                    AppWindowsManager._m.ApplySkinAndTheme();
                }
            });
            Assert.Equal(types[2], types[0]);
            Assert.Equal(types[3], types[1]);
        }

        [Fact]
        public void CrashReportsGoToTheLogsFolder()
        {
            DesktopApp.Screen();
            string logs = Tools.MyFolders.GetLogsPath().GetPath();
            // The handler is private and static, so it is reached by reflection and called the way
            // an unhandled-exception event would call it: a null sender and a non-terminating
            // exception.
            typeof(MainLifeCycleForms).GetMethod("UnhandledExceptionProc", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { null, new UnhandledExceptionEventArgs(new InvalidOperationException("report me"), false) });
            Assert.Contains(Directory.GetFiles(logs, "ExceptionReport_*.txt"), f => File.ReadAllText(f).Contains("report me"));
            string unobserved = Path.Combine(logs, "UnobservedTaskException.txt");
            // The old file is deleted so that the loop below can only end on a report this test
            // produced.
            File.Delete(unobserved);
            Fault();
            // An unobserved task exception is reported only after the faulted task is finalized;
            // up to 50 rounds of collection plus 20 ms sleeps give it about a second.
            for (int i = 0; i < 50 && !File.Exists(unobserved); i++)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Thread.Sleep(20);
            }
            Assert.Contains("lost task", File.ReadAllText(unobserved));
        }

        static void Fault()
        {
            // The continuation waits for the task without reading its exception, so the fault
            // stays unobserved; keeping this in its own method leaves no local of the test holding
            // the task.
            Task.Run(() => { throw new InvalidOperationException("lost task"); }).ContinueWith(t => { }).Wait();
        }

        [Fact]
        public void ASecondLaunchHandsItsCommandLineToTheParamsProcessor()
        {
            var h = DesktopApp.Host;
            // The fixture started the app with "/first".
            Assert.Equal(new[] { "/first" }, FormsLoading.g_CommandLineArgs);
            // The sender is reset before this test claims the start with TryOnStartApp, and it is
            // reset again in finally.
            CommonWin32.CommandLineSender.OnExit();
            try
            {
                Assert.True(CommonWin32.CommandLineSender.TryOnStartApp());
                CommonWin32.CommandLineSender.SendCommandLineToSecondInstance("/channel:2");
                // On the UI thread, as the window's own poll: the poll may have taken it first.
                h.Platform.Invoke(h.ReceiveCommandLines);
                // Params holds only the line that was sent, not the first launch's arguments.
                Assert.Equal(new[] { "/channel:2" }, CPC.Helpers.AppParamsProcessor._m.Params);
            }
            finally
            {
                CommonWin32.CommandLineSender.OnExit();
            }
        }
    }
}

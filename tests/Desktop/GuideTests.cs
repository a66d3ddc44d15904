/*
 * Exercises the guide and the content panels of the running desktop app through the shared
 * DesktopApp fixture. Each test drives keys and taps with Do or Tap, reads back the printed screen
 * text and asserts on window state reached through W. InGuide and InMode wrap a step so that the
 * video-panel mode found at the start is set again afterwards. Every UI change goes through OnUi,
 * then Host.WaitIdle, before the screen is read. Tests that add guide or scheduler rows copy those
 * files first, then write them back and reload them in finally, because the fixture and its data
 * are shared by the whole xUnit collection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using ChList;
using CPC.Scheduler;
using EPG;
using EPG.Data;
using PriroRel.UIEpg;
using UIC;
using UIC.Actions;
using UIC.AppWindows;
using UIC.UIManager;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// The content panels, the guide list and its data, record and reminder tasks.
    /// </summary>
    [Collection(DesktopApp.COLLECTION)]
    public class GuideTests
    {
        readonly DesktopApp DesktopApp;

        /// <summary>
        /// xUnit builds a new instance for every test, so UseData runs before each test on the one
        /// shared DesktopApp.
        /// </summary>
        public GuideTests(DesktopApp app)
        {
            DesktopApp = app;
            app.UseData();
        }

        /// <summary>
        /// Read from the host on every use, so it follows whatever window the host holds at that
        /// moment.
        /// </summary>
        AppWindow W
        {
            get { return DesktopApp.Host.Window; }
        }

        /// <summary>
        /// The guide list on News 24, the test run, then the menu closed and the picture back.
        /// </summary>
        void InGuide(Action<EpgListPanel, BaseEpgEventsListView> test)
        {
            // Settling first makes the mode read next the one the screen really shows, not one
            // still changing.
            DesktopApp.Host.WaitIdle();
            EVideoPanelMode mode = W.IUIMainApi_VideoPanel_GetMode();
            try
            {
                // Opening the guide on News 24 must list its "Night news" event; the assertion
                // fails here before the test body runs at all.
                Assert.Contains("Night news", DesktopApp.Do("Menu", "tap Guide", "tap News 24"));
                var p = (EpgListPanel)W.VideoPanelManager.VideoPanel;
                // The events list view is read by reflection from the panel's non-public instance
                // field. If the field is renamed, GetField returns null and the GetValue call
                // throws.
                test(p, (BaseEpgEventsListView)typeof(EpgListPanel).GetField("_EpgEventsListView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p));
            }
            finally
            {
                DesktopApp.OnUi(() =>
                {
                    // The condition does all the work: dialogs close one per call, top first,
                    // until the call reports that none is left.
                    while (W.DispatchKeyEventBack.DispatchKeyEvent_TryCloseTopDialog())
                    {
                    }
                    // Restores the mode saved before the guide opened, even when the test body
                    // threw.
                    W.VideoPanelManager.SetMode(mode, new MenuPanelInitParams());
                    if (W.LeftMenuPanelManager.IsMenuShown)
                        W.LeftMenuPanelManager.SetMode(ELeftPanelMode.None, null);
                    // The lambda returns 0 only so that OnUi has a result to give back.
                    return 0;
                });
                DesktopApp.Host.WaitIdle();
            }
        }

        /// <summary>
        /// The screen in the video-panel mode; the mode before is set back.
        /// </summary>
        string InMode(EVideoPanelMode m)
        {
            // The current mode is saved so the screen can be captured in mode m, and then the
            // earlier mode set again.
            EVideoPanelMode mode = W.IUIMainApi_VideoPanel_GetMode();
            DesktopApp.OnUi(() => { W.VideoPanelManager.SetMode(m, new MenuPanelInitParams()); return 0; });
            DesktopApp.Host.WaitIdle();
            // The capture happens after WaitIdle, so it holds the fully drawn panel of mode m.
            string screen = DesktopApp.Screen();
            DesktopApp.OnUi(() => { W.VideoPanelManager.SetMode(mode, new MenuPanelInitParams()); return 0; });
            DesktopApp.Host.WaitIdle();
            return screen;
        }

        static EpgEvent Current(EpgChannel ch)
        {
            // Start is inclusive and end exclusive, so an event from 20:00 to 20:30 is current at
            // 20:29:59 but not at 20:30. List.Find returns null when no event covers the present
            // moment.
            return ch.Events.Find(e => e.UtcTime <= DateTime.UtcNow && DateTime.UtcNow < e.UtcEndTime);
        }

        [Fact]
        public void BackClosesTheMenuThenLeavesTheGuideSoMenuOpensTheMainMenu()
        {
            InGuide((p, list) =>
            {
                // Two Backs hide the menu but leave the guide panel in place.
                DesktopApp.Do("Back", "Back");
                Assert.False(W.LeftMenuPanelManager.IsMenuShown);
                Assert.Equal(EVideoPanelMode.EpgList, W.IUIMainApi_VideoPanel_GetMode());
                // A third Back leaves the guide, so the following Menu shows the main menu with
                // its Guide caption.
                Assert.Contains("CaptionLabel \"Guide\"", DesktopApp.Do("Back", "Menu"));
                Assert.Equal(EVideoPanelMode.TVNormal, W.IUIMainApi_VideoPanel_GetMode());
            });
        }

        [Fact]
        public void EachContentPanelShowsItsDataAndLocksOrientationAsTheModeSays()
        {
            // The current event of the first channel gives the label expected for
            // ExtWidthAddition: its local start time as HH:mm, a space, then its name.
            EpgEvent now = Current(EpgInstance.MainStorage.FindGlobal(ChannelList._m.Channels[0].m_ID));
            // Each case holds the main-menu row to tap (null means the mode is set directly), the
            // mode expected, the start of a label text expected on screen, and the orientation
            // lock that mode must set.
            var cases = new[]
            {
                Tuple.Create("Teletext", EVideoPanelMode.Teletext, "No teletext on this channel", ELockOrientation.None),
                Tuple.Create((string)null, EVideoPanelMode.EpgGrid, "News 24: ", ELockOrientation.Landscape),
                Tuple.Create("Channel list", EVideoPanelMode.ChannelList, "Music Radio", ELockOrientation.Landscape),
                Tuple.Create("Channel relations", EVideoPanelMode.ChannelRelList, "News 24 - ", ELockOrientation.None),
                Tuple.Create("Scheduler", EVideoPanelMode.SchedulerTasks, "2030-01-01 20:00 Evening news (News 24, 00:00:10) Waiting", ELockOrientation.None),
                Tuple.Create("Radio", EVideoPanelMode.RadioList, "Music Radio", ELockOrientation.None),
                Tuple.Create("TV", EVideoPanelMode.FullTvList, "News 24 (now: ", ELockOrientation.None),
                Tuple.Create("Remote control", EVideoPanelMode.RcContentList, "Remote control", ELockOrientation.Landscape),
                Tuple.Create((string)null, EVideoPanelMode.ExtWidthAddition, now.UtcTime.ToLocalTime().ToString("HH:mm") + " " + now.Text.Name, ELockOrientation.None),
            };
            EVideoPanelMode mode = W.IUIMainApi_VideoPanel_GetMode();
            try
            {
                // The main menu's row of a panel opens it; the others open from their callers.
                foreach (var c in cases)
                {
                    if (c.Item1 == null)
                        DesktopApp.OnUi(() => { W.VideoPanelManager.SetMode(c.Item2, new MenuPanelInitParams()); return 0; });
                    else
                    {
                        // A previous tap may have hidden the menu, so it is reopened only when
                        // needed before its row is tapped.
                        if (!W.LeftMenuPanelManager.IsMenuShown)
                            DesktopApp.Do("Menu");
                        Assert.True(DesktopApp.Host.Tap(c.Item1), c.Item1);
                    }
                    DesktopApp.Host.WaitIdle();
                    string screen = DesktopApp.Screen();
                    Assert.Equal(c.Item2, W.IUIMainApi_VideoPanel_GetMode());
                    // The search is for a prefix, so "Label \"" also matches CaptionLabel and
                    // similar prints, and the text only has to start with the expected part.
                    Assert.True(screen.Contains("Label \"" + c.Item3), c.Item2 + ": " + screen);
                    Assert.Equal(c.Item4, UIC.Managers.LockOrientation.CurrentMode);
                }
            }
            finally
            {
                // Cleanup hides the menu and restores the saved mode, even when a case failed
                // partway through.
                DesktopApp.OnUi(() => { W.LeftMenuPanelManager.SetMode(ELeftPanelMode.None, null); return 0; });
                DesktopApp.OnUi(() => { W.VideoPanelManager.SetMode(mode, new MenuPanelInitParams()); return 0; });
                DesktopApp.Host.WaitIdle();
            }
            // Checked after the finally block: once the earlier mode is back, no orientation lock
            // may remain.
            Assert.Equal(ELockOrientation.None, UIC.Managers.LockOrientation.CurrentMode);
        }

        [Fact]
        public void GuideDataComesFromTheDataFolderPerChannelWithNowAndNextByTime()
        {
            BaseTypes.Channel news = ChannelList._m.Channels[0];
            EpgChannel ch = EpgInstance.MainStorage.FindGlobal(news.m_ID);
            // The data folder's guide holds 12 events for the first channel, and "Night jazz" is
            // the first event of the second channel.
            Assert.Equal(12, ch.Events.Count);
            Assert.Equal("Night jazz", EpgInstance.MainStorage.FindGlobal(ChannelList._m.Channels[1].m_ID).Events[0].Text.Name);
            // next is the first event that starts after now. When there is none, the expected text
            // leaves out the ", next: " part.
            EpgEvent now = Current(ch), next = ch.Events.Find(e => e.UtcTime > DateTime.UtcNow);
            string screen = InMode(EVideoPanelMode.FullTvList);
            // With now A and next B, the expected row reads "News 24 (now: A, next: B)"; with no
            // later event it reads "News 24 (now: A)".
            Assert.Contains("News 24 (now: " + now.Text.Name + (next == null ? ")" : ", next: " + next.Text.Name + ")"), screen);
        }

        [Fact]
        public void GuideListShowsTheSelectedChannelNowJumpsToTheCurrentEventAndMenuOpensTheGuideMenu()
        {
            // The clock shows the minute of a time between the guide's opening and the print.
            string before = "ClockView \"" + DateTime.Now.ToString("HH:mm");
            InGuide((p, lv) =>
            {
                Assert.Equal("News 24", p.CurrentEpgChannel.OrigenalChannel.Name);
                // On opening, the list marker sits on the current event.
                Assert.Equal(Current(p.CurrentEpgChannel).UtcTime, DesktopApp.OnUi(() => lv.GetMarkerUtcTimeOrMin()));
                // Moving the marker to the first event and then sending RequestFocusNow must bring
                // it back to the current event.
                DesktopApp.OnUi(() => lv.GotoUtcTime(p.CurrentEpgChannel.Events[0].UtcTime, false, false));
                DesktopApp.OnUi(() => { W.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.RequestFocusNow); return 0; });
                Assert.Equal(Current(p.CurrentEpgChannel).UtcTime, DesktopApp.OnUi(() => lv.GetMarkerUtcTimeOrMin()));
                string screen = DesktopApp.Screen();
                // Either minute is accepted, because the clock may roll over between capturing
                // "before" and printing the screen.
                Assert.True(screen.Contains(before) || screen.Contains("ClockView \"" + DateTime.Now.ToString("HH:mm")), screen);

                // The first Menu press hides the menu. The second shows the guide's own menu, over
                // the same panel instance.
                DesktopApp.Do("Menu");
                Assert.False(W.LeftMenuPanelManager.IsMenuShown);
                Assert.Contains("CaptionTextView \"Guide\"", DesktopApp.Do("Menu"));
                Assert.Equal(ELeftPanelMode.Guide, W.IUIMainApi_GetMenuMode());
                Assert.Same(p, W.VideoPanelManager.VideoPanel);
            });
        }

        [Fact]
        public void SearchFindsGivesTheNextMatchOnEnterKeepsItsPlaceWhenNothingMatchesAndBackEndsIt()
        {
            InGuide((p, lv) =>
            {
                // Finds the event whose start equals the marker time. It throws if no event starts
                // exactly there.
                Func<string> marked = () => DesktopApp.OnUi(() =>
                    p.CurrentEpgChannel.Events.Find(e => e.UtcTime == lv.GetMarkerUtcTimeOrMin()).Text.Name);
                DesktopApp.OnUi(() => { W.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.EnableSearch); return 0; });
                DesktopApp.Host.WaitIdle();
                // Typing "late" must move the marker to an event whose name starts with "Late ".
                Assert.True(DesktopApp.Host.Type("late"));
                DesktopApp.Host.WaitIdle();
                string first = marked();
                Assert.StartsWith("Late ", first);
                // Enter must move the marker to another match, not keep the first one.
                DesktopApp.Do("Enter");
                string second = marked();
                Assert.StartsWith("Late ", second);
                Assert.NotEqual(first, second);
                // The typed text is appended, so the entry now reads "latezzz". With nothing
                // matching, the marker stays on the second match.
                Assert.True(DesktopApp.Host.Type("zzz"));
                DesktopApp.Host.WaitIdle();
                Assert.Equal(second, marked());
                Assert.Contains("NativeEntry \"latezzz\"", DesktopApp.Screen());
                // Back ends the search and leaves the menu shown.
                DesktopApp.Do("Back");
                Assert.False(DesktopApp.OnUi(() => p.IEpgListAdapterOwner_IsSearchPanelVisible()));
                Assert.True(W.LeftMenuPanelManager.IsMenuShown);
            });
        }

        [Fact]
        public void FutureEventOffersRecordReminderAndDescriptionPastEventItsDescriptionThenLive()
        {
            string guide = CPC.Epg.EpgStorage.GetDefaultGuidePath();
            // The guide text is kept so finally can write it back unchanged.
            string original = File.ReadAllText(guide);
            // In the future while the test taps it, and less than the record margin (2 min)
            // ahead, so its reminder is due at once.
            DateTime soon = DateTime.Now.AddSeconds(100);
            // Appends a semicolon-separated row for News 24, with its start in local time and a
            // 00:30:00 duration.
            File.AppendAllText(guide, "News 24;" + soon.ToString("yyyy-MM-dd HH:mm:ss") + ";00:30:00;Test show;Made by the test.\n");
            // The scheduler's task file is kept too, because recording from the guide writes a
            // task into it.
            string tasks = File.ReadAllText(CPCScheduler._m.FileName);
            try
            {
                // The reload makes the appended row part of the guide before it opens.
                EpgInstance.MainStorage.Load(guide);
                InGuide((p, lv) =>
                {
                    // The row text is the local HH:mm start time, two spaces, then the name.
                    string row = soon.ToString("HH:mm") + "  Test show";
                    string menu = DesktopApp.Do("tap " + row);
                    Assert.Contains("TextButtonView \"Planned record\"", menu);
                    Assert.Contains("TextButtonView \"Set a reminder\"", menu);
                    Assert.Contains("TextButtonView \"Full description\"", menu);
                    // After a planned record, the same row shows the [REC] suffix.
                    Assert.Contains(row + "  [REC]", DesktopApp.Do("tap Planned record"));
                    // The task starts 2 minutes before the show and lasts 37 minutes, so for the
                    // 30-minute show it ends 5 minutes after the show does.
                    Assert.Contains(";Test show;News 24;" + soon.AddMinutes(-2).ToString("yyyy-MM-dd HH:mm:ss") + ";00:37:00;Nothing;Waiting",
                        File.ReadAllText(Path.Combine(Tools.MyFolders.GetDataPath().GetPath(), SchedulerProcessor.TASKS_FILE_NAME)));
                    // The row now carries its [REC] suffix, so the tap must use that text to reach
                    // the reminder action.
                    DesktopApp.Do("tap " + row + "  [REC]", "tap Set a reminder");
                    // The reminder popup is polled for up to 20 seconds, because it appears
                    // asynchronously.
                    Assert.True(SpinWait.SpinUntil(() => DesktopApp.Screen().Contains("Reminder: News 24"), 20000), DesktopApp.Screen());
                    DesktopApp.Do("Back");

                    // The first event of the channel has already aired, so its menu shows the
                    // description and no record action.
                    string past = DesktopApp.Do("tap " + p.CurrentEpgChannel.Events[0].UtcTime.ToLocalTime().ToString("HH:mm") + "  Night news");
                    Assert.Contains("CaptionLabel \"Night news\"", past);
                    Assert.Contains("The news of the day", past);
                    Assert.DoesNotContain("Planned record", past);
                    // Back from the past event's description shows the TV menu with live video of
                    // News 24.
                    DesktopApp.Do("Back");
                    Assert.Equal(ELeftPanelMode.TV, W.IUIMainApi_GetMenuMode());
                    Assert.Equal(EVideoPanelMode.Live, W.IUIMainApi_VideoPanel_GetMode());
                    Assert.Equal("News 24", CPC.Engines.Main.GetCurrentGraph().m_Channel.Name);
                });
                // Runs after InGuide has restored the mode; the scheduler list shows the new task
                // as Waiting.
                Assert.Contains("Test show (News 24, 00:37:00) Waiting", InMode(EVideoPanelMode.SchedulerTasks));
            }
            finally
            {
                // Restoring both files and then reloading leaves the guide and scheduler as they
                // were for the next tests.
                File.WriteAllText(guide, original);
                File.WriteAllText(CPCScheduler._m.FileName, tasks);
                EpgInstance.MainStorage.Load(guide);
                CPCScheduler._m.GetItems();
            }
        }
    }
}

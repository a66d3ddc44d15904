/*
 * Tests timeshift seeking by drag, by the channel info's bar keys and by the progress tap, a
 * cancelled seek drag, the playing channel as the channel list's current node and in the guide,
 * and the error and retry shown for a channel whose media file is missing. The tests change shared
 * files, the guide and a media source, and put them back in finally blocks. Time checks bracket an
 * action between DateTime.UtcNow readings taken before and after it.
 */
using System;
using System.IO;
using System.Threading;
using ChList;
using CPC.Engines;
using EPG;
using PriroRel.OSD;
using PriroRel.OSD.ChannelInfo;
using PriroRel.UIEpg;
using UIC.AppWindows;
using UIC.UIManager;
using Xamarin.Forms;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// Keys on the channel info, the timeshift, the playing channel as the list's current
    /// node, a channel whose source fails.
    /// </summary>
    [Collection(DesktopApp.COLLECTION)]
    public class PlayingChannelTests
    {
        /// <summary>
        /// The fixture shared by the desktop test collection.
        /// </summary>
        readonly DesktopApp App;

        /// <summary>
        /// UseData runs before every test.
        /// </summary>
        public PlayingChannelTests(DesktopApp app)
        {
            App = app;
            app.UseData();
        }

        /// <summary>
        /// Read on each access, so it gives the current panel.
        /// </summary>
        OSDManagerForms Osd { get { return (OSDManagerForms)App.Host.Window.OSD; } }

        [Fact]
        public void TheDragAndTheBarsEnterMoveThePlayPositionAndTheProgressTapShowsTheTimeshift()
        {
            var ts = HybridTimeShift._m;
            // The guide's text is kept so that the finally block can restore the file exactly.
            string guide = CPC.Epg.EpgStorage.GetDefaultGuidePath(), guideText = File.ReadAllText(guide);
            // Adds a 30-minute event for the playing channel that started five minutes ago, so the
            // channel info has a current event with a remaining time.
            File.AppendAllText(guide, Main.GetCurrentGraph().m_Channel.Name + ";" + DateTime.Now.AddMinutes(-5).ToString("yyyy-MM-dd HH:mm:ss") + ";00:30:00;Timeshift show;Now.\n");
            EpgInstance.MainStorage.Load(guide);
            App.WithOsdShown(() =>
            {
                try
                {
                    // Switching away and back restarts the channel, so the timeshift begin falls
                    // between t and now.
                    App.Do("ChUp");
                    DateTime t = DateTime.UtcNow;
                    App.Do("ChDown");
                    DateTime begin = ts.UtcBeginTime;
                    Assert.InRange(begin, t, DateTime.UtcNow);

                    t = DateTime.UtcNow;
                    // A long right-to-left drag seeks back to the start of the buffer: between
                    // begin and begin plus the drag's duration.
                    App.Do("drag 1200 400 80 400");
                    Assert.InRange(ts.UtcPosition, begin, begin + (DateTime.UtcNow - t));

                    var vs = Assert.IsType<OSDChannelInfo>(Osd.Panel).Views;
                    var bar = App.OnUi(() => (ProgressBar)vs.Zones.TimeshiftPanelZone.Children[0]);
                    // DirLeft is pressed at least once and then until the bar reaches 0, at most
                    // 100 times.
                    for (int i = 0; i < 100 && (i == 0 || App.OnUi(() => bar.Progress) > 0); i++)
                        App.Do("DirLeft");
                    Assert.Equal(0, App.OnUi(() => bar.Progress));
                    t = DateTime.UtcNow;
                    // Enter seeks to the bar's position, the start of the buffer.
                    App.Do("Enter");
                    Assert.InRange(ts.UtcPosition, begin, begin + (DateTime.UtcNow - t));

                    App.Do("tap " + App.OnUi(() => vs._EpgDurationLeftTextView.Text));
                    Assert.True(Osd.IsTimeshiftShown);
                    Assert.IsType<OSDTimeShift>(Osd.Panel);
                    // The timeshift description begins with the buffer start in local time
                    // followed by " / ".
                    Assert.Contains("DescriptionLabel \"" + begin.ToLocalTime().ToString("HH:mm:ss") + " / ", App.Screen());
                    App.Do("Back");
                    Assert.False(Osd.IsTimeshiftShown);
                    Assert.Null(Osd.OpenPanel);
                }
                finally
                {
                    // Restores and reloads the guide, then drags left to right, which returns to
                    // live as the next test relies on.
                    File.WriteAllText(guide, guideText);
                    EpgInstance.MainStorage.Load(guide);
                    App.Do("drag 80 400 1200 400");
                }
            });
        }

        [Fact]
        public void ACancelledTimeshiftDragSeeksNothingAndTheNextDragStartsFromZero()
        {
            var window = Osd.TimeShiftTimeWindow;
            // Starts from live, so no position can be earlier than t.
            App.Do("drag 80 400 1200 400");
            DateTime t = DateTime.UtcNow;
            // A cancelled drag ends the dragging and does not seek back before t.
            App.Do("drag 700 400 660 400 cancel");
            Assert.False(window.IsDragging);
            Assert.True(HybridTimeShift._m.UtcPosition >= t);
            // A small step forward from live stays live.
            App.Do("drag 700 400 710 400");
            Assert.True(HybridTimeShift._m.UtcPosition >= t);
        }

        [Fact]
        public void TheChannelThatPlaysAfterChUpIsTheListsCurrentNodeSoTheGuideOpensOnIt()
        {
            var h = App.Host;
            var w = h.Window;
            App.Do("ChUp");
            var ch = Main.GetCurrentGraph().m_Channel;
            // The video panel mode is kept so that the finally block can restore it.
            EVideoPanelMode mode = w.IUIMainApi_VideoPanel_GetMode();
            try
            {
                // The current node holds the same channel object that plays.
                Assert.Same(ch, w.UIChListState.CurrentNode.Channel);
                App.Do("Menu", "tap Guide");
                Assert.Same(ch, ((EpgListPanel)w.VideoPanelManager.VideoPanel).CurrentEpgChannel.OrigenalChannel);
            }
            finally
            {
                App.OnUi(() =>
                {
                    w.VideoPanelManager.SetMode(mode, new MenuPanelInitParams());
                    w.LeftMenuPanelManager.SetMode(ELeftPanelMode.None, null);
                    return 0;
                });
                h.WaitIdle();
                // Goes back to channel 0 and closes the OSD.
                App.Do("ChDown", "Escape");
            }
            Assert.Same(Main.GetCurrentGraph().m_Channel, w.UIChListState.CurrentNode.Channel);
        }

        [Fact]
        public void AChannelWhoseSourceIsMissingShowsTheErrorAndTryAgainPlaysItOnceItIsBack()
        {
            var list = ChannelList._m.Channels;
            // The next channel wraps with the modulo; for example, with 3 channels and the current
            // one at index 2, (2 + 1) % 3 = 0.
            var next = list[(list.IndexOf(Main.GetCurrentGraph().m_Channel) + 1) % list.Count];
            string src = Path.Combine(Tools.MyFolders.GetDataPath().GetPath(), next.Url), away = src + ".away";
            // Renames the next channel's media file so that its source is missing.
            File.Move(src, away);
            App.WithOsdShown(() =>
            {
                try
                {
                    App.Do("ChUp");
                    App.Host.WaitIdle();
                    Assert.True(GraphStatus.g_CurrentStatus.IsError);
                    string screen = App.Screen();
                    Assert.Contains("InfoLabel \"File not found: " + next.Url + "\"", screen);
                    Assert.Contains("TextButtonView \"Try again\"", screen);
                    // The file is put back before Try again, so the retry can play it.
                    File.Move(away, src);
                    App.Do("tap Try again");
                    Assert.False(GraphStatus.g_CurrentStatus.IsError);
                    // The channel info's format line follows the engine once a second.
                    for (int i = 0; i < 200 && !App.Screen().Contains("1280x720 TS"); i++)
                        Thread.Sleep(50);
                    Assert.Contains("1280x720 TS", App.Screen());
                }
                finally
                {
                    // Moves the file back only if an earlier failure skipped the move above.
                    if (File.Exists(away))
                        File.Move(away, src);
                    App.Do("ChDown");
                }
            });
        }
    }
}

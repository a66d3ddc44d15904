using System;
using System.IO;
using System.Threading;
using ChList;
using CPC.Engines;
using EPG;
using PriroRel.OSD;
using PriroRel.OSD.ChannelInfo;
using PriroRel.UIEpg;
using UIC.Actions;
using UIC.AppWindows;
using UIC.UIManager;
using Xamarin.Forms;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// Issue 16: keys on the channel info, the timeshift, the playing channel as the list's current
    /// node, a channel whose source fails.
    /// </summary>
    [Collection(DesktopApp.COLLECTION)]
    public class PlayingChannelTests
    {
        readonly DesktopApp App;

        public PlayingChannelTests(DesktopApp app)
        {
            App = app;
            app.UseData();
        }

        OSDManagerForms Osd { get { return (OSDManagerForms)App.Host.Window.OSD; } }

        void Do(params string[] lines)
        {
            foreach (string l in lines)
            {
                Assert.True(App.Host.Input(l), l);
                App.Host.WaitIdle();
            }
        }

        /// <summary>
        /// The OSD stays until the test closes it.
        /// </summary>
        void WithOsdShown(Action test)
        {
            TimeSpan show = OSDManagerForms.g_ShowTime;
            OSDManagerForms.g_ShowTime = TimeSpan.FromHours(1);
            try
            {
                test();
            }
            finally
            {
                OSDManagerForms.g_ShowTime = show;
                Do("Escape");
            }
        }

        [Fact]
        public void LeftOnTheChannelInfoAsAtStartMovesTheTimeshiftMarker()
        {
            WithOsdShown(() =>
            {
                Do("Escape", "drag 640 360 640 360");
                Assert.IsType<OSDChannelInfo>(Osd.Panel);
                Assert.True(App.Host.Key(MyKeycode.DirLeft));
                App.Host.WaitIdle();
            });
        }
    }
}

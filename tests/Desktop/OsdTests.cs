/*
 * Drives the shared desktop app with key presses, synthetic drag input and window resizes, then
 * checks the on-screen display: the toolbar and its buttons, the volume, zoom and keypad panels,
 * and the channel info. Every input is followed by WaitIdle so that state is read only after the
 * host has processed it. Xamarin.Forms properties are read through App.OnUi, and the toolbar's
 * private button views are reached by reflection in Shown. The tests share one app, so they end by
 * closing what they opened and by putting back any volume, brightness or zoom they changed.
 */
using System;
using System.Reflection;
using ChList;
using CPC.Engines;
using PriroRel.OSD;
using PriroRel.OSD.ChannelInfo;
using UIC.Actions;
using UIC.Actions.Items;
using UIC.AppWindows;
using Xamarin.Forms;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// Classes in this xUnit collection share one DesktopApp fixture and do not run in parallel
    /// with one another, so each test sees the state the previous one left.
    /// </summary>
    [Collection(DesktopApp.COLLECTION)]
    public class OsdTests
    {
        readonly DesktopApp App;

        /// <summary>
        /// xUnit builds a new instance for every test, so UseData runs before each test.
        /// </summary>
        public OsdTests(DesktopApp app)
        {
            App = app;
            app.UseData();
        }

        /// <summary>
        /// Read again on each access, so it reflects the toolbar and panel that are open at that
        /// moment; the cast throws if the window's OSD is another implementation.
        /// </summary>
        OSDManagerForms Osd { get { return (OSDManagerForms)App.Host.Window.OSD; } }

        /// <summary>
        /// The toolbar button's image button is visible.
        /// </summary>
        bool Shown(string field)
        {
            // Reads the private instance field named by the caller from the current toolbar; a
            // wrong name makes GetField return null and the chain throws NullReferenceException.
            object b = typeof(OSDToolbar).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Osd.Toolbar);
            // _View is looked up on TopButtonBase, the type that declares it, because GetField on
            // a derived type does not return private fields of its base types.
            object v = typeof(UIC.UIElemetModels.TopButtons.TopButtonBase).GetField("_View", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(b);
            // _ImageButton is looked up on the view's runtime type, so the view's concrete class
            // must declare it.
            var ib = (View)v.GetType().GetField("_ImageButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(v);
            // IsVisible is read on the UI thread.
            return App.OnUi(() => ib.IsVisible);
        }

        [Fact]
        public void TapOverTheVideoShowsTheToolbarWhoseButtonsFollowTheMenuAndTheWidth()
        {
            var h = App.Host;
            // Escape first, so the tap below opens the toolbar rather than closing one left open.
            h.Key(MyKeycode.Escape);
            h.WaitIdle();
            // The clock shows the minute of a time between the tap and the print.
            string before = "ClockView \"" + DateTime.Now.ToString("HH:mm") + "\"";
            // A drag that starts and ends on one point acts as a tap on the video.
            h.Input("drag 640 360 640 360");
            h.WaitIdle();
            Assert.NotNull(Osd.Toolbar);
            string screen = App.Screen();
            // Either minute is accepted, because the clock can roll over between the first reading
            // of the time and the screen capture.
            Assert.True(screen.Contains(before) || screen.Contains("ClockView \"" + DateTime.Now.ToString("HH:mm") + "\""), screen);
            Assert.Contains("Slider", screen);
            Assert.True(Shown("_BackButtonForVod"));
            Assert.True(Shown("_TopButtonLock"));
            // With the menu open the back button is hidden; Back closes the menu and the button
            // shows again.
            h.Key(MyKeycode.Menu);
            h.WaitIdle();
            Assert.False(Shown("_BackButtonForVod"));
            h.Key(MyKeycode.Back);
            h.WaitIdle();
            Assert.True(Shown("_BackButtonForVod"));
            // At 300 wide the lock button is hidden while the channel context menu button stays;
            // restoring the full size brings the lock button back.
            h.Resize(300, 720);
            h.WaitIdle();
            Assert.False(Shown("_TopButtonLock"));
            Assert.True(Shown("_TopButtonChannelContextMenu"));
            h.Resize(PriroRelDesktop.DesktopHost.WIDTH, PriroRelDesktop.DesktopHost.HEIGHT);
            h.WaitIdle();
            Assert.True(Shown("_TopButtonLock"));
            // A second tap on the video closes the toolbar.
            h.Input("drag 640 360 640 360");
            h.WaitIdle();
            Assert.Null(Osd.Toolbar);
        }

        [Fact]
        public void VolumeKeysChangeTheVolumeAndItsBarEnterMutesEscapeCloses()
        {
            var h = App.Host;
            // Baseline volume; one VolumeUp and one VolumeDown press bring it back to this value.
            int v = Audio.GetVolume();
            h.Key(MyKeycode.VolumeUp);
            h.WaitIdle();
            Assert.IsType<OSDVolume>(Osd.Panel);
            // The step constant lives on VolumeDown and is also used for VolumeUp.
            Assert.Equal(v + VolumeDown.VOLUME_STEP, Audio.GetVolume());
            // The slider is the second child of the open panel's first child; if the layout
            // changes, the as-cast yields null and the next read throws.
            var slider = App.OnUi(() => ((Layout<View>)((Layout<View>)Osd.OpenPanel).Children[0]).Children[1] as Slider);
            Assert.Equal(v + VolumeDown.VOLUME_STEP, App.OnUi(() => slider.Value));
            h.Key(MyKeycode.VolumeDown);
            h.WaitIdle();
            Assert.Equal(v, App.OnUi(() => slider.Value));
            bool mute = Audio.IsMute();
            // Enter toggles mute; the second Enter toggles it back, so later tests start with the
            // mute state they had before.
            h.Key(MyKeycode.Enter);
            h.WaitIdle();
            Assert.NotEqual(mute, Audio.IsMute());
            h.Key(MyKeycode.Enter);
            h.WaitIdle();
            h.Key(MyKeycode.Escape);
            h.WaitIdle();
            Assert.Null(Osd.OpenPanel);
        }

        [Fact]
        public void ZoomDragShowsTheZoomWhoseKeysStayInBoundsAndEnterResetsLabelAndBar()
        {
            var h = App.Host;
            // An upward vertical drag in the middle of the video opens the zoom panel and raises
            // the zoom above 100.
            h.Input("drag 640 400 640 300");
            h.WaitIdle();
            var zoom = Assert.IsType<OSDZoom>(Osd.Panel);
            Assert.True(ZoomIn.GetZoom() > 100);
            // Child 0 is the percent label and child 1 is the ZoomCustomView; the list is kept and
            // reread after each step.
            var bar = App.OnUi(() => ((Layout<View>)Osd.OpenPanel).Children);
            Assert.Equal(ZoomIn.GetZoom() + "%", App.OnUi(() => ((Label)bar[0]).Text));
            // While the zoom panel is open VolumeUp steps the zoom; 30 presses are enough to reach
            // ZoomMax, which the label shows as 200%.
            for (int i = 0; i < 30; i++)
            {
                h.Key(MyKeycode.VolumeUp);
                h.WaitIdle();
            }
            Assert.Equal(ZoomIn.ZoomMax, ZoomIn.GetZoom());
            Assert.Equal("200%", App.OnUi(() => ((Label)bar[0]).Text));
            // Enter resets the zoom to 100 and updates both the label and the bar.
            h.Key(MyKeycode.Enter);
            h.WaitIdle();
            Assert.Equal(100, ZoomIn.GetZoom());
            Assert.Equal("100%", App.OnUi(() => ((Label)bar[0]).Text));
            Assert.Equal(100, App.OnUi(() => ((PriroRel.MyViews.ZoomCustomView)bar[1]).Value));
            // A cancelled zoom drag leaves the zoom at 100.
            h.Input("drag 640 400 640 300 cancel");
            h.WaitIdle();
            Assert.Equal(100, ZoomIn.GetZoom());
            h.Key(MyKeycode.Escape);
            h.WaitIdle();
        }

        [Fact]
        public void ChannelSwitchShowsTheChannelInfoWhosePartsOpenGuideAndTimeshift()
        {
            var h = App.Host;
            var w = h.Window;
            // ChUp goes from the first channel of the list to the second (index 1), so the test
            // expects to start on channel 0.
            h.Key(MyKeycode.ChUp);
            h.WaitIdle();
            var ch = ChannelList._m.Channels[1];
            Assert.Equal(ch.Name, Main.GetCurrentGraph().m_Channel.Name);
            Assert.Equal(ch.Name, ((PriroRel.WPF.Code.PlatformDependedCode.WpfAppMainWindow)w.PlatformDependedWindowApi).Caption);
            var info = Assert.IsType<OSDChannelInfo>(Osd.Panel);
            Assert.NotNull(Osd.Toolbar);
            var vs = info.Views;
            // The caption is the one-based channel number followed by the name, so index 1 shows
            // as "2 ".
            Assert.Equal("2 " + ch.Name, App.OnUi(() => vs._ChannelCaptionText.Text));
            Assert.NotNull(App.OnUi(() => vs.Zones.LogoView.Source));
            string now = App.OnUi(() => vs._CurrentEpgCaption.Text);
            Assert.False(string.IsNullOrEmpty(now));
            Assert.InRange(App.OnUi(() => vs._CurrentEpgProgressBar.Progress), 0.0, 1.0);
            // The last event of the guide has no next one.
            bool next = EPG.EpgInstance.MainStorage.FindGlobal(ch.m_ID).Events.Exists(e => e.UtcTime > DateTime.UtcNow);
            // The next-event caption and the right panel both show only when some event of the
            // channel starts after now.
            Assert.Equal(next, !string.IsNullOrEmpty(App.OnUi(() => vs._NextEpgCaption.Text)));
            Assert.Equal(next, App.OnUi(() => vs.Zones.bRightPanelVisible));

            // Tap finds its target by the text of the remaining-duration label and returns false
            // if nothing matches.
            Assert.True(h.Tap(App.OnUi(() => vs._EpgDurationLeftTextView.Text)));
            h.WaitIdle();
            Assert.True(Osd.IsTimeshiftShown);
            h.Key(MyKeycode.Escape);
            h.WaitIdle();
            Assert.False(Osd.IsTimeshiftShown);
            // Tapping the video brings the channel info back; its Views are read again in case the
            // panel after the tap is another instance.
            h.Input("drag 640 360 640 360");
            h.WaitIdle();
            vs = ((OSDChannelInfo)Osd.Panel).Views;
            // Tapping the current event's caption opens the guide in the left panel.
            Assert.True(h.Tap(App.OnUi(() => vs._CurrentEpgCaption.Text)));
            h.WaitIdle();
            Assert.Equal(ELeftPanelMode.Guide, w.LeftMenuPanelManager.LeftPanelMode);
            // WaitIdle runs before each check, so Back is pressed until the left menu is really
            // closed.
            for (h.WaitIdle(); w.LeftMenuPanelManager.IsMenuShown; h.WaitIdle())
                h.Key(MyKeycode.Back);
            // Puts the video panel back to TVNormal on the UI thread; the lambda returns 0 only
            // because OnUi takes a function that returns a value.
            App.OnUi(() => { w.VideoPanelManager.SetMode(EVideoPanelMode.TVNormal, null); return 0; });
            h.WaitIdle();
            // ChDown returns to channel 0, the state the other tests expect.
            h.Key(MyKeycode.ChDown);
            h.WaitIdle();
            Assert.Equal(ChannelList._m.Channels[0].Name, Main.GetCurrentGraph().m_Channel.Name);
            h.Key(MyKeycode.Escape);
            h.WaitIdle();
        }

        [Fact]
        public void DragsSetVolumeBrightnessTimeshiftAndMenuWidthAndCancelRestores()
        {
            var h = App.Host;
            var w = h.Window;
            int v = Audio.GetVolume();
            // An upward drag at x = 1000, on the right side, raises the volume.
            h.Input("drag 1000 400 1000 300");
            h.WaitIdle();
            Assert.True(Audio.GetVolume() > v);
            Assert.IsType<OSDVolume>(Osd.Panel);
            int v2 = Audio.GetVolume();
            // A cancelled drag does not change the volume reached so far; the baseline is then put
            // back directly.
            h.Input("drag 1000 400 1000 300 cancel");
            h.WaitIdle();
            Assert.Equal(v2, Audio.GetVolume());
            VolumeDown.SetVolume(v);

            double b = UIC.PlatformDepended.DisplayPlatformApi.GetBrightness();
            // A downward drag at x = 100, on the left side, lowers the brightness, and the
            // cancelled reverse drag does not raise it back to the start value.
            h.Input("drag 100 400 100 500");
            h.WaitIdle();
            Assert.True(UIC.PlatformDepended.DisplayPlatformApi.GetBrightness() < b);
            h.Input("drag 100 500 100 400 cancel");
            h.WaitIdle();
            Assert.True(UIC.PlatformDepended.DisplayPlatformApi.GetBrightness() < b);
            UIC.PlatformDepended.DisplayPlatformApi.SetBrightness(b);

            // MinValue stays in place if no seek is raised, so the assertion below then fails.
            TimeSpan seek = TimeSpan.MinValue;
            Action<TimeSpan> onSeek = s => seek = s;
            // The handler is removed before the assertion, so it does not stay attached if the
            // assertion fails.
            Osd.TimeShiftTimeWindow.OnSeek += onSeek;
            h.Input("drag 300 400 620 400");
            h.WaitIdle();
            Osd.TimeShiftTimeWindow.OnSeek -= onSeek;
            // The expected seek is the window's span scaled by the 320 px of the drag over the
            // screen width; for example, a 3600 s span on 1280 dip gives 3600 × 320 / 1280 = 900
            // s, compared at 0 decimal places.
            Assert.Equal(Osd.TimeShiftTimeWindow.Span.TotalSeconds * 320 / w.DisplayState.ScreenWidthDip, seek.TotalSeconds, 0);

            h.WaitIdle();
            h.Key(MyKeycode.Menu);
            var menu = w.FtvPanelsLayout._LeftPanel.Root2;
            h.WaitIdle();
            // The menu's right edge is X + Width, and the width drags below start from that point.
            double width = App.OnUi(() => menu.Width), edge = App.OnUi(() => menu.X) + width;
            // Dragging the edge 60 px left narrows the menu by 60; dragging it back restores the
            // width.
            h.Input("drag " + edge + " 300 " + (edge - 60) + " 300");
            h.WaitIdle();
            Assert.Equal(width - 60, App.OnUi(() => menu.Width), 0);
            h.Input("drag " + (edge - 60) + " 300 " + edge + " 300");
            h.WaitIdle();
            Assert.Equal(width, App.OnUi(() => menu.Width), 0);
            h.Key(MyKeycode.Back);
            h.WaitIdle();
            Assert.False(w.LeftMenuPanelManager.IsMenuShown);
            h.Key(MyKeycode.Escape);
            h.WaitIdle();
        }

        [Fact]
        public void DigitShowsTheKeypadOneToNineInRowsAndZeroAloneBelow()
        {
            var h = App.Host;
            // A digit key opens the keypad.
            h.Key(MyKeycode.D5);
            h.WaitIdle();
            string screen = App.Screen();
            // Index positions in the screen dump give the order of the keys: 1 comes before 9, and
            // 9 comes before 0.
            int i1 = screen.IndexOf("CaptionLabel \"1\""), i9 = screen.IndexOf("CaptionLabel \"9\""), i0 = screen.IndexOf("CaptionLabel \"0\"");
            Assert.True(i1 >= 0 && i1 < i9 && i9 < i0);
            Assert.Contains("DescriptionLabel \"wxyz\"", screen);
            Assert.Contains("DescriptionLabel \"_\"", screen);
            // The grid is the first child of the second child of the open panel's content; the
            // casts throw if the layout changes.
            var grid = App.OnUi(() => (Grid)((Layout<View>)((Layout<View>)((ContentView)Osd.OpenPanel).Content).Children[1]).Children[0]);
            // The tenth child sits in the middle column of the fourth row, below three rows of
            // three.
            Assert.Equal(1, App.OnUi(() => Grid.GetColumn(grid.Children[9])));
            Assert.Equal(3, App.OnUi(() => Grid.GetRow(grid.Children[9])));
            // Row and column cannot be negative, so a sum of 0 means the first child sits at row
            // 0, column 0.
            Assert.Equal(0, App.OnUi(() => Grid.GetRow(grid.Children[0]) + Grid.GetColumn(grid.Children[0])));
            h.Key(MyKeycode.Escape);
            h.WaitIdle();
            Assert.Null(Osd.OpenPanel);
        }
    }
}

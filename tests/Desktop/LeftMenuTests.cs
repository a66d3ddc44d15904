/*
 * Drives the left menu and its pages, toolbar items, the right description panel, context menus
 * and popups of the shared desktop app. It checks both the printed screen text and Xamarin.Forms
 * element state. All walks the logical tree and Shown checks visibility up the parents, so tests
 * can find controls such as the search entry or the clock by type alone. CloseAll runs in the
 * constructor and in every finally, so each test starts and ends with popups closed, the menu
 * hidden and the first channel playing in TVNormal. Tests that change the guide, task file,
 * battery source, volume or a logo file save them first and put them back in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BaseEngine;
using ChList;
using PriroRel.FtvAppWindows;
using PriroRel.MainForm.LeftMenu;
using PriroRel.MyViews;
using PriroRel.PopupDialogs;
using PriroRel.VideoPanels.SettingsOpt;
using UIC;
using UIC.Actions;
using UIC.AppWindows;
using UIC.LeftMenuPages;
using Xamarin.Forms;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// Left menu, its caption and buttons, toolbar items, right description panel,
    /// context menus, popups and channel logos.
    /// </summary>
    [Collection(DesktopApp.COLLECTION)]
    public class LeftMenuTests
    {
        readonly DesktopApp App;

        public LeftMenuTests(DesktopApp app)
        {
            App = app;
            app.UseData();
            // Cleaning up in the constructor keeps a state left by any earlier test in the
            // collection from reaching this one.
            CloseAll();
        }

        AppWindowForms W { get { return App.Host.Window; } }

        /// <summary>
        /// Walks depth-first in pre-order: each matching element is yielded before its own
        /// descendants. Matches below non-matching elements are found too. The root itself is never
        /// yielded.
        /// </summary>
        static IEnumerable<T> All<T>(Element root) where T : Element
        {
            foreach (Element e in ((IElementController)root).LogicalChildren)
            {
                if (e is T t)
                    yield return t;
                foreach (T c in All<T>(e))
                    yield return c;
            }
        }

        static bool Shown(VisualElement v)
        {
            // Climbs parents while they are visual elements. It stops at the first non-visual
            // parent or at null, so an entry inside a hidden layout counts as not shown.
            for (Element e = v; e is VisualElement ve; e = e.Parent)
                if (!ve.IsVisible)
                    return false;
            return true;
        }

        /// <summary>
        /// A key, then the screen settles as the start program waits before it prints.
        /// </summary>
        bool Key(MyKeycode k)
        {
            // The host's own result is returned only after waiting, so callers both see whether
            // the key was handled and read a settled screen.
            bool r = App.Host.Key(k);
            App.Host.WaitIdle();
            return r;
        }

        /// <summary>
        /// A tap, then the screen settles.
        /// </summary>
        bool Tap(string text)
        {
            bool r = App.Host.Tap(text);
            App.Host.WaitIdle();
            return r;
        }

        void CloseAll()
        {
            App.OnUi(() => { PopupDialogsManager.CloseAll(); return 0; });
            // At most five Backs are sent, so a menu that does not hide cannot keep the loop
            // running.
            for (int i = 0; i < 5 && W.LeftMenuPanelManager.IsMenuShown; i++)
                Key(MyKeycode.Back);
            App.OnUi(() =>
            {
                // The TV mode has no content panel over the video: a guide left there goes.
                if (W.VideoPanelManager.VideoPanel != null)
                    W.VideoPanelManager.SetMode(EVideoPanelMode.None, new MenuPanelInitParams());
                // The first channel is played in TVNormal, so tests that switch channels start
                // from the same channel.
                W.VideoPanelManager.SetMode(EVideoPanelMode.TVNormal, new MenuPanelInitParams());
                UicCPCMainManager.PlayChannel(GraphID.Current(), ChannelList._m.Channels[0]);
                return 0;
            });
            App.Host.WaitIdle();
        }

        [Fact]
        public void MenuKeyOpensPagesWithTheirCaptionsAndAChosenChannelPlays()
        {
            var h = App.Host;
            // Root2 of the left panel is what becomes visible, and fully opaque, while the menu is
            // shown.
            var left = W.FtvPanelsLayout._LeftPanel.Root2;
            try
            {
                Key(MyKeycode.Menu);
                Assert.Contains("CaptionTextView \"Menu\"", App.Screen());
                // Opacity 1 after WaitIdle shows that the menu's appearing animation has finished.
                Assert.True(App.OnUi(() => left.IsVisible && left.Opacity == 1));
                // Enter on the first main-menu row opens the Channels page. Down and Enter there
                // play the second channel.
                Key(MyKeycode.Enter);
                Assert.Equal(ELeftPanelMode.TV, W.LeftMenuPanelManager.LeftPanelMode);
                Assert.Contains("CaptionTextView \"Channels\"", App.Screen());
                Key(MyKeycode.DirDown);
                Key(MyKeycode.Enter);
                Assert.Equal("Music Radio", CPC.Engines.Main.GetCurrentGraph().m_Channel.Name);
                // Back from the Channels page returns to the main menu and its "Menu" caption.
                Key(MyKeycode.Back);
                Assert.Equal("Menu", W.LeftMenuPanelManager.MenuCaption);
                // Menu at once after Back at the top: the menu that hides does not take the new page.
                h.Key(MyKeycode.Back);
                h.Key(MyKeycode.Menu);
                h.WaitIdle();
                // The menu stays on the main page, which lists the Scheduler row.
                Assert.Contains("CaptionLabel \"Scheduler\"", App.Screen());
                Assert.True(Tap("Guide"));
                Assert.Equal(ELeftPanelMode.Guide, W.LeftMenuPanelManager.LeftPanelMode);
                Assert.Contains("CaptionTextView \"Guide\"", App.Screen());
                // The first Back goes from Guide to the main menu; the second hides the menu and
                // the left panel.
                Key(MyKeycode.Back);
                Key(MyKeycode.Back);
                Assert.False(W.LeftMenuPanelManager.IsMenuShown);
                Assert.False(App.OnUi(() => left.IsVisible));
            }
            finally
            {
                CloseAll();
            }
        }

        /// <summary>
        /// A page whose Cancel holds, as a settings page with changes to undo.
        /// </summary>
        class HoldingPage : LeftMenuPageModelContext
        {
            /// <summary>
            /// Set by OnCancel, so the test can tell that the back path reached this page.
            /// </summary>
            public bool Cancelled;
            /// <summary>
            /// Built in the mode that the remote-control panel's page uses, with no further data.
            /// </summary>
            public HoldingPage(AppWindow w) : base(ELeftPanelMode.TextAndChannelsRelationsButtons, null, null, new MenuPanelInitParams(), w) { }
            /// <summary>
            /// Returning true makes the page's Cancel go through OnCancel.
            /// </summary>
            public override bool IsCancelBackButton() { return true; }
            public override bool OnCancel() { Cancelled = true; return true; }
        }

        [Fact]
        public void RemoteControlPageShowsItsKeysAndButtonsAndEachButtonActs()
        {
            var h = App.Host;
            var vp = W.VideoPanelManager;
            try
            {
                Key(MyKeycode.Menu);
                Assert.True(Tap("Remote control"));
                h.WaitIdle();
                string screen = App.Screen();
                // The remote-control page shows its title, its key rows up to D9, and the five
                // buttons.
                foreach (string c in new[] { " Label \"Remote control\"", "CaptionLabel \"Enter\"", "CaptionLabel \"D9\"",
                    "TextButtonView \"OK\"", "TextButtonView \"Cancel\"", "TextButtonView \"Channels\"", "TextButtonView \"Channel relations\"" })
                    Assert.Contains(c, screen);
                // Down past the last key reaches the buttons; Down on a button, the window's back button.
                App.OnUi(() => { W.FocusManager.DoRequestFocus((View)All<CaptionLabel>(App.Host.App.MainPage).Single(l => l.Text == "D9").Parent); return 0; });
                Key(MyKeycode.DirDown);
                // Down from the last key row focuses the OK button.
                Assert.Equal("OK", App.OnUi(() => ((TextButtonView)W.FocusManager.Focused).Text));
                var back = W.BackButton;
                bool toBack = false;
                // The window's back button is replaced by a spy, and the original is put back in
                // finally even if the key throws.
                W.BackButton = new BackSpy(() => toBack = true);
                try
                {
                    Key(MyKeycode.DirDown);
                }
                finally
                {
                    W.BackButton = back;
                }
                Assert.True(toBack);
                // The back button gives a cancelling page Cancel: one that holds keeps the panel.
                var wrapper = (UICLeftMenuFormsWrapper)typeof(RightOptionsPanelForms).GetField("_UICLeftMenuFormsWrapper", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(vp.VideoPanel);
                var model = typeof(UICLeftMenuFormsWrapper).GetField("_Model", BindingFlags.NonPublic | BindingFlags.Instance);
                var page = model.GetValue(wrapper);
                var hold = new HoldingPage(W);
                // The holding page is swapped in only for the tap. The original page goes back
                // right after, before the assertions.
                model.SetValue(wrapper, hold);
                Assert.True(Tap("Cancel"));
                model.SetValue(wrapper, page);
                Assert.True(hold.Cancelled);
                // Because the holding page handled Cancel, the remote-control panel stays open.
                Assert.Equal(EVideoPanelMode.RcContentList, vp.VideoPanelMode);
                // This page's Cancel closes it.
                Key(MyKeycode.DirRight);
                // Right moves focus from OK to Cancel; with the original page in place, Enter on
                // it closes the panel.
                Key(MyKeycode.Enter);
                Assert.Equal(EVideoPanelMode.TVNormal, vp.VideoPanelMode);
                Assert.True(Tap("Remote control"));
                // OK also closes the panel and returns to TVNormal.
                Assert.True(Tap("OK"));
                Assert.Equal(EVideoPanelMode.TVNormal, vp.VideoPanelMode);
                // Back hides the menu, then closes the panel.
                Assert.True(Tap("Remote control"));
                // The first Back hides the menu and the second closes the panel.
                Key(MyKeycode.Back);
                Key(MyKeycode.Back);
                Assert.Equal(EVideoPanelMode.TVNormal, vp.VideoPanelMode);
                Key(MyKeycode.Menu);
                Assert.True(Tap("Remote control"));
                Key(MyKeycode.Menu);
                // The panel's Channels button opens the TV page, and its Channel relations button
                // opens that content panel.
                Assert.True(Tap("Channels"));
                Assert.Equal(ELeftPanelMode.TV, W.LeftMenuPanelManager.LeftPanelMode);
                Assert.True(Tap("Channel relations"));
                Assert.Equal(EVideoPanelMode.ChannelRelList, vp.VideoPanelMode);
            }
            finally
            {
                CloseAll();
            }
        }

        /// <summary>
        /// Records a move of focus to the back button by running the given action instead of
        /// focusing anything.
        /// </summary>
        class BackSpy : IBackButton
        {
            readonly Action _On;
            public BackSpy(Action on) { _On = on; }
            public void FocusToBackButton() { _On(); }
        }

        [Fact]
        public void SearchHidesTheTitleAndFiltersTheChannelListLive()
        {
            var h = App.Host;
            try
            {
                Key(MyKeycode.Menu);
                Key(MyKeycode.Enter);
                var page = App.Host.App.MainPage;
                // The toolbar's search button is tapped by that text, and search mode hides the
                // page title.
                Assert.True(Tap("toolbar_search"));
                Assert.DoesNotContain("CaptionTextView \"Channels\"", App.Screen());
                // The first shown NativeEntry is the search field. Hidden entries elsewhere in the
                // tree are skipped.
                var entry = App.OnUi(() => All<NativeEntry>(page).First(Shown));
                // Setting Text on the UI thread filters the list at once, with no Enter needed.
                App.OnUi(() => entry.Text = "Radio");
                h.WaitIdle();
                string screen = App.Screen();
                Assert.Contains("\"Music Radio\"", screen);
                Assert.DoesNotContain("\"News 24\"", screen);
                // Enter goes to the found channels.
                App.OnUi(() => { W.FocusManager.DoRequestFocus(entry); return 0; });
                // Enter with the entry focused moves focus to the first found row, whose first
                // label is the channel name.
                Key(MyKeycode.Enter);
                h.WaitIdle();
                Assert.Equal("Music Radio", App.OnUi(() => All<Label>(W.FocusManager.Focused).First().Text));
                Assert.True(W.LeftMenuPanelManager.IsMenuShown);
                // Clearing the text brings back the full list, News 24 included.
                App.OnUi(() => entry.Text = "");
                h.WaitIdle();
                Assert.Contains("\"News 24\"", App.Screen());
                App.OnUi(() => { W.FocusManager.DoRequestFocus(entry); return 0; });
                // Menu with the entry focused leaves search mode and shows the title again.
                Key(MyKeycode.Menu);
                Assert.False(W.ChannelSearchManager.IsSeachModeVisible());
                Assert.Contains("CaptionTextView \"Channels\"", App.Screen());
            }
            finally
            {
                CloseAll();
            }
        }

        View WithMenu(Func<View, bool> pick)
        {
            // Returns the first view in tree order that has a context menu and passes pick. First
            // throws if none matches.
            return App.OnUi(() => All<View>(App.Host.App.MainPage).First(v => UIC.PlatformDepended.Menus.HasContextMenu(v) && pick(v)));
        }

        void OpenMenu(View v)
        {
            App.OnUi(() => UIC.PlatformDepended.Menus.OpenContextMenu(v));
            App.Host.WaitIdle();
        }

        [Fact]
        public void ContextMenusOfTheVideoAChannelRowTheGuideAndAFilmShowTheirActions()
        {
            var h = App.Host;
            try
            {
                // The video panel is the only view with a menu at the start.
                OpenMenu(WithMenu(v => true));
                string screen = App.Screen();
                foreach (string c in new[] { "Channels", "Guide", "Zoom 100%", "Channel description" })
                    Assert.Contains("TextButtonView \"" + c + "\"", screen);
                // Tapping Channels in the video's menu opens the TV page and closes the popup.
                Assert.True(Tap("Channels"));
                Assert.Equal(ELeftPanelMode.TV, W.LeftMenuPanelManager.LeftPanelMode);
                Assert.Null(PopupDialogsManager.IsAnyDialogOpened());
                h.WaitIdle();
                Key(MyKeycode.DirDown);
                Key(MyKeycode.ContextMenu);
                screen = App.Screen();
                // Only the text after the popup's print is searched, so the name matched is the
                // popup caption, not the list row. Substring throws if no popup was printed.
                Assert.Contains("CaptionLabel \"Music Radio\"", screen.Substring(screen.IndexOf("PopupListDialog")));
                // Play in the row's context menu switches playback to that channel.
                Assert.True(Tap("Play"));
                Assert.Equal("Music Radio", CPC.Engines.Main.GetCurrentGraph().m_Channel.Name);
                Key(MyKeycode.Back);
                h.WaitIdle();
                Key(MyKeycode.Menu);
                Assert.True(Tap("Guide"));
                // Exact type StackLayout is required, so its subclasses with menus are skipped.
                OpenMenu(WithMenu(v => v.GetType() == typeof(StackLayout)));
                screen = App.Screen();
                foreach (string c in new[] { "Guide list", "Guide grid", "Search" })
                    Assert.Contains("TextButtonView \"" + c + "\"", screen);
                App.OnUi(() => { PopupDialogsManager.CloseAll(); return 0; });
                var film = new VOD.VodNode() { Name = "Film", Url = "Media/news24.ts" };
                var item = new Label();
                // The menu is attached to a new Label outside the page. OpenContextMenu works on
                // it directly.
                PriroRel.Code.FtvPopupMenus.SetVodItemContextMenu(item, new Vod(film), W);
                OpenMenu(item);
                Assert.Contains("TextButtonView \"Play\"", App.Screen());
                // The lock entry shows "[ ] Lock" while unlocked; tapping it sets bLocked on the
                // node.
                Assert.True(Tap("[ ] Lock"));
                Assert.True(film.bLocked);
            }
            finally
            {
                CloseAll();
            }
        }

        class Vod : PriroRel.Code.FtvPopupMenus.IVodContextMenuOwner
        {
            readonly VOD.VodNode _Node;
            public Vod(VOD.VodNode n) { _Node = n; }
            public VOD.VodNode IVodContextMenuOwner_GetCurrentItem() { return _Node; }
        }

        [Fact]
        public void RightPanelShowsTheChannelEventsAndAClickRemindsRecordsOrPlaysAndBackClosesIt()
        {
            // The second channel is used, so its events can be told apart from the first channel,
            // which is playing.
            var ch = ChannelList._m.Channels[1];
            DateTime later = DateTime.Now.AddHours(1);
            // The guide text and the task file are both saved, because the test adds a guide row
            // and a record task.
            string guide = CPC.Epg.EpgStorage.GetDefaultGuidePath(), guideText = System.IO.File.ReadAllText(guide);
            string tasks = System.IO.File.ReadAllText(CPC.Scheduler.CPCScheduler._m.FileName);
            try
            {
                // The added show starts one hour from now, so it is in the future while the test
                // taps it.
                System.IO.File.AppendAllText(guide, ch.Name + ";" + later.ToString("yyyy-MM-dd HH:mm:ss") + ";00:30:00;Later show;Soon.\n");
                // The loaded guide is dropped after the file changes. The events of the second
                // channel are then looked up.
                EPG.EpgInstance.MainStorage.Unload();
                var epg = EPG.EpgInstance.MainStorage.FindGlobal(ch.m_ID);
                Key(MyKeycode.Menu);
                // Enter opens the Channels page; Down selects the second channel, and its context
                // menu offers Channel description.
                Key(MyKeycode.Enter);
                Key(MyKeycode.DirDown);
                Key(MyKeycode.ContextMenu);
                Assert.True(Tap("Channel description"));
                Assert.True(W.ChRightDescriptionPanelManager.IsVisible());
                string row = later.ToString("HH:mm") + "  Later show";
                Assert.Contains("CaptionLabel \"" + row + "\"", App.Screen());
                // The count is read before the tap, so the check is exactly one more reminder.
                int reminders = UIC.EpgFunctions.PendingReminders;
                Assert.True(Tap(row));
                Assert.True(Tap("Set a reminder"));
                Assert.Equal(reminders + 1, UIC.EpgFunctions.PendingReminders);
                Assert.True(Tap(row));
                Assert.True(Tap("Planned record"));
                Assert.Contains("CaptionLabel \"" + row + "  [REC]\"", App.Screen());
                // The record task must appear in the scheduler items with the show's name and the
                // channel's name.
                Assert.Contains(CPC.Scheduler.CPCScheduler._m.GetItems(), t => t.m_Name == "Later show" && t.m_ChannelName == ch.Name);
                Assert.True(Tap(epg.Events[0].UtcTime.ToLocalTime().ToString("HH:mm") + "  " + epg.Events[0].Text.Name));
                // Enter on the first event of the channel plays that channel.
                Assert.True(Key(MyKeycode.Enter));
                Assert.Equal(ch.Name, CPC.Engines.Main.GetCurrentGraph().m_Channel.Name);
                // The panel is read by reflection before Back, so its visibility can be checked
                // after the manager has closed it.
                var panel = (ChRightDescriptionPanelBase)typeof(ChRightDescriptionPanelManager).GetField("_Panel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(W.ChRightDescriptionPanelManager);
                // Back closes the panel before the menu.
                Key(MyKeycode.Back);
                Assert.False(panel.IsVisible());
                Assert.True(W.LeftMenuPanelManager.IsMenuShown);
                // With the panel closed, the added show is no longer printed, but the menu is
                // still shown.
                Assert.DoesNotContain("Later show", App.Screen());
            }
            finally
            {
                System.IO.File.WriteAllText(guide, guideText);
                // The guide is unloaded again after the file is restored, so it is not kept with
                // the added row.
                EPG.EpgInstance.MainStorage.Unload();
                System.IO.File.WriteAllText(CPC.Scheduler.CPCScheduler._m.FileName, tasks);
                CloseAll();
            }
        }

        [Fact]
        public void ColorPopupFocusesTheCurrentSwatchAPickReturnsItAndBackClosesTheTopPopup()
        {
            var h = App.Host;
            try
            {
                Key(MyKeycode.Menu);
                // The focus before the popup opens is kept, to check later that closing the popup
                // gives it back.
                var before = App.OnUi(() => W.FocusManager.Focused);
                uint picked = 0;
                var dlg = App.OnUi(() =>
                {
                    var d = new PopupColorSelectionDialog(W);
                    // The callback stores the picked value, and 0 means nothing has been picked
                    // yet.
                    d.ShowHelper(0xFF7F7F7F, "color", c => picked = c);
                    return d;
                });
                h.WaitIdle();
                var swatches = App.OnUi(() => All<NativeStackLayout>(dlg.Content).ToList());
                Assert.Equal(27, swatches.Count);
                // The popup has 27 swatches, and focus must start on index 13, the middle of them.
                Assert.Same(swatches[13], App.OnUi(() => W.FocusManager.Focused));
                // The scroll area must fit in two thirds of the screen height plus 1 dip; with a
                // 720 dip screen the limit is 481.
                Assert.True(App.OnUi(() => All<ScrollView>(dlg.Content).First().Height <= W.DisplayState.ScreenHeightDip * 2 / 3 + 1));
                int listChoice = 0;
                // A second popup opens over the color popup, so Back can be shown to close only
                // the top one.
                App.OnUi(() => PopupListDialog.Show(W, new List<string> { "Top" }, 0, "Second", i => listChoice = i));
                h.WaitIdle();
                Assert.True(Key(MyKeycode.Back));
                // Closing the list with Back reports -1, and the color popup is still the one
                // open.
                Assert.Equal(-1, listChoice);
                Assert.Same(dlg.Content, PopupDialogsManager.IsAnyDialogOpened());
                // Clicking the last swatch returns 0xFF000000 through the callback, closes the
                // popup and gives focus back to the view kept in before.
                App.OnUi(() => { swatches[26]._FormsMyControlHelper.DoClick(); return 0; });
                h.WaitIdle();
                Assert.Equal(0xFF000000u, picked);
                Assert.Null(PopupDialogsManager.IsAnyDialogOpened());
                h.WaitIdle();
                Assert.Same(before, App.OnUi(() => W.FocusManager.Focused));
            }
            finally
            {
                CloseAll();
            }
        }

        /// <summary>
        /// Claims a battery is present at level 0.57, which the toolbar shows as 57 percent.
        /// </summary>
        class Battery : IBatteryLevel
        {
            public override bool IsNeedBattery() { return true; }
            public override float GetBatteryLevelF() { return 0.57f; }
        }

        [Fact]
        public void ToolbarItemsClockOpensTheGuideOrShootsBatteryShowsThePercentVolumeGrowsAndSets()
        {
            var h = App.Host;
            // The battery source and the volume are saved so finally can restore both.
            var battery = FtvPlatformDepended.BatteryLevel;
            int volume = UIC.Actions.Items.VolumeDown.GetVolume();
            try
            {
                Key(MyKeycode.Menu);
                Assert.True(Tap("Guide"));
                Key(MyKeycode.Back);
                // Back from the guide page returns the menu to MainMenu, where the clock is shown
                // in the caption.
                Assert.Equal(ELeftPanelMode.MainMenu, W.LeftMenuPanelManager.LeftPanelMode);
                var clock = App.OnUi(() => All<ClockView>(App.Host.App.MainPage).First(Shown));
                // A single filler button beside the clock must take no width and exactly its
                // requested height.
                var fake = App.OnUi(() => All<PriroRel.MainForm.LeftCaption.Elements.FakeTopButtonForFixHeight>(clock.Parent).Single());
                Assert.True(App.OnUi(() => fake.Width + fake.Margin.Left) <= 0);
                Assert.Equal(App.OnUi(() => fake.HeightRequest), App.OnUi(() => fake.Height));
                // In screenshot mode a click on the clock saves a PNG under the data folder's
                // Screenshots folder, and the page stays the same. The flag is cleared again at
                // once.
                CPC.Customization.GlobalCPC.bScreenShortMode = true;
                string shots = System.IO.Path.Combine(Tools.MyFolders.GetDataPath().GetPath(), "Screenshots");
                App.OnUi(() => { clock._FormsMyControlHelper.DoClick(); return 0; });
                h.WaitIdle();
                CPC.Customization.GlobalCPC.bScreenShortMode = false;
                Assert.NotEmpty(System.IO.Directory.GetFiles(shots, "*.png"));
                Assert.Equal(ELeftPanelMode.MainMenu, W.LeftMenuPanelManager.LeftPanelMode);
                // With screenshot mode off, the same click opens the Guide page.
                App.OnUi(() => { clock._FormsMyControlHelper.DoClick(); return 0; });
                h.WaitIdle();
                Assert.Equal(ELeftPanelMode.Guide, W.LeftMenuPanelManager.LeftPanelMode);

                FtvPlatformDepended.BatteryLevel = new Battery();
                // A new grid group holds the battery and volume views, apart from the real
                // toolbar.
                var group = new PriroRel.UIElements.MyGridGroupHor(new Grid());
                var bat = App.OnUi(() => new PriroRel.UIElements.TopPanel.TopPanelBattaryLevelView(group, W));
                // A tick of OnTimer reads the level, then the first view's tap command makes the
                // clock show 57 percent.
                App.OnUi(() => { bat.OnTimer(); ((TapGestureRecognizer)All<View>(group.IGroup_GetParent() as Element).First().GestureRecognizers[0]).Command.Execute(null); return 0; });
                Assert.Equal(57, W.OSD.ClockPercent);
                // The percent goes 3 s after the touch, at a tick of the toolbar's timer.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => App.OnUi(() => { bat.OnTimer(); return W.OSD.ClockPercent; }) == -1, 20000));

                var vol = App.OnUi(() => new PriroRel.UIElements.TopPanel.TopPanelVolumeView(W, group));
                // The spare width is passed by reference. UpdateWidthPull takes MinWidthConst from
                // it, so 1000 becomes 1000 minus MinWidthConst.
                double spare = 1000;
                var widths = App.OnUi(() =>
                {
                    vol.AfterCreate();
                    vol.ITopPanelItem_UpdateWidthPull(ref spare);
                    // ApplyWidth(20) gives the slider's parent MinWidthConst plus 20. Applying the
                    // whole spare width gives MaxWidthConst.
                    vol.ApplyWidth(20);
                    var slider = All<Slider>(group.IGroup_GetParent() as Element).Single();
                    // The pattern falls back to 0 when the slider's parent is not a View, and the
                    // width assertion then fails.
                    double w20 = slider.Parent is View p ? p.WidthRequest : 0;
                    vol.ApplyWidth(spare);
                    double wMax = ((View)slider.Parent).WidthRequest;
                    // Moving the slider to 33 sets the volume to 33.
                    slider.Value = 33;
                    vol.OnDestroy();
                    return new[] { w20, wMax };
                });
                Assert.Equal(1000 - PriroRel.UIElements.TopPanel.TopPanelVolumeView.MinWidthConst, spare);
                Assert.Equal(new[] { PriroRel.UIElements.TopPanel.TopPanelVolumeView.MinWidthConst + 20, PriroRel.UIElements.TopPanel.TopPanelVolumeView.MaxWidthConst }, widths);
                Assert.Equal(33, UIC.Actions.Items.VolumeDown.GetVolume());
            }
            finally
            {
                CPC.Customization.GlobalCPC.bScreenShortMode = false;
                FtvPlatformDepended.BatteryLevel = battery;
                // The volume is restored, and the clock percent is cleared with -1.
                App.OnUi(() => { UIC.Actions.Items.VolumeDown.SetVolume(volume); W.OSD.DoClockViewSetPercent(-1); return 0; });
                CloseAll();
            }
        }

        [Fact]
        public void ChannelLogoIsTheLogoFileElseTheTvOrRadioIcon()
        {
            var news = new Node() { Type = Node.EType.Channel, Channel = ChannelList._m.Channels[0] };
            // The logo file is named after the channel, in the Logos folder under the data path.
            string logo = System.IO.Path.Combine(Tools.MyFolders.GetDataPath().GetPath(), "Logos", news.Channel.Name + ".png");
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(logo));
            // Three bytes are enough: the test checks only the path and the stream length, not the
            // image.
            System.IO.File.WriteAllBytes(logo, new byte[] { 1, 2, 3 });
            try
            {
                Assert.Equal(logo, ((FileImageSource)PriroRel.Code.ChListImages.UpdateLogoImage(news)).File);
                using (var s = PriroRel.Code.ChListImages.GetLogoImageStream(news))
                    Assert.Equal(3, s.Length);
                System.IO.File.Delete(logo);
                // With no logo file, a TV channel falls back to the list_tv.png icon, and no
                // stream is given.
                Assert.EndsWith("/list_tv.png", ((FileImageSource)PriroRel.Code.ChListImages.UpdateLogoImage(news)).File);
                Assert.Null(PriroRel.Code.ChListImages.GetLogoImageStream(news));
            }
            finally
            {
                // File.Delete does not throw when the file is already gone, so this cleanup is
                // harmless after the delete in the body.
                System.IO.File.Delete(logo);
            }
        }
    }
}

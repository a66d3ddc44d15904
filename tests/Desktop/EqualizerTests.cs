/*
 * Checks the radio screen's equalizer in the shared desktop app: its toolbar icons, the preset
 * picker, band keys, an externally controlled sound setting and how Back closes its panels. Each
 * test opens "Music Radio" through the channel list and goes back to "News 24" in finally. In the
 * same block it restores any options, UI sounds, input flags or ini file it changed. Views and
 * PresetText read the live visual tree on the UI thread, and EngineValues reads the engine's band
 * values, so a test can compare the screen, the engine and the saved options. Sounds takes the
 * place of the platform's UI sounds so a test can see which sound played last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriroRel.FtvAppWindows;
using PriroRel.MyViews;
using PriroRel.OSD;
using PriroRel.UiOsd;
using PriroRel.VideoPanels.Equalizer;
using UIC;
using UIC.Actions;
using UIC.PlatformDepended;
using Xamarin.Forms;
using Xunit;

namespace Tests.Desktop
{
    [Collection(DesktopApp.COLLECTION)]
    public class EqualizerTests
    {
        readonly DesktopApp App;

        public EqualizerTests(DesktopApp app)
        {
            App = app;
            // Points the data-folder variable back at this fixture's copy, since other test
            // classes may have changed it.
            app.UseData();
        }

        List<T> Views<T>() where T : Element
        {
            // The whole main page is searched on every call, so the list reflects what is shown
            // right now; an empty list means the view is gone.
            return App.OnUi(() => App.Host.App.MainPage.Descendants().OfType<T>().ToList());
        }

        List<short> EngineValues()
        {
            short min, max;
            // Only the band values are used; min, max and the bool output are discarded.
            return CPC.Engines.Main.GetEqualizer(false, out bool p).GetBandsValues(out min, out max);
        }

        string PresetText()
        {
            // The preset name is the first CaptionLabel under the bands panel's parent; tests also
            // tap this text to open the preset list.
            return App.OnUi(() => App.Host.App.MainPage.Descendants().OfType<EqualizerBandsPanel>().First().Parent
                .Descendants().OfType<CaptionLabel>().First().Text);
        }

        /// <summary>
        /// The platform's interface sounds: the last the app played.
        /// </summary>
        class Sounds : IUiSounds
        {
            /// <summary>
            /// Each call overwrites it, so only the latest sound is kept.
            /// </summary>
            public EUiSound Last;
            public override void Play(EUiSound s) { Last = s; }
        }

        [Fact]
        public void RadioScreenPresetSetsAllBandsAndBandKeysMakeTheUserPreset()
        {
            var h = App.Host;
            // The platform's sounds are saved so that finally can put them back.
            var platform = PD.UiSounds;
            var sounds = new Sounds();
            App.TapInChannelList("Music Radio");
            try
            {
                PD.UiSounds = sounds;
                // The channel info's timeshift bar shows on the radio screen per its option, which
                // the equalizer's timeshift icon switches; the spectrum icon switches the spectrum.
                var zone = App.OnUi(() => (VisualElement)Views<PanelTimeShiftBar>().Single().Parent);
                // The zone starts hidden because bShowTimeshiftForRadio is false; finally resets
                // it to false for that reason.
                Assert.False(App.OnUi(() => zone.IsVisible));
                Assert.True(h.Tap("toolbar_now"));
                h.WaitIdle();
                Assert.True(Options.bShowTimeshiftForRadio);
                Assert.True(App.OnUi(() => zone.IsVisible));
                Assert.True(h.Tap("toolbar_now"));
                h.WaitIdle();
                Assert.False(App.OnUi(() => zone.IsVisible));
                // The first tap removes the spectrum and the second brings it back.
                Assert.True(h.Tap("equalizer_spectrum"));
                h.WaitIdle();
                Assert.Empty(Views<SpectrumView>());
                Assert.True(h.Tap("equalizer_spectrum"));
                h.WaitIdle();
                Assert.NotEmpty(Views<SpectrumView>());

                // Tapping the current preset's name opens the preset list.
                Assert.True(h.Tap(PresetText()));
                h.WaitIdle();
                Assert.True(h.Tap("Rock"));
                h.WaitIdle();
                Assert.Equal("Rock", PresetText());
                // The equalizer icon hides and shows the bands.
                Assert.True(h.Tap("equalizer"));
                h.WaitIdle();
                Assert.Empty(Views<EqBandView>());
                Assert.True(h.Tap("equalizer"));
                h.WaitIdle();
                Assert.Equal(10, Views<EqBandView>().Count);
                Assert.Equal(EngineValues(), Views<EqBandView>().Select(b => b.GetValue()).ToList());
                // A zero list would match bands that were never set, so this check shows that Rock
                // really loaded values.
                Assert.NotEqual(new short[10], EngineValues());

                var bands = Views<EqBandView>();
                // OnUi needs a result, so the lambda returns 0.
                App.OnUi(() => { h.Window.FocusManager.DoRequestFocus(bands[8]); return 0; });
                short v = bands[8].GetValue();
                h.Key(MyKeycode.DirUp);
                h.WaitIdle();
                // Worked case: with band 8 at v = 3, Up makes the engine value 4. Any band change
                // stores all values as the user preset and renames it "User".
                Assert.Equal(v + 1, EngineValues()[8]);
                Assert.Equal(EngineValues(), Options.UserPresetValues);
                Assert.Equal("User", PresetText());
                h.Key(MyKeycode.DirDown);
                h.WaitIdle();
                Assert.Equal(v, EngineValues()[8]);
                // Right and Left move focus between neighbouring bands, and Left plays its own
                // sound.
                h.Key(MyKeycode.DirRight);
                h.WaitIdle();
                Assert.Same(bands[9], App.OnUi(() => h.Window.FocusManager.Focused));
                h.Key(MyKeycode.DirLeft);
                h.WaitIdle();
                Assert.Same(bands[8], App.OnUi(() => h.Window.FocusManager.Focused));
                Assert.Equal(EUiSound.Left, sounds.Last);
            }
            finally
            {
                PD.UiSounds = platform;
                Options.bShowTimeshiftForRadio = false;
                // Returning to a TV channel leaves no equalizer, as the check after finally shows.
                App.TapInChannelList("News 24");
            }
            Assert.Empty(Views<EqualizerBandsPanel>());
        }

        [Fact]
        public void SoundSetOutsideLeavesNoBandsAndDimsTheControls()
        {
            var h = App.Host;
            // The setting as the start reads it from the sample's ProgTV.ini.
            string ini = UIC.Helpers.ShortFunctions.CommonIni.FileName, was = File.ReadAllText(ini);
            // Reloads the engine settings from both ini files, so a change to the file takes
            // effect without a restart.
            Action load = () => CPC.Engines.Settings.EnginesSettings.Load2(UIC.Helpers.ShortFunctions.OsIni, UIC.Helpers.ShortFunctions.CommonIni, "");
            // With external sound control the engine offers 0 bands, the case the existing comment
            // below describes.
            File.WriteAllText(ini, was.Replace("ControlType=Engine", "ControlType=External"));
            load();
            App.TapInChannelList("Music Radio");
            try
            {
                // 0 bands: Init and UpdateValues (a preset) end instead of calling each other.
                Assert.Single(Views<EqualizerBandsPanel>());
                Assert.True(h.Tap(PresetText()));
                h.WaitIdle();
                Assert.True(h.Tap("Pop"));
                h.WaitIdle();
                Assert.Equal("Pop", PresetText());
                Assert.Empty(Views<EqBandView>());
                // 0.5 means the preset row is dimmed; the fallback of 1 makes the check fail if
                // the label's parent is not a VisualElement.
                Assert.Equal(0.5, App.OnUi(() => Views<CaptionLabel>().First(l => l.Text == "Pop").Parent is VisualElement p ? p.Opacity : 1));
            }
            finally
            {
                // Writes the original text back and reloads it, so later tests get engine control
                // again.
                File.WriteAllText(ini, was);
                load();
                App.TapInChannelList("News 24");
            }
        }

        [Fact]
        public void RightOnTheLastBandSoundsRightAndBackClosesBandsThenSpectrum()
        {
            var h = App.Host;
            // The flag is saved here, set below and restored in finally.
            bool rc = UIC.Managers.InputTypeManager.bRcPressent;
            var platform = PD.UiSounds;
            var sounds = new Sounds();
            App.TapInChannelList("Music Radio");
            try
            {
                PD.UiSounds = sounds;
                UIC.Managers.InputTypeManager.bRcPressent = true;
                var bands = Views<EqBandView>();
                App.OnUi(() => { h.Window.FocusManager.DoRequestFocus(bands[9]); return 0; });
                // Right on the last band (index 9) plays the Right sound and moves focus to a
                // CaptionLabel.
                h.Key(MyKeycode.DirRight);
                h.WaitIdle();
                Assert.Equal(EUiSound.Right, sounds.Last);
                Assert.IsType<CaptionLabel>(App.OnUi(() => h.Window.FocusManager.Focused));
                App.OnUi(() => { h.Window.FocusManager.DoRequestFocus(bands[0]); return 0; });
                // Back with focus in the bands closes only the bands panel and clears
                // bShowRadioEqualizer; the spectrum stays.
                Assert.True(h.Key(MyKeycode.Back));
                h.WaitIdle();
                Assert.Empty(Views<EqualizerBandsPanel>());
                Assert.False(Options.bShowRadioEqualizer);
                Assert.NotEmpty(Views<SpectrumView>());
                // Focus moves to a caption in the spectrum's panel so that the next Back closes
                // the spectrum.
                App.OnUi(() => { h.Window.FocusManager.DoRequestFocus(Views<SpectrumView>()[0].Parent.Descendants().OfType<CaptionLabel>().First()); return 0; });
                Assert.True(h.Key(MyKeycode.Back));
                h.WaitIdle();
                Assert.Empty(Views<SpectrumView>());
            }
            finally
            {
                PD.UiSounds = platform;
                // Set back to true so that the next radio test finds the bands shown.
                Options.bShowRadioEqualizer = true;
                UIC.Managers.InputTypeManager.bRcPressent = rc;
                App.TapInChannelList("News 24");
            }
        }
    }
}

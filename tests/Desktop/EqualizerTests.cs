using System.Collections.Generic;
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
            app.UseData();
        }

        List<T> Views<T>() where T : Element
        {
            return App.OnUi(() => App.Host.App.MainPage.Descendants().OfType<T>().ToList());
        }

        List<short> EngineValues()
        {
            short min, max;
            return CPC.Engines.Main.GetEqualizer(false, out bool p).GetBandsValues(out min, out max);
        }

        string PresetText()
        {
            return App.OnUi(() => App.Host.App.MainPage.Descendants().OfType<EqualizerBandsPanel>().First().Parent
                .Descendants().OfType<CaptionLabel>().First().Text);
        }

        [Fact]
        public void RadioScreenPresetSetsAllBandsAndBandKeysMakeTheUserPreset()
        {
            var h = App.Host;
            App.TapInChannelList("Music Radio");
            try
            {
                // The channel info's timeshift bar shows on the radio screen per its option, which
                // the equalizer's timeshift button switches.
                var zone = App.OnUi(() => (VisualElement)Views<PanelTimeShiftBar>().Single().Parent);
                var tsButton = App.OnUi(() => ((Layout<View>)Views<EqualizerBandsPanel>()[0].Parent.Descendants().OfType<CaptionLabel>().First().Parent).Children.OfType<ImageButtonView>().ElementAt(1));
                Assert.False(App.OnUi(() => zone.IsVisible));
                Assert.True(App.OnUi(() => tsButton.IsVisible));
                App.OnUi(() => { h.Window.FocusManager.DoRequestFocus(tsButton); return 0; });
                h.Key(MyKeycode.Enter);
                Assert.True(Options.bShowTimeshiftForRadio);
                Assert.True(App.OnUi(() => zone.IsVisible));
                h.Key(MyKeycode.Enter);
                Assert.False(App.OnUi(() => zone.IsVisible));

                Assert.NotEmpty(Views<SpectrumView>());
                Assert.Equal(10, Views<EqBandView>().Count);
                Assert.True(h.Tap(PresetText()));
                Assert.True(h.Tap("Rock"));
                h.WaitIdle();
                Assert.Equal("Rock", PresetText());
                Assert.Equal(EngineValues(), Views<EqBandView>().Select(b => b.GetValue()).ToList());
                Assert.NotEqual(new short[10], EngineValues());

                var bands = Views<EqBandView>();
                App.OnUi(() => { h.Window.FocusManager.DoRequestFocus(bands[8]); return 0; });
                short v = bands[8].GetValue();
                h.Key(MyKeycode.DirUp);
                Assert.Equal(v + 1, EngineValues()[8]);
                Assert.Equal(EngineValues(), Options.UserPresetValues);
                Assert.Equal("User", PresetText());
                h.Key(MyKeycode.DirDown);
                Assert.Equal(v, EngineValues()[8]);
                h.Key(MyKeycode.DirRight);
                Assert.Same(bands[9], App.OnUi(() => h.Window.FocusManager.Focused));
                h.Key(MyKeycode.DirLeft);
                Assert.Same(bands[8], App.OnUi(() => h.Window.FocusManager.Focused));
                Assert.Equal(EUiSound.Left, UiSounds.g_LastSound);
            }
            finally
            {
                Options.bShowTimeshiftForRadio = false;
                App.TapInChannelList("News 24");
            }
            Assert.Empty(Views<EqualizerBandsPanel>());
        }

        [Fact]
        public void SoundSetOutsideLeavesNoBandsAndDimsTheControls()
        {
            var h = App.Host;
            CPC.Engines.Audio.ControlType = CPC.Engines.Audio.EControlType.External;
            App.TapInChannelList("Music Radio");
            try
            {
                // 0 bands: Init and UpdateValues (a preset) end instead of calling each other.
                Assert.Single(Views<EqualizerBandsPanel>());
                Assert.True(h.Tap(PresetText()));
                Assert.True(h.Tap("Pop"));
                h.WaitIdle();
                Assert.Equal("Pop", PresetText());
                Assert.Empty(Views<EqBandView>());
                Assert.Equal(0.5, App.OnUi(() => Views<CaptionLabel>().First(l => l.Text == "Pop").Parent is VisualElement p ? p.Opacity : 1));
            }
            finally
            {
                CPC.Engines.Audio.ControlType = CPC.Engines.Audio.EControlType.Engine;
                App.TapInChannelList("News 24");
            }
        }

        [Fact]
        public void RightOnTheLastBandSoundsRightAndBackClosesBandsThenSpectrum()
        {
            var h = App.Host;
            bool rc = UIC.Managers.InputTypeManager.bRcPressent;
            App.TapInChannelList("Music Radio");
            try
            {
                UIC.Managers.InputTypeManager.bRcPressent = true;
                var bands = Views<EqBandView>();
                App.OnUi(() => { h.Window.FocusManager.DoRequestFocus(bands[9]); return 0; });
                h.Key(MyKeycode.DirRight);
                Assert.Equal(EUiSound.Right, UiSounds.g_LastSound);
                Assert.IsType<CaptionLabel>(App.OnUi(() => h.Window.FocusManager.Focused));
                App.OnUi(() => { h.Window.FocusManager.DoRequestFocus(bands[0]); return 0; });
                Assert.True(h.Key(MyKeycode.Back));
                Assert.Empty(Views<EqualizerBandsPanel>());
                Assert.False(Options.bShowRadioEqualizer);
                Assert.NotEmpty(Views<SpectrumView>());
                App.OnUi(() => { h.Window.FocusManager.DoRequestFocus(Views<SpectrumView>()[0].Parent.Descendants().OfType<CaptionLabel>().First()); return 0; });
                Assert.True(h.Key(MyKeycode.Back));
                Assert.Empty(Views<SpectrumView>());
            }
            finally
            {
                Options.bShowRadioEqualizer = true;
                UIC.Managers.InputTypeManager.bRcPressent = rc;
                App.TapInChannelList("News 24");
            }
        }
    }
}

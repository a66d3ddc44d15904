/*
 * Builds a grid with one star-width column per band that the main engine's equalizer reports, puts
 * an EqBandView in each column, and keeps the bands in step with the engine's current values. Init
 * has to run before the other methods have bands to act on, and UpdateValues calls Init itself
 * when the engine has values but the panel has no bands yet. When a remote control is present,
 * left on the first band and right on the last band hand focus back to the owner. SaveUserValues
 * copies the band values into the user preset option.
 */
using PriroRel.Code;
using PriroRel.MyViews;
using PriroRel.MyViews.Helpers;
using PriroRel.UIEpg;
using PriroRel.UiOsd;
using System.Collections.Generic;
using System.Linq;
using UIC;
using static UIC.UicApi;
using UIC.Actions;
using UIC.AppWindows;
using UIC.Helpers;
using UIC.Managers;
using UIC.PlatformDepended;
using UIC.UIElemetModels;
using Xamarin.Forms;

using PriroRel.FtvAppWindows;

namespace PriroRel.VideoPanels.Equalizer
{
    class EqualizerBandsPanel : Grid
    {
        /// <summary>
        /// Receives the focus handoff from the edge bands. It is set only in Init.
        /// </summary>
        IEqualizerIternalApi _Owner;
        AppWindow OwnerAppWindow;
        /// <summary>
        /// Bands in column order, so the list index is the grid column and the band index given to
        /// EqBandView.
        /// </summary>
        List<EqBandView> _Bands = new List<EqBandView>();

        public EqualizerBandsPanel(AppWindow wnd)
        {
            OwnerAppWindow = wnd;
            // The spacing depends on the width, so it is recomputed on every resize.
            SizeChanged += (sender, e) => OnLayoutChange();
        }

        private void OnLayoutChange()
        {
            if (_Bands.Count == 0)
                return;
            if (Width <= 0)
                return;

            // The inner width is split evenly and capped at 80, and the spacing is a tenth of
            // that. For example, a width of 1000, padding of 20 on each side and 8 bands give 120,
            // capped to 80, so the spacing is 8. With 20 bands the width is 48 and the spacing is
            // 4.8.
            double bandwidh = (Width - Padding.Left - Padding.Right) / _Bands.Count;
            if (bandwidh > 80) bandwidh = 80;

            ColumnSpacing = bandwidh / 10;
        }

        public void FocusOnFirstBand()
        {
            if (_Bands.Count > 0)
               (OwnerAppWindow as AppWindowForms).FocusManager.DoRequestFocus(_Bands[0]);
        }

        public void Init(IEqualizerIternalApi own)
        {
            _Owner = own;
            bool bExt;
            // The out flag is not read in this method.
            var e = CPC.Engines.Main.GetEqualizer(false, out bExt);
            ColumnDefinitions.Clear();
            
            if (e != null)
            {
                List<int> bands = e.GetBandsFreq();
                if (bands != null)
                {
                    // The band count and index are shorts because EqBandView takes the band index
                    // as a short.
                    short nb = (short)bands.Count;
                    for (short i = 0; i < nb; i++)
                    {
                        ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
                        
                        EqBandView b = new EqBandView(bands[i], own, i, OwnerAppWindow);
                        b.VerticalOptions = LayoutOptions.FillAndExpand;
                        b.IsVisible = true;
                        b.Margin = new Thickness(0, Dimentions.VerticalGroupsDiv, 0, Dimentions.LeftRightBorder);

                        FrameworkConverter.GridAdd(this, b, i, 0);

                        _Bands.Add(b);
                    }

                    // The edge key handlers are hooked only when a remote control is present.
                    if (InputTypeManager.bRcPressent && _Bands.Count > 0)
                    { // catch key for full escape (to top and down)
                        _Bands[0]._FormsMyControlHelper.MyKeyPress += FirstBandMyKeyPress;
                        _Bands[_Bands.Count - 1]._FormsMyControlHelper.MyKeyPress += LastBandMyKeyPress;
                    }

                    // SizeChanged may have fired while _Bands was still empty, when OnLayoutChange
                    // returns early, so the spacing is applied here once the bands exist.
                    OnLayoutChange();

                    // Without bands UpdateValues would call Init again, without end.
                    if (_Bands.Count > 0)
                        UpdateValues(own);
                }
            }
        }

        /// <summary>
        /// Every left-key event on the first band is marked handled, including repeats and key-up,
        /// so focus never moves on inside the panel. Only the first key-down plays a sound and
        /// hands focus to the owner with false.
        /// </summary>
        public void FirstBandMyKeyPress(object sender, UICKeyEventArgs args, ref bool handled)
        { // for first only left
            if (args.Key == MyKeycode.MK_LEFT)
            {
                if (args.RepeatCount0ForFirst == 0 && args.bIsDown)
                {
                        UiSounds.PlayLeft();

                        _Owner.IEqualizerIternalApi_FocusFromBands(false);
                }
                handled = true;
            }
        }
        /// <summary>
        /// This mirrors FirstBandMyKeyPress for the right key on the last band and hands focus to
        /// the owner with true.
        /// </summary>
        public void LastBandMyKeyPress(object sender, UICKeyEventArgs args, ref bool handled)
        { // for last only right
            if (args.Key == MyKeycode.MK_RIGHT)
            {
                {
                    if (args.RepeatCount0ForFirst == 0 && args.bIsDown)
                    {
                        UiSounds.PlayRight();

                        _Owner.IEqualizerIternalApi_FocusFromBands(true);
                    }
                }
                handled = true;
            }
        }

        public void OnDestroy()
        {
        }

        /// <summary>
        /// Reads the band values and their min/max range from the engine. When there is no engine,
        /// the values stay null and the bands fall back to the neutral setting below.
        /// </summary>
        public void UpdateValues(IEqualizerIternalApi own)
        {
            short nmin = 0, nmax = 0;
            List<short> val = null;

            bool bExt;
            var e = CPC.Engines.Main.GetEqualizer(false, out bExt);
            if (e != null)
            {
                val = e.GetBandsValues(out nmin, out nmax);
            }

            // If the engine now reports values but no bands were built, Init builds them. Init
            // calls this method again itself once bands exist, and the loops below then run over
            // the new bands.
            if (val != null && _Bands.Count == 0)
                this.Init(own);

            // With no values, or a count that differs from the bands (for example 10 values for 8
            // bands), each band is set to 0 on a -1..1 range instead of reading values by index.
            if (val == null || val.Count != _Bands.Count)
                for (int i = 0; i < _Bands.Count; i++)
                    _Bands[i].SetValue(0, -1, 1);
            else
            {
                // The short range is widened to float because SetValue takes the range as floats.
                float fmin = nmin, fmax = nmax;
                for (int i = 0; i < _Bands.Count; i++)
                    _Bands[i].SetValue(val[i], fmin, fmax);
            }
        }


        /// <summary>
        /// Making the panel visible refreshes the values from the engine first. Hiding it leaves
        /// the values untouched.
        /// </summary>
        public void Show(IEqualizerIternalApi own, bool v)
        {
            this.IsVisible = v;
            if (v)
                this.UpdateValues(own);

            // The first band takes focus only on show and only with a remote control, so that keys
            // act on the bands at once.
            if (v && InputTypeManager.bRcPressent && _Bands.Count > 0)
                _Bands[0].Focus();
        }

        /// <summary>
        /// The values are stored in band order and replace the whole preset list.
        /// </summary>
        public void SaveUserValues()
        {
            List<short> lst = new List<short>();
            foreach (EqBandView b in _Bands)
                lst.Add(b.GetValue());

            Options.UserPresetValues = lst;
        }

        /// <summary>
        /// Focuses the first band if any exist. DoRightKey does the same for the last band.
        /// </summary>
        public void DoLeftKey()
        {
            if (_Bands.Count > 0)
            {
                _Bands[0].Focus();
            }
        }
        public void DoRightKey()
        {
            if (_Bands.Count > 0)
            {
                _Bands[_Bands.Count - 1].Focus();
            }
        }

    }
}

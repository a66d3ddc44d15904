/*
 * Shows one equalizer band as a focusable column: the value as text, a bar filled in proportion
 * within the band's range, and the frequency label. Up and Down step the value by one within that
 * range and pass the new value to the owner. Left and Right move the focus to the neighbouring
 * view in the parent layout. Enter and Back are left to the owner. Until SetValue is called, the
 * range is -1 to 1.
 */
using System;
using PriroRel.MyViews.Helpers;
using ProgSharedRes;
using UIC;
using UIC.Actions;
using UIC.AppWindows;
using UIC.Helpers;
using UIC.PlatformDepended;
using Xamarin.Forms;
using static UIC.UicApi;

namespace PriroRel.UiOsd
{
    /// <summary>
    /// One band of the equalizer: its value as a bar over its frequency. Up and Down change the
    /// value a step, Left and Right move to the next band; a change goes to the engine and makes
    /// the values the user's.
    /// </summary>
    class EqBandView : StackLayout, IFormsMyControl
    {
        public readonly FormsMyControlHelper _FormsMyControlHelper;
        readonly IEqualizerIternalApi _Owner;
        readonly short _Index;
        readonly ProgressBar _Bar = new ProgressBar();
        readonly Label _Value = new Label() { HorizontalTextAlignment = TextAlignment.Center };
        float _Min = -1, _Max = 1;
        /// <summary>
        /// The shown value rounded to a whole number; key steps start from it, not from the
        /// unrounded value.
        /// </summary>
        short _ValueNow;

        public EqBandView(int freq, IEqualizerIternalApi own, short index, AppWindow wnd)
        {
            _Owner = own;
            _Index = index;
            Spacing = 0;
            _FormsMyControlHelper = new FormsMyControlHelper(this) { IsFocusable = true };
            _FormsMyControlHelper.MyKeyPress += OnKey;
            _Bar.ProgressColor = MyColors.MainColor;
            _Bar.VerticalOptions = LayoutOptions.FillAndExpand;
            _Value.FontSize = Dimentions.Font_Small;
            _Value.TextColor = MyColors.MainColor;
            Children.Add(_Value);
            Children.Add(_Bar);
            // Frequencies of 1000 and above are shown in thousands using integer division, so 1500
            // shows as 1k and 250 stays 250.
            Children.Add(new Label() { Text = freq >= 1000 ? (freq / 1000) + "k" : freq.ToString(), FontSize = Dimentions.Font_Small, TextColor = MyColors.SecondColor, HorizontalTextAlignment = TextAlignment.Center });
        }

        public FormsMyControlHelper FormsMyControlHelper { get { return _FormsMyControlHelper; } }

        public void SetValue(float value, float min, float max)
        {
            _Min = min;
            _Max = max;
            _ValueNow = (short)Math.Round(value);
            // The bar shows the value's fraction of the range; value 3 in -12..12 gives 15/24 =
            // 0.625. An empty or inverted range shows an empty bar.
            _Bar.Progress = max > min ? (value - min) / (max - min) : 0;
            _Value.Text = _ValueNow.ToString();
        }

        public short GetValue()
        {
            return _ValueNow;
        }

        void Change(int step)
        {
            // The new value is clamped to the range, so a step past an end leaves the value
            // unchanged and only plays the error sound; at 12 with max 12, Up stays at 12.
            short v = (short)Math.Max(_Min, Math.Min(_Max, _ValueNow + step));
            if (v == _ValueNow)
            {
                UiSounds.PlayError();
                return;
            }
            // The view updates first; then the owner gets the new value and is told which band
            // changed.
            SetValue(v, _Min, _Max);
            _Owner.IEqualizerIternalApi_SetEqualizervalue(_Index, v);
            _Owner.IEqualizerIternalApi_OnBandValueChange(_Index);
        }

        void OnKey(object sender, UICKeyEventArgs args, ref bool handled)
        {
            switch (args.UpdatedKey)
            {
                case MyKeycode.DirUp:
                    if (args.bIsDown)
                        Change(1);
                    handled = true;
                    break;
                case MyKeycode.DirDown:
                    if (args.bIsDown)
                        Change(-1);
                    handled = true;
                    break;
                case MyKeycode.DirLeft:
                case MyKeycode.DirRight:
                    if (args.bIsDown)
                    {
                        var bands = Parent as Layout<View>;
                        // The neighbour is found by position in the parent. At the first or last
                        // band, or with no layout parent, the focus stays and no sound plays.
                        int i = bands == null ? -1 : bands.Children.IndexOf(this) + (args.UpdatedKey == MyKeycode.DirLeft ? -1 : 1);
                        if (i >= 0 && i < bands.Children.Count)
                        {
                            if (args.UpdatedKey == MyKeycode.DirLeft)
                                UiSounds.PlayLeft();
                            else
                                UiSounds.PlayRight();
                            ((FtvAppWindows.AppWindowForms)AppWindowsManager.CurrentWindow).FocusManager.DoRequestFocus(bands.Children[i]);
                        }
                    }
                    // Both key down and key up are marked handled for the arrows.
                    handled = true;
                    break;
                case MyKeycode.Enter:
                case MyKeycode.Back:
                    // On key down the owner decides whether the key is taken; the matching key up
                    // is always marked handled.
                    if (args.bIsDown)
                        handled = _Owner.IEqualizerIternalApi_OnOkInBand();
                    else
                        handled = true;
                    break;
            }
        }
    }
}

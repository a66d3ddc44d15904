using System;
using Xamarin.Forms;

namespace PriroRel.MyViews
{
    /// <summary>
    /// The zoom's bar: Value is the zoom in percent within the zoom's bounds; a touch reports the
    /// fraction 0..1 of the bar it is at.
    /// </summary>
    class ZoomCustomView : Slider
    {
        public event Action<float> TouchChanging;
        bool _bSetting;

        public ZoomCustomView()
        {
            // Maximum first: a minimum above the slider's default maximum of 1 throws.
            Maximum = UIC.Actions.Items.ZoomIn.ZoomMax;
            Minimum = UIC.Actions.Items.ZoomIn.ZoomMin;
            Value = 100;
            ValueChanged += (s, e) =>
            {
                if (!_bSetting)
                    TouchChanging?.Invoke((float)((e.NewValue - Minimum) / (Maximum - Minimum)));
            };
        }

        public new int Value
        {
            get { return (int)Math.Round(base.Value); }
            set
            {
                _bSetting = true;
                base.Value = value;
                _bSetting = false;
            }
        }
    }
}

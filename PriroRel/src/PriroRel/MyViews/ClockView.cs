using System;
using PriroRel.MyViews.Helpers;
using ProgSharedRes;
using UIC;
using UIC.AppWindows;
using UIC.OSD;
using Xamarin.Forms;

namespace PriroRel.MyViews
{
    /// <summary>
    /// The time of day in a toolbar; while the OSD asks for a percent (the battery), the percent.
    /// </summary>
    class ClockView : Label, IFormsMyControl
    {
        public readonly FormsMyControlHelper _FormsMyControlHelper;
        readonly OSDManager _OSD;

        public ClockView(AppWindow o)
        {
            _FormsMyControlHelper = new FormsMyControlHelper(this);
            FontSize = Dimentions.Font_Medium;
            TextColor = MyColors.MainColor;
            _OSD = o.OSD;
            if (_OSD != null)
                _OSD.ClockPercentChanged += OnTimer;
            OnTimer();
        }

        public FormsMyControlHelper FormsMyControlHelper { get { return _FormsMyControlHelper; } }

        public void OnTimer()
        {
            int percent = _OSD == null ? -1 : _OSD.ClockPercent;
            Text = percent >= 0 ? percent + "%" : DateTime.Now.ToString("HH:mm");
        }

        public void OnDestroy()
        {
            if (_OSD != null)
                _OSD.ClockPercentChanged -= OnTimer;
        }
    }

    /// <summary>
    /// The battery's charge as a bar; Value is 0..1.
    /// </summary>
    class BattaryLevelView : ProgressBar
    {
        public BattaryLevelView()
        {
            ProgressColor = MyColors.MainColor;
        }

        public float Value
        {
            get { return (float)Progress; }
            set { Progress = value; }
        }
    }
}

using System;
using CPC.Engines;
using PriroRel.MyViews;
using UIC;
using UIC.AppWindows;
using UIC.Helpers;
using Xamarin.Forms;

namespace PriroRel.OSD
{
    /// <summary>
    /// The timeshift over the video: the begin, play and end times of the buffer and its bar;
    /// Left, Right and Enter move the playback as on the channel info's bar.
    /// </summary>
    class OSDTimeShift : BaseUIBottomPanel
    {
        readonly StackLayout _MainLayout = new StackLayout();
        readonly StackLayout _BarZone = new StackLayout();
        readonly DescriptionLabel _Times = new DescriptionLabel();
        ChannelInfoTimeShiftModel _Model;
        DateTime _MarkerUtc;

        public OSDTimeShift(AppWindow o) : base(o)
        {
        }

        public override View CreateView()
        {
            _MainLayout.Padding = new Thickness(Dimentions.LeftRightBorder);
            _MainLayout.BackgroundColor = ProgSharedRes.MyColors.OSDTimeshiftBackground;
            _MainLayout.Children.Add(_Times);
            _MainLayout.Children.Add(_BarZone);
            _Model = new ChannelInfoTimeShiftModel(_BarZone, (utc, ev) => _MarkerUtc = utc, Main.IsProgEngineWorking, false, OwnerAppWindow);
            return _MainLayout;
        }

        public override void AfterCreate()
        {
            OnTimer();
        }

        /// <summary>
        /// The marker's time while the bar tracks, else the play position.
        /// </summary>
        public override void OnTimer()
        {
            _Model.OnTimer();
            HybridTimeShift ts = HybridTimeShift._m;
            DateTime pos = _Model.IsTimeShiftControlTrackingMode ? _MarkerUtc : ts.UtcPosition;
            _Times.Text = Time(ts.UtcBeginTime) + " / " + Time(pos) + " / " + Time(ts.UtcEndTime);
        }

        static string Time(DateTime utc)
        {
            return utc.ToLocalTime().ToString("HH:mm:ss");
        }

        public override bool OsdOnKeypress(UICKeyEventArgs args, ref bool ProcessByGui)
        {
            bool result;
            if (!_Model.OnKeypress(args, out result))
                return false;
            OnTimer();
            return true;
        }

        public override void OnDestroy()
        {
            _Model.OnDestory();
        }
    }
}

using System;
using BaseTypes;
using CPC.Engines;
using EPG.Data;
using UIC;
using UIC.Actions;
using UIC.AppWindows;
using UIC.Helpers;
using Xamarin.Forms;

namespace PriroRel.OSD
{
    /// <summary>
    /// The bar of the timeshift buffer at the play position: while it tracks, Left and Right move
    /// its marker and the guide follows the marker's time.
    /// </summary>
    class PanelTimeShiftBar : ProgressBar
    {
        public bool IsTrakingMode;
    }

    partial class ChannelInfoTimeShiftModel
    {
        public const int STEP_SECONDS = 30;
        readonly StackLayout _Zone;
        readonly Action<DateTime, EpgEvent> _OnChangedEvent;
        readonly AppWindow OwnerAppWindow;
        public readonly PanelTimeShiftBar _PanelTimeShiftBar = new PanelTimeShiftBar();
        DateTime _MarkerUtc = DateTime.MinValue;

        public ChannelInfoTimeShiftModel(StackLayout zone, Action<DateTime, EpgEvent> onChangedEvent, bool isProgEngineWorking, bool isManualChannelInfo, AppWindow wnd)
        {
            _Zone = zone;
            _OnChangedEvent = onChangedEvent;
            OwnerAppWindow = wnd;
            _Zone.Children.Add(_PanelTimeShiftBar);
            g_TimeShiftVisibleChanged += OnVisibleChanged;
            UpdateVisible();
        }

        public bool IsTimeShiftControlTrackingMode { get { return _PanelTimeShiftBar.IsTrakingMode; } }

        void OnVisibleChanged(bool fromUser)
        {
            UpdateVisible();
        }

        /// <summary>
        /// The bar shows while the buffer can pause; on the radio screen only when its option
        /// says so.
        /// </summary>
        void UpdateVisible()
        {
            bool radio = CurrentChannelStore.UI_GetCurrent_Channel() != null && CurrentChannelStore.UI_GetCurrent_Channel().GetChannelType() == EChannelType.ctRadio;
            _Zone.IsVisible = HybridTimeShift._m.IsPausePossible && (!radio || Options.bShowTimeshiftForRadio) && !(GraphStatus.g_CurrentStatus != null && GraphStatus.g_CurrentStatus.IsError);
        }

        public void _StateManager_UpdateTimeshiftVisibleAfterErrorChange()
        {
            UpdateVisible();
        }

        public void OnTimer()
        {
            HybridTimeShift ts = HybridTimeShift._m;
            if (ts.UtcEndTime <= ts.UtcBeginTime)
                return;
            DateTime pos = _MarkerUtc == DateTime.MinValue ? ts.UtcPosition : _MarkerUtc;
            double p = (pos - ts.UtcBeginTime).TotalSeconds / (ts.UtcEndTime - ts.UtcBeginTime).TotalSeconds;
            Sync(() => _PanelTimeShiftBar.Progress = Math.Max(0, Math.Min(1, p)));
        }

        static void Sync(Action a)
        {
            CPC.PlatformDepended.Sync.UIRunAsync(a);
        }

        /// <summary>
        /// A new channel: the marker goes back to live.
        /// </summary>
        public void OnUpdate(Channel ch)
        {
            _MarkerUtc = DateTime.MinValue;
            _PanelTimeShiftBar.IsTrakingMode = false;
            UpdateVisible();
        }

        /// <summary>
        /// Left and Right move the marker a step within the buffer while the bar shows; Enter ends
        /// the tracking: the playback goes to the marker.
        /// </summary>
        public bool OnKeypress(UICKeyEventArgs args, out bool result)
        {
            result = false;
            if (!_Zone.IsVisible)
                return false;
            HybridTimeShift ts = HybridTimeShift._m;
            switch (args.UpdatedKey)
            {
                case MyKeycode.DirLeft:
                case MyKeycode.DirRight:
                    if (args.bIsDown)
                    {
                        DateTime from = _MarkerUtc == DateTime.MinValue ? ts.UtcPosition : _MarkerUtc;
                        DateTime to = from.AddSeconds(args.UpdatedKey == MyKeycode.DirLeft ? -STEP_SECONDS : STEP_SECONDS);
                        if (to < ts.UtcBeginTime)
                            to = ts.UtcBeginTime;
                        if (to > ts.UtcEndTime)
                            to = ts.UtcEndTime;
                        _MarkerUtc = to;
                        _PanelTimeShiftBar.IsTrakingMode = true;
                        _OnChangedEvent(to, null);
                        OnTimer();
                    }
                    result = true;
                    return true;
                case MyKeycode.Enter:
                    if (!_PanelTimeShiftBar.IsTrakingMode)
                        return false;
                    if (args.bIsDown)
                    {
                        _PanelTimeShiftBar.IsTrakingMode = false;
                        ts.Seek(_MarkerUtc);
                        _MarkerUtc = DateTime.MinValue;
                    }
                    result = true;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The bar is shorter in the small video modes.
        /// </summary>
        public void OnUpdateSize(EVideoPanelMode mode)
        {
            _PanelTimeShiftBar.HeightRequest = mode == EVideoPanelMode.Small || mode == EVideoPanelMode.Miniature ? 4 : 8;
        }

        public void OnDestory()
        {
            g_TimeShiftVisibleChanged -= OnVisibleChanged;
        }
    }
}

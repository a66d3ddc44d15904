using System;
using UIC.AppWindows;

namespace UIC.OSD
{
    /// <summary>
    /// The on-screen display over the video of the main window; the platform's manager builds
    /// its panels.
    /// </summary>
    public abstract class OSDManager
    {
        public readonly AppWindow OwnerAppWindow;

        int _ClockPercent = -1;

        /// <summary>
        /// The clock views show the percent instead of the time while it is 0 or more.
        /// </summary>
        public event Action ClockPercentChanged;

        protected OSDManager(AppWindow w)
        {
            OwnerAppWindow = w;
        }

        public int ClockPercent { get { return _ClockPercent; } }

        /// <summary>
        /// -1 gives the time back to the clocks.
        /// </summary>
        public void DoClockViewSetPercent(int percent)
        {
            if (percent == _ClockPercent)
                return;
            _ClockPercent = percent;
            ClockPercentChanged?.Invoke();
        }

        /// <summary>
        /// Closes the OSD panel that is open.
        /// </summary>
        public abstract void IOSDPanelOwner_Close();

        bool _LeftMenuVisible;

        /// <summary>
        /// The menu showed or hid; the OSD panels make room for it.
        /// </summary>
        public event Action<bool> LeftMenuVisibleChanged;

        public bool LeftMenuVisible_LastValue { get { return _LeftMenuVisible; } }

        public void OnLeftMenuVisibleChanged(bool visible)
        {
            _LeftMenuVisible = visible;
            LeftMenuVisibleChanged?.Invoke(visible);
        }

        /// <summary>
        /// A swipe over the video changed a value: the OSD shows it for a while. A timeshift drag
        /// that did not finish was cancelled: it is forgotten.
        /// </summary>
        public event Action OnAfterSwipe;

        public void AfterSwipe()
        {
            TimeShiftTimeWindow.Cancel();
            OnAfterSwipe?.Invoke();
        }

        /// <summary>
        /// The screen's brightness changed: the OSD shows it.
        /// </summary>
        public event Action BrightnessChanged;

        public void OnBrightnessChanged()
        {
            BrightnessChanged?.Invoke();
        }

        public readonly TimeShiftTimeWindow TimeShiftTimeWindow = new TimeShiftTimeWindow();

        bool _bTimeshiftShown;

        /// <summary>
        /// The timeshift panel showed or hid.
        /// </summary>
        public event Action<bool> TimeshiftShownChanged;

        public bool IsTimeshiftShown { get { return _bTimeshiftShown; } }

        public virtual void ShowTimeshift(bool show)
        {
            _bTimeshiftShown = show;
            TimeshiftShownChanged?.Invoke(show);
        }

        /// <summary>
        /// The OSD goes back to nothing over the video, or only the record state.
        /// </summary>
        public virtual void ToNoneOrRecordMode()
        {
            IOSDPanelOwner_Close();
            if (_bTimeshiftShown)
                ShowTimeshift(false);
        }

        /// <summary>
        /// The OSD panels fit themselves to the new orientation.
        /// </summary>
        public abstract void OnRotate();

        /// <summary>
        /// A key the focused view left; true when the OSD took it.
        /// </summary>
        public virtual bool OnKey(Helpers.UICKeyEventArgs args)
        {
            return false;
        }
    }
}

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

        /// <summary>
        /// The OSD panels fit themselves to the new orientation.
        /// </summary>
        public abstract void OnRotate();
    }
}

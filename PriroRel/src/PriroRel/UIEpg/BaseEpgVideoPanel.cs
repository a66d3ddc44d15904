using System;
using System.Timers;
using CPC.PlatformDepended;
using UIC.AppWindows;
using UIC.LeftMenuPages;
using UIC.UIManager;
using Xamarin.Forms;

namespace PriroRel.UIEpg
{
    /// <summary>
    /// Keys a guide list leaves to its panel.
    /// </summary>
    interface IUIKeyEvent
    {
        void IUIKeyEvent_OnRight();
        void IUIKeyEvent_OnLeft();
        void IUIKeyEvent_OnFocus();
    }

    /// <summary>
    /// A guide panel of the video area. Between BaseEpgOnCreate and BaseEpgOnDestroy a timer ticks
    /// every half minute, so the panel follows the time; once its view is in the window,
    /// AfterCreatePanel runs.
    /// </summary>
    abstract class BaseEpgVideoPanel : BaseVideoPanel, ICreateView
    {
        public const double TIMER_MS = 30000;
        public readonly AppWindow OwnerAppWindow;
        Timer _Timer;

        protected BaseEpgVideoPanel(AppWindow wnd)
        {
            OwnerAppWindow = wnd;
        }

        public abstract View CreateView(MyBundle state);

        public virtual void AfterCreatePanel()
        {
        }

        /// <summary>
        /// True when the panel took Back.
        /// </summary>
        public override bool OnBackPressed(EBackType bt, bool isHardwareKey)
        {
            return false;
        }

        public override bool OnMenuButton()
        {
            return false;
        }

        /// <summary>
        /// Back with the menu hidden leaves the guide for the TV picture.
        /// </summary>
        public override bool OnBackKey()
        {
            OwnerAppWindow.VideoPanelManager.SetMode(EVideoPanelMode.TVNormal, null);
            return true;
        }

        /// <summary>
        /// The scheduler's tasks changed: the marks of planned records follow.
        /// </summary>
        protected virtual void UpdateSchedulerList(object sender, EventArgs ar)
        {
        }

        protected virtual void OnTimer(object source, EventArgs e)
        {
        }

        protected void BaseEpgOnCreate(bool withTimer)
        {
            if (withTimer)
            {
                _Timer = new Timer(TIMER_MS);
                _Timer.Elapsed += (s, e) => OnTimer(s, e);
                _Timer.Start();
            }
            CPC.Scheduler.CPCScheduler._m.Changed += OnSchedulerChanged;
            Sync.UIRunAsync(AfterCreatePanel);
        }

        void OnSchedulerChanged(object sender, EventArgs ar)
        {
            Sync.UIRunAsync(() => UpdateSchedulerList(sender, ar));
        }

        protected void BaseEpgOnDestroy()
        {
            CPC.Scheduler.CPCScheduler._m.Changed -= OnSchedulerChanged;
            if (_Timer != null)
            {
                _Timer.Stop();
                _Timer.Dispose();
                _Timer = null;
            }
        }
    }
}

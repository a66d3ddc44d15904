using UIC.AppWindows;
using UIC.Helpers;
using Xamarin.Forms;

namespace PriroRel.OSD
{
    /// <summary>
    /// A panel of the OSD: it builds its view, follows the timer and may take keys while open.
    /// </summary>
    abstract class BaseUIPanel
    {
        public readonly AppWindow OwnerAppWindow;

        protected BaseUIPanel(AppWindow o)
        {
            OwnerAppWindow = o;
        }

        public abstract View CreateView();

        /// <summary>
        /// The view is in the window.
        /// </summary>
        public virtual void AfterCreate()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnTimer()
        {
        }

        /// <summary>
        /// The state the panel shows changed.
        /// </summary>
        public virtual void UpdateInformation()
        {
        }

        /// <summary>
        /// True when the panel took the key.
        /// </summary>
        public virtual bool OsdOnKeypress(UICKeyEventArgs args, ref bool ProcessByGui)
        {
            return false;
        }
    }

    /// <summary>
    /// An OSD panel at the top of the video: the toolbar.
    /// </summary>
    abstract class BaseUITopPanel : BaseUIPanel
    {
        protected BaseUITopPanel(AppWindow o) : base(o)
        {
        }
    }

    /// <summary>
    /// An OSD panel at the bottom of the video: volume, zoom, channel info.
    /// </summary>
    abstract class BaseUIBottomPanel : BaseUIPanel
    {
        protected BaseUIBottomPanel(AppWindow o) : base(o)
        {
        }
    }
}

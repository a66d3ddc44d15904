namespace UIC.AppWindows
{
    /// <summary>
    /// Places the panels of one window: the menu on the left, the video with its OSD, and the
    /// content panels. The platform's manager sizes the views.
    /// </summary>
    public abstract class PanelsLayoutManager
    {
        /// <summary>
        /// How the menu and the video share the window.
        /// </summary>
        public enum EPLMMode
        {
            /// <summary>Video only, no menu.</summary>
            Fullscreen,
            /// <summary>Menu beside the video.</summary>
            HalfWidthMode,
            /// <summary>Guide list beside the video; in portrait under it.</summary>
            EpgListHalfWidthMode,
            /// <summary>Menu over the whole window.</summary>
            FullWidthMode,
        }

        public readonly AppWindow OwnerAppWindow;
        protected EPLMMode _PlmMode = EPLMMode.Fullscreen;
        /// <summary>
        /// Set while a batch of changes is made; the sizes are worked out once at its end.
        /// </summary>
        protected bool bSkipLauoutChanges;
        protected bool _bIsResizeMode;

        protected PanelsLayoutManager(AppWindow wnd)
        {
            OwnerAppWindow = wnd;
        }

        public EPLMMode PlmMode
        {
            get { return _PlmMode; }
        }

        public bool IsResizeMode
        {
            get { return _bIsResizeMode; }
        }

        public void SetPlmMode(EPLMMode mode)
        {
            SetPlmMode2(mode);
            UpdatePanelSizes(false, false);
        }

        public void StopLayoutCalculation()
        {
            bSkipLauoutChanges = true;
        }

        public void ResumeLayoutCalculation()
        {
            bSkipLauoutChanges = false;
            UpdatePanelSizes(true, false);
        }

        public abstract bool IsMouseInMenuPanel();
        public abstract void OnMainScreenResize();
        public abstract void BeforeResizingEvents(double width, double height);
        protected abstract void UpdatePanelSizes(bool force, bool inResizeTime);
        protected abstract void SetPlmMode2(EPLMMode mode);
        public abstract void OnBeginResize(bool fromTouch);
        public abstract void OnEndResize();

        /// <summary>
        /// After a rotation the panels are sized for the new orientation.
        /// </summary>
        public virtual void AfterRotate()
        {
            UpdatePanelSizes(true, false);
        }
    }
}

namespace UIC.AppWindows
{
    /// <summary>
    /// The native parts of the host window around the screens (navigation and title bars).
    /// </summary>
    public abstract class IPlatformUI
    {
        /// <summary>
        /// The native bars take the colours of the theme just applied.
        /// </summary>
        public abstract void OnApplyTheme();

        /// <summary>
        /// The width of the host's vertical scroll bar, that lists keep free at their right.
        /// </summary>
        public abstract double ScrollBarWidth();
    }
}

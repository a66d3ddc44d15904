namespace CPC.Customization
{
    /// <summary>
    /// Process-wide flags of the screens.
    /// </summary>
    public static class GlobalUI
    {
        public static bool bTransparentUiBackground;
        /// <summary>
        /// The screen does not rotate; every size counts as landscape.
        /// </summary>
        public static bool bImpossibleChangeOrientation;
        /// <summary>
        /// The window may fit itself to the video.
        /// </summary>
        public static bool bPossibleAutoFitAppWindow;
        /// <summary>
        /// A right click or long press opens a context menu.
        /// </summary>
        public static bool bPossibleContextMenu = true;
    }
}

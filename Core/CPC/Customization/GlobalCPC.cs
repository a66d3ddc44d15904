namespace CPC.Customization
{
    /// <summary>
    /// The platform the screens run on; the TV platforms lay out for a remote control. Wpf is the
    /// Windows desktop.
    /// </summary>
    public enum ECpcPlatform { Desktop, Android, iOS, macOS, Pro4, Tizen9, Tizen20, Tizen23, Tizen24, Tizen25, Tizen30, Wpf = Desktop }

    /// <summary>
    /// Process-wide flags of the core.
    /// </summary>
    public static class GlobalCPC
    {
        /// <summary>
        /// Screenshot mode: generic icons instead of real logos, for clean screenshots.
        /// </summary>
        public static bool bScreenShortMode;
        /// <summary>
        /// Screenshot mode also shows sample captions and guide in place of the real ones.
        /// </summary>
        public static bool bScreenShortModeHideCaptions;
        /// <summary>
        /// The recording engine is there, so the guide offers planned records.
        /// </summary>
        public static bool IsProgDVBEnginePossible = true;
        /// <summary>
        /// Decoding uses the Windows codecs.
        /// </summary>
        public static bool IsWinCodecsMode;
        public static string ApplicationName = "";
        /// <summary>
        /// The platform the program runs on; the program's start sets it.
        /// </summary>
        public static ECpcPlatform CpcPlatform = ECpcPlatform.Desktop;

        /// <summary>
        /// The desktop program, which runs on Windows.
        /// </summary>
        public static bool IsAnyWindowsCpcPlatform
        {
            get { return CpcPlatform == ECpcPlatform.Desktop; }
        }
        /// <summary>
        /// The guide list and the TV picture share the left-and-OSD container.
        /// </summary>
        public static bool bNewEpg = true;
        /// <summary>
        /// Several graphs play at once: picture-in-picture windows.
        /// </summary>
        public static bool bSupportMultiChannel2 = true;
    }
}

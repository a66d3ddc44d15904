namespace CPC.Customization
{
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
        /// Decoding uses the Windows codecs.
        /// </summary>
        public static bool IsWinCodecsMode;
        public static string ApplicationName = "";
    }
}

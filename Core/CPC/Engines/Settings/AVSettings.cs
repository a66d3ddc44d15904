namespace CPC.Engines.Settings
{
    /// <summary>
    /// Audio and video settings of the engines.
    /// </summary>
    public static class AVSettings
    {
        /// <summary>
        /// The user's subtitle scale; 1 is the normal size.
        /// </summary>
        public static double SubtitlesScale = 1.0;
    }
}

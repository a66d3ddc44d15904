namespace UIC
{
    /// <summary>
    /// The user's options of the screens.
    /// </summary>
    public class Options
    {
        public enum EColorScheme { Undef, Dark, DarkBlack, Gray, Contrast, Blue, Red, Green }

        /// <summary>
        /// Name of the ".skin" file in the skin folder; empty for the built-in look.
        /// </summary>
        public static string SkinFileName = "";
        public static EColorScheme ColorScheme = EColorScheme.Undef;
        public static bool bHiContrastFocus;
        /// <summary>
        /// Alpha of the OSD and left panel backgrounds, 0..255; -1 leaves it to the skin or
        /// scheme.
        /// </summary>
        public static int OsdTransparency = -1;
        /// <summary>
        /// The menu and its popups sit at the right edge of the window instead of the left.
        /// </summary>
        public static bool RightMenuMode;
    }
}

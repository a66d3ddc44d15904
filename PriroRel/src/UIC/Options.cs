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
        /// <summary>
        /// Moving past the last item of a list goes on from the first, and back.
        /// </summary>
        public static bool bCyclicMoving = true;
        /// <summary>
        /// The main window stays over the other windows.
        /// </summary>
        public static bool bTopmostWindow;

        public enum EProVersionRegistredState { Undef, Disabled, Enabled }
        /// <summary>
        /// A local registration that counts as bought; only a test sets it.
        /// </summary>
        public static EProVersionRegistredState ProVersionRegistred = EProVersionRegistredState.Undef;
        /// <summary>
        /// The equalizer's user preset, a value a band.
        /// </summary>
        public static System.Collections.Generic.List<short> UserPresetValues = new System.Collections.Generic.List<short>();
        /// <summary>
        /// The equalizer's preset; -1 is the user's own band values.
        /// </summary>
        public static short EqualizerPreset;
        /// <summary>
        /// The radio screen shows the equalizer's bands, and its timeshift bar.
        /// </summary>
        public static bool bShowRadioEqualizer = true;
        public static bool bShowTimeshiftForRadio;
        /// <summary>
        /// The sound's spectrum over the TV video, and on the radio screen in each orientation.
        /// </summary>
        public static bool bTvSpectrumVisible;
        public static bool bRadioPortretSpectrumVisible = true;
        public static bool bRadioLendscapeSpectrumVisible = true;

        /// <summary>
        /// Reads the screens' options from the common settings file ([UI]).
        /// </summary>
        public static void Load(Tools.NetIniFile ini)
        {
            SkinFileName = ini.GetString("UI", "SkinFileName", SkinFileName);
            EColorScheme cs;
            if (System.Enum.TryParse(ini.GetString("UI", "ColorScheme", ColorScheme.ToString()), out cs))
                ColorScheme = cs;
            bHiContrastFocus = ini.GetString("UI", "HiContrastFocus", bHiContrastFocus ? "1" : "0") == "1";
            bTopmostWindow = ini.GetString("UI", "TopmostWindow", bTopmostWindow ? "1" : "0") == "1";
            RightMenuMode = ini.GetString("UI", "RightMenuMode", RightMenuMode ? "1" : "0") == "1";
        }
    }
}

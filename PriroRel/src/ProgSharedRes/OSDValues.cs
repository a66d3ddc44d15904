/*
 * Groups derived OSD layout values: channel-info logo margins taken from the shared Dimentions
 * borders, and subtitle sizing limits.
 */
using Xamarin.Forms;
using UIC;
using static UIC.Dimentions;

namespace ProgSharedRes
{
    internal class OSDValues
    {
        internal class ChInfo
        {
            public static double LogoMarginLeft;
            public static double LogoMarginTop { get { return ChannelsItemsBorder; } }
            public static double LogoMarginBottom { get { return ChannelsItemsBorder; } }
            public static double LogoMarginRight { get { return LeftRightBorder; } }
        }
        internal class Subtitles
        {
            public const int SUBS_DEFAULT_CHARS_PER_LINE = 40;
            public const int SUBS_MIN_CHARS_FOR_FONT_CALC = 40;
            /// <summary>
            /// Recomputed on every read; for example, Font_ExtraLarge 20 and SubtitlesScale 1.2
            /// give 20 × 2.5 × 1.2 = 60.
            /// </summary>
            public static double MaxSubtitlesSize { get { return Font_ExtraLarge * 2.5 * CPC.Engines.Settings.AVSettings.SubtitlesScale; } }
        }
    }
}

/*
 * Computes the translucent three-colour background gradient and the OSD transparency, from the
 * current colour scheme or, when SkinManager.g_bSkinMode is set, from a loaded skin. ApplyValue
 * stores skin keys in static fields: three gradient colours, the ellipse centre and radii, and the
 * OSD alpha. SaveToText writes the same keys back, and ResetSkin restores the geometry defaults.
 * CreateGradientBackgroundColor reads the skin colours only in skin mode, so they need to be
 * loaded before skin mode is used.
 */
using System.Collections.Generic;
using System.Globalization;

using CPC.Managers;
using CPC.Tools;
using Tools;
using UIC;
using static UIC.Options;

namespace ProgSharedRes
{
    public class WFBackgroudManager
    {
        public enum EType { OSD, Global, Dialog, LeftPanel, FullscreenLeftPanel }
        protected enum EUseBackground { Unknow, Root, Left, LeftAndRight }
        protected EUseBackground _UseBackground = EUseBackground.Unknow;

        /// <summary>
        /// SaveToText writes these centre and radius values to skin text, ApplyValue replaces them,
        /// and ResetSkin restores these same starting values.
        /// </summary>
        public static float
            g_RadiusX = 1.25048f,
            g_RadiusY = 2.22308f,
            g_CenterX = 0.8f,
            g_CenterY = 1.03887f;
        /// <summary>
        /// The skin-supplied OSD alpha; it is used only in skin mode, and only when the user's
        /// OsdTransparency option is negative.
        /// </summary>
        static byte g_OsdTransparency = 192;

        private static Xamarin.Forms.Color g_SkinColor0, g_SkinColor1, g_SkinColor2;

        /// <summary>
        /// Precedence: a non-negative user OsdTransparency wins, then the skin's value, then the
        /// scheme. Contrast gives 16 × 14 = 224; Gray and any other scheme give 16 × 12 = 192.
        /// </summary>
        public static byte GetOsdTransparency()
        {
            if (UIC.Options.OsdTransparency >= 0)
                return (byte)UIC.Options.OsdTransparency;
            if (SkinManager.g_bSkinMode)
                return g_OsdTransparency;

            switch (UIC.Options.ColorScheme)
            {
                default:
                case Options.EColorScheme.Gray: return 16 * 12;                
                case Options.EColorScheme.Contrast: return 16 * 14;
            }
        }
        /// <summary>
        /// Uses the same precedence and numbers as GetOsdTransparency, so changing one without the
        /// other makes left panels and the OSD differ.
        /// </summary>
        public static byte GetLeftPanelTransparency()
        {
            if (UIC.Options.OsdTransparency >= 0)
                return (byte)UIC.Options.OsdTransparency;
            if (SkinManager.g_bSkinMode)
                return g_OsdTransparency;

            switch (UIC.Options.ColorScheme)
            {
                default:
                case Options.EColorScheme.Gray: return 16 * 12;
                case Options.EColorScheme.Contrast: return 16 * 14;
            }
        }
        /// <summary>
        /// Returns three colours, each with tr as its alpha. In skin mode each skin colour's alpha
        /// is scaled by tr/255 instead; for example, tr 192 gives about 0.753. If that throws, the
        /// error is logged and the scheme colours below are used.
        /// </summary>
        public static Xamarin.Forms.Color[] CreateGradientBackgroundColor(byte tr)
        {
            if (SkinManager.g_bSkinMode)
            {
                try
                {
                    double v = (double)tr / 255;
                    return new Xamarin.Forms.Color[] { ColorConv.MultiplyAlpha(g_SkinColor0, v), ColorConv.MultiplyAlpha(g_SkinColor1, v), ColorConv.MultiplyAlpha(g_SkinColor2, v) };
                }
                catch
                {
                    CPC.UILog.Log("CreateGradientBackgroundColor Error!");
                }
            }

            Xamarin.Forms.Color color0, color1, color2;

            switch (UIC.Options.ColorScheme)
            {
                case Options.EColorScheme.Gray:
                    color0 = ColorConv.FromRgba(48, 48, 48, tr);
                    color1 = ColorConv.FromRgba(30, 30, 30, tr);
                    color2 = ColorConv.FromRgba(6, 6, 6, tr);
                    break;
                case Options.EColorScheme.Contrast:
                    color0 = ColorConv.FromRgba(96, 96, 96, tr);
                    
                    // 96 × 0.64 = 61.44, which the byte cast truncates to 61.
                    color1 = ColorConv.FromRgba((byte)(96 * 0.64), (byte)(96 * 0.64), (byte)(96*0.64), tr);
                    color2 = ColorConv.FromRgba(11, 11, 11, tr);
                    break;
                case Options.EColorScheme.Red:
                    color0 = ColorConv.FromRgba(200, 116, 115, tr);
                    color1 = ColorConv.FromRgba(168, 50, 49, tr);
                    color2 = ColorConv.FromRgba(113, 35, 34, tr);
                    break;
                case Options.EColorScheme.Green:
                    color0 = ColorConv.FromRgba(0, 136, 64, tr);
                    color1 = ColorConv.FromRgba(1, 82, 37, tr);
                    color2 = ColorConv.FromRgba(2, 38, 11, tr);
                    break;
                case Options.EColorScheme.Blue:
                // Blue and any scheme not listed above share these colours.
                default:
                    color0 = ColorConv.FromRgba(0, 64, 136, tr);
                    color1 = ColorConv.FromRgba(1, 37, 82, tr);
                    color2 = ColorConv.FromRgba(2, 11, 38, tr);
                    break;
            }
            return new Xamarin.Forms.Color[] { color0, color1, color2 };
        }
        /// <summary>
        /// Writes the colours built with tr 255, so in skin mode the skin colours are scaled by
        /// 255/255 and keep their own alpha. ImageFileName is always written empty.
        /// </summary>
        public static void SaveToText(List<string> text)
        {
            text.Add("#app background");
            text.Add("ImageFileName=" );

            Xamarin.Forms.Color[] c = CreateGradientBackgroundColor(255);
            text.Add("BGGradientColor0=" + c[0].ToHex());
            text.Add("BGGradientColor1=" + c[1].ToHex());
            text.Add("BGGradientColor2=" + c[2].ToHex());

            text.Add("BGCenterX=" + g_CenterX.ToString());
            text.Add("BGCenterY=" + g_CenterY.ToString());
            text.Add("BGRadiusX=" + g_RadiusX.ToString());
            text.Add("BGRadiusY=" + g_RadiusY.ToString());

            // Written as "#" plus two hex digits; for example, 192 becomes "#C0". ApplyValue drops
            // the first character before parsing the hex, so both sides depend on that prefix.
            text.Add("OsdTransparency=#" + g_OsdTransparency.ToString("X2"));
        }

        /// <summary>
        /// Restores only the four geometry values; the skin colours and g_OsdTransparency keep
        /// whatever ApplyValue last stored.
        /// </summary>
        public static void ResetSkin()
        {
            g_RadiusX = 1.25048f;
            g_RadiusY = 2.22308f;
            g_CenterX = 0.8f;
            g_CenterY = 1.03887f;
        }

        /// <summary>
        /// Returns true for every key SaveToText writes except ImageFileName, and false for
        /// anything else. The stored gradient colours only take effect while skin mode is on.
        /// </summary>
        public static bool ApplyValue(string name, string value)
        {
            switch (name)
            {  
                case "BGGradientColor0":
                    g_SkinColor0 = ColorConv.FromHex(value);
                    return true;
                case "BGGradientColor1":
                    g_SkinColor1 = ColorConv.FromHex(value);
                    return true;
                case "BGGradientColor2":
                    g_SkinColor2 = ColorConv.FromHex(value);
                    return true;
                case "BGCenterX":
                    g_CenterX = (float)value.SafeToDouble1();
                    return true;
                case "BGCenterY":
                    g_CenterY = (float)value.SafeToDouble1();
                    return true;
                case "BGRadiusX":
                    g_RadiusX = (float)value.SafeToDouble1();
                    return true;
                case "BGRadiusY":
                    g_RadiusY = (float)value.SafeToDouble1();
                    return true;
                case "OsdTransparency":
                    byte.TryParse(value.Substring(1), NumberStyles.HexNumber, null, out g_OsdTransparency);
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Does nothing here; any theme work comes from an override.
        /// </summary>
        public virtual void ApplyTheme(bool ApplyTheme) { }
    }
}

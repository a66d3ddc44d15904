using Xamarin.Forms;

namespace ProgSharedRes
{
    /// <summary>
    /// Builds Forms colours from the byte, packed and hex forms that the palette and skins use.
    /// </summary>
    public static class ColorConv
    {
        public static Color FromRgba(int r, int g, int b, int a)
        {
            return Color.FromRgba(r, g, b, a);
        }
        /// <summary>
        /// From 0xAARRGGBB.
        /// </summary>
        public static Color FromUint(uint argb)
        {
            return Color.FromRgba((int)(argb >> 16) & 0xFF, (int)(argb >> 8) & 0xFF, (int)argb & 0xFF, (int)(argb >> 24));
        }
        public static Color FromUint(int argb)
        {
            return FromUint((uint)argb);
        }
        /// <summary>
        /// White at the given opacity, 0..1.
        /// </summary>
        public static Color FromTransparency(double alpha)
        {
            return new Color(1, 1, 1, alpha);
        }
        /// <summary>
        /// "#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB", as written by Color.ToHex.
        /// </summary>
        public static Color FromHex(string hex)
        {
            return Color.FromHex(hex);
        }
        public static Color MultiplyAlpha(Color c, double v)
        {
            return c.MultiplyAlpha(v);
        }
    }
}

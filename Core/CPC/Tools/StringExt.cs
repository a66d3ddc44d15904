using System.Globalization;

namespace CPC.Tools
{
    public static class StringExt
    {
        /// <summary>
        /// Parses a number written with a point or a comma as decimal separator; 0 when it is no
        /// number.
        /// </summary>
        public static double SafeToDouble1(this string s)
        {
            double d;
            if (s != null && double.TryParse(s.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            return 0;
        }
    }
}

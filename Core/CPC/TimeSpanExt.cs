using System;

namespace CPC
{
    public static class TimeSpanExt
    {
        /// <summary>
        /// "45 min", "1 h 30 min" or "50 s": the largest units the span has.
        /// </summary>
        public static string FlexTimeStringLocal(this TimeSpan t)
        {
            if (t.TotalHours >= 1)
                return (int)t.TotalHours + " h" + (t.Minutes > 0 ? " " + t.Minutes + " min" : "");
            if (t.TotalMinutes >= 1)
                return (int)t.TotalMinutes + " min";
            return Math.Max(0, (int)t.TotalSeconds) + " s";
        }
    }
}

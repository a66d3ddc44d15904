using System;

namespace EPG
{
    /// <summary>
    /// The time the current channel plays: DateTime.MinValue is live.
    /// </summary>
    public static class ChannelTime
    {
        static DateTime g_Time = DateTime.MinValue;

        public static DateTime GetTimeForOtt()
        {
            return g_Time;
        }
        public static void OnChangeChannel(DateTime time)
        {
            g_Time = time;
        }
    }
}

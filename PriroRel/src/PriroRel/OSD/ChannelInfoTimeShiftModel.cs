using System;

namespace PriroRel.OSD
{
    /// <summary>
    /// The timeshift bar of the channel info. Its visibility on the radio screen follows
    /// Options.bShowTimeshiftForRadio; DoChangeTimeShiftVisible tells the bars shown.
    /// </summary>
    partial class ChannelInfoTimeShiftModel
    {
        static event Action<bool> g_TimeShiftVisibleChanged;

        /// <summary>
        /// The option changed: the bars shown follow it; fromUser: the user changed it.
        /// </summary>
        public static void DoChangeTimeShiftVisible(bool fromUser)
        {
            g_TimeShiftVisibleChanged?.Invoke(fromUser);
        }
    }
}

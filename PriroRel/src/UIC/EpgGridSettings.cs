using UIC.AppWindows;

namespace UIC
{
    /// <summary>
    /// The user's guide options.
    /// </summary>
    public static class EpgGridSettings
    {
        /// <summary>
        /// The guide's look in the video area: the list or the grid.
        /// </summary>
        public static EVideoPanelMode EpgMode = EVideoPanelMode.EpgList;
        /// <summary>
        /// The guide list shows each event's description under its title.
        /// </summary>
        public static bool ShowDescription = true;
    }
}

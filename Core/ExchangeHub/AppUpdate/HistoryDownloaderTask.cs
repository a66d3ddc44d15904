namespace ExchangeHub.AppUpdate
{
    public class VersionParams
    {
        public string m_Version;
    }

    /// <summary>
    /// Fetches the version history, in the user's language where there is one.
    /// </summary>
    public static class HistoryDownloaderTask
    {
        public static string g_Language = "";

        public static void SetLocalization(string language)
        {
            g_Language = language ?? "";
        }
    }
}

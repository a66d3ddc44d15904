namespace BaseTypes.Tools
{
    public static class Log
    {
        /// <summary>
        /// The detailed logs are written.
        /// </summary>
        public static bool bEnabledLogs;
    }
}

namespace ProvidersEngine.PluginApiClient
{
    /// <summary>
    /// State shared with the provider plugins.
    /// </summary>
    public class PEMain
    {
        public static readonly PEMain st = new PEMain();
        /// <summary>
        /// The program was started with a command line, so plugins must not ask questions.
        /// </summary>
        public bool g_bCommandLinePresent;
    }
}

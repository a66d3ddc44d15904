using Tools;

namespace CPC.Engines.Settings
{
    /// <summary>
    /// Options of the core from the settings ini files.
    /// </summary>
    public static class CpcEnginesOptions
    {
        public static bool LogEnabled = true;
        /// <summary>
        /// Where the scheduler service waits for the desktop client, on this machine.
        /// </summary>
        public static string SchedulerServiceAddress = "127.0.0.1";
        public static int SchedulerServicePort = 5080;

        static string g_LoadedFrom;

        /// <summary>
        /// Loads the options once per common settings file: [Log] Enabled, [Service] Address and Port.
        /// </summary>
        public static void LoadSettingsIfFirstTime(NetIniFile osIni, NetIniFile commonIni)
        {
            if (g_LoadedFrom == commonIni.FileName)
                return;
            g_LoadedFrom = commonIni.FileName;
            LogEnabled = commonIni.GetString("Log", "Enabled", "1") != "0";
            SchedulerServiceAddress = commonIni.GetString("Service", "Address", "127.0.0.1");
            int.TryParse(commonIni.GetString("Service", "Port", "5080"), out SchedulerServicePort);
        }
    }
}

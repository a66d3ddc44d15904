using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CPC.Engines;
using CPC.Engines.Settings;
using NoPCLImp;
using Tools;

namespace UIC.Helpers
{
    /// <summary>
    /// Small calls the screens share: the settings files and the crash report.
    /// </summary>
    public static class ShortFunctions
    {
        public static NetIniFile CommonIni
        {
            get { return new NetIniFile(new PclFileImp(Path.Combine(MyFolders.GetDataPath().GetPath(), "ProgTV.ini")), true, null); }
        }

        public static NetIniFile OsIni
        {
            get { return new NetIniFile(new PclFileImp(Path.Combine(MyFolders.GetDataPath().GetPath(), "ProgTV.win.ini")), true, null); }
        }

        static bool g_bSettingsLoaded;

        /// <summary>
        /// Tunes the channel that plays again, after an error.
        /// </summary>
        public static void DoTryChannelAgain()
        {
            BaseTypes.Channel ch = CurrentChannelStore.UI_GetCurrent_Channel();
            if (ch != null)
                UicCPCMainManager.PlayChannel(BaseEngine.GraphID.Current(), ch);
        }

        /// <summary>
        /// Reads the two settings files: the engine's settings and the screens' options. Only the
        /// first call reads unless bReload is set.
        /// </summary>
        public static void LoadAllSettings(bool bReload)
        {
            if (g_bSettingsLoaded && !bReload)
                return;
            g_bSettingsLoaded = true;
            NetIniFile os = OsIni, common = CommonIni;
            CpcEnginesOptions.LoadSettingsIfFirstTime(os, common);
            EnginesSettings.Load2(os, common, "");
            Options.Load(common);
        }

        /// <summary>
        /// The lines of a crash report: caption, time, program version and OS, then the exception.
        /// </summary>
        public static List<string> GetExceptionReport(string caption, object exceptionObject)
        {
            var li = new List<string>();
            li.Add(caption);
            li.Add("Time: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            li.Add("Version: " + AppVersion.Version);
            li.Add("OS: " + Environment.OSVersion);
            li.AddRange((exceptionObject == null ? "(no exception object)" : exceptionObject.ToString()).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None));
            return li;
        }
    }

    /// <summary>
    /// The program's version, from its assembly.
    /// </summary>
    public static class AppVersion
    {
        public static string Version = "";

        public static void Init(Assembly a)
        {
            Version = a.GetName().Version.ToString();
        }
    }
}

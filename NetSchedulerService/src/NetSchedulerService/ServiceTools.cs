using System;
using System.IO;
using CPC.Engines.Settings;
using NoPCL;
using NoPCLImp;

namespace NetSchedulerService
{
    /// <summary>
    /// The service's folders, settings files and log.
    /// </summary>
    static class ServiceTools
    {
        const int LOG_DAYS = 14;

        internal static void Log(string s)
        {
            if (Tools.Log.g_Log == null)
                new Tools.Log(null, "", false);
            Tools.Log.g_Log.Write(s);
        }

        internal static string GetApplicationDataPath()
        {
            return Tools.MyFolders.GetDataPath().GetPath();
        }

        internal static PclFolder GetApplicationDataPathFolder()
        {
            return Tools.MyFolders.GetDataPath();
        }

        internal static string GetMyRootPath()
        {
            return Tools.MyFolders.GetApplicationPath().GetPath();
        }

        internal static bool IsLogsEnabled()
        {
            return CpcEnginesOptions.LogEnabled;
        }

        /// <summary>
        /// The logs folder (or its sub folder), created if missing, after deleting its log files
        /// older than two weeks.
        /// </summary>
        internal static string GetLogsDirectoryPathAndRemeveOld(string subFolder)
        {
            string dir = Tools.MyFolders.GetLogsPath().GetSubFolder(subFolder, true).GetPath();
            foreach (string f in Directory.GetFiles(dir, "*.log"))
            {
                try
                {
                    if (File.GetLastWriteTime(f) < DateTime.Now.AddDays(-LOG_DAYS))
                        File.Delete(f);
                }
                catch (IOException)
                {
                }
            }
            return dir;
        }

        /// <summary>
        /// The settings files the desktop program writes, read again on each call.
        /// </summary>
        internal static Tools.NetIniFile UI_OsIni
        {
            get { return new Tools.NetIniFile(new PclFileImp(Path.Combine(GetApplicationDataPath(), "ProgTV.win.ini")), true, null); }
        }

        internal static Tools.NetIniFile UI_CommonIni
        {
            get { return new Tools.NetIniFile(new PclFileImp(Path.Combine(GetApplicationDataPath(), "ProgTV.ini")), true, null); }
        }
    }
}

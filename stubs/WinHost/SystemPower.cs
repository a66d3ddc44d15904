// Stand-in for the system's power functions (standby, wake, shutdown): it only logs the command
// to "power.log" in the logs folder and leaves the machine as it is.
using System;
using System.IO;

namespace WinHost
{
    public static class SystemPower
    {
        public const string LOG_NAME = "power.log";

        public static void DoCommand(string command)
        {
            File.AppendAllText(Path.Combine(Tools.MyFolders.GetLogsPath().GetPath(), LOG_NAME),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + command + Environment.NewLine);
        }
    }
}

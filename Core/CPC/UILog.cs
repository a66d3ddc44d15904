using System;
using System.IO;

namespace CPC
{
    /// <summary>
    /// The screens' log: one timestamped line a call in "ui.log" of the logs folder.
    /// </summary>
    public static class UILog
    {
        private static readonly object g_Lock = new object();

        public static void Log(string s)
        {
            try
            {
                lock (g_Lock)
                    File.AppendAllText(Path.Combine(global::Tools.MyFolders.GetLogsPath().GetPath(), "ui.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + s + Environment.NewLine);
            }
            catch { }
        }
    }
}

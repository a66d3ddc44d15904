using System;
using System.IO;

namespace Tools
{
    /// <summary>
    /// The steps of the program's start, with the time since the first, in "startup.log" of the
    /// logs folder.
    /// </summary>
    public static class StartupLog
    {
        static readonly DateTime g_Start = DateTime.Now;

        public static void stWriteLine(string s)
        {
            try
            {
                File.AppendAllText(Path.Combine(MyFolders.GetLogsPath().GetPath(), "startup.log"),
                    string.Format("{0:HH:mm:ss.fff} +{1}ms {2}{3}", DateTime.Now, (int)(DateTime.Now - g_Start).TotalMilliseconds, s, Environment.NewLine));
            }
            catch { }
        }
    }
}

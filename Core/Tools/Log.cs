using System;
using System.Diagnostics;
using System.IO;
using NoPCL;

namespace Tools
{
    /// <summary>
    /// The program's log: timestamped lines in "&lt;name&gt;.log" of the logs folder. The last one
    /// created is the program's log.
    /// </summary>
    public class Log
    {
        public static Log g_Log;
        readonly string m_FileName;
        readonly bool m_bConsole;

        /// <summary>
        /// folder null: the logs folder; name empty: the program's name; bConsole: also write the
        /// lines to the console.
        /// </summary>
        public Log(PclFolder folder, string name, bool bConsole)
        {
            if (folder == null)
                folder = MyFolders.GetLogsPath();
            if (string.IsNullOrEmpty(name))
                name = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName);
            if (name == "mono" || name == "mono-sgen")
                name = AppDomain.CurrentDomain.FriendlyName.Replace(".exe", "");
            Directory.CreateDirectory(folder.GetPath());
            m_FileName = Path.Combine(folder.GetPath(), name + ".log");
            m_bConsole = bConsole;
            g_Log = this;
        }

        public string FileName
        {
            get { return m_FileName; }
        }

        public void Write(string s)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + s;
            if (m_bConsole)
                Console.WriteLine(line);
            try
            {
                lock (this)
                    File.AppendAllText(m_FileName, line + Environment.NewLine);
            }
            catch { }
        }
    }
}

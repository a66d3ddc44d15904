// Stand-in for Windows' global named mutex and the WM_SETTEXT message between two copies of a
// program: the running copy is a pid file in the temp folder, and a message is a file in that
// copy's inbox folder, which its window reads.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace WinHost
{
    public static class HostWindows
    {
        static string PidFile(string key)
        {
            return Path.Combine(Path.GetTempPath(), key + ".instance");
        }

        static string Inbox(string key)
        {
            return Path.Combine(Path.GetTempPath(), key + ".inbox");
        }

        /// <summary>
        /// True when no live process holds the key; this process then holds it.
        /// </summary>
        public static bool TryAcquireInstance(string key)
        {
            string f = PidFile(key);
            lock (typeof(HostWindows))
            {
                int pid;
                if (File.Exists(f) && int.TryParse(File.ReadAllText(f).Trim(), out pid) && IsAlive(pid))
                    return false;
                File.WriteAllText(f, Process.GetCurrentProcess().Id.ToString());
                // Texts left for a copy that ended are not this copy's.
                Directory.CreateDirectory(Inbox(key));
                foreach (string m in Directory.GetFiles(Inbox(key)))
                    File.Delete(m);
                return true;
            }
        }

        public static void ReleaseInstance(string key)
        {
            try
            {
                string f = PidFile(key);
                if (File.Exists(f) && File.ReadAllText(f).Trim() == Process.GetCurrentProcess().Id.ToString())
                    File.Delete(f);
            }
            catch { }
        }

        static bool IsAlive(int pid)
        {
            try
            {
                return !Process.GetProcessById(pid).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the text to the window of the copy that holds the key; false without one.
        /// </summary>
        public static bool SendText(string key, string text)
        {
            string dir = Inbox(key);
            if (!Directory.Exists(dir))
                return false;
            string tmp = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".tmp");
            File.WriteAllText(tmp, text);
            File.Move(tmp, Path.ChangeExtension(tmp, ".msg"));
            return true;
        }

        /// <summary>
        /// The texts sent to this copy's window since the last call, oldest first.
        /// </summary>
        public static List<string> ReceiveTexts(string key)
        {
            var list = new List<string>();
            string dir = Inbox(key);
            if (!Directory.Exists(dir))
                return list;
            var files = new List<FileInfo>(new DirectoryInfo(dir).GetFiles("*.msg"));
            files.Sort((a, b) => a.LastWriteTimeUtc.CompareTo(b.LastWriteTimeUtc));
            foreach (FileInfo f in files)
            {
                try
                {
                    list.Add(File.ReadAllText(f.FullName));
                    f.Delete();
                }
                catch (IOException) { }
            }
            return list;
        }
    }
}

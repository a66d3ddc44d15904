// Stand-in for Windows' global named mutex and the WM_SETTEXT message between two copies of a
// program: the running copy holds a lock on a file in the temp folder (the OS drops it when the
// copy ends), and a message is a file in that copy's inbox folder, which its window reads.
using System;
using System.Collections.Generic;
using System.IO;

namespace WinHost
{
    public static class HostWindows
    {
        static string LockFile(string key)
        {
            return Path.Combine(Path.GetTempPath(), key + ".instance");
        }

        static string Inbox(string key)
        {
            return Path.Combine(Path.GetTempPath(), key + ".inbox");
        }

        static readonly Dictionary<string, FileStream> g_Held = new Dictionary<string, FileStream>();

        /// <summary>
        /// True when no live process holds the key; this process then holds it.
        /// </summary>
        public static bool TryAcquireInstance(string key)
        {
            lock (g_Held)
            {
                if (g_Held.ContainsKey(key))
                    return false;
                var fs = new FileStream(LockFile(key), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                try
                {
                    fs.Lock(0, 1);
                }
                catch (IOException)
                {
                    fs.Dispose();
                    return false;
                }
                g_Held[key] = fs;
                // Texts left for a copy that ended are not this copy's; one still being sent is.
                Directory.CreateDirectory(Inbox(key));
                foreach (string m in Directory.GetFiles(Inbox(key), "*.msg"))
                    File.Delete(m);
                return true;
            }
        }

        public static void ReleaseInstance(string key)
        {
            lock (g_Held)
            {
                FileStream fs;
                if (g_Held.TryGetValue(key, out fs))
                    fs.Dispose();
                g_Held.Remove(key);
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

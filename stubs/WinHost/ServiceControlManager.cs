// Stand-in for the Windows service control manager: the registered services are lines of
// "Services.txt" in the data folder (name;display name;description;account;start type;program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace WinHost
{
    public static class ServiceControlManager
    {
        public const string FILE_NAME = "Services.txt";

        static string FileName
        {
            get { return Path.Combine(Tools.MyFolders.GetDataPath().GetPath(), FILE_NAME); }
        }

        static List<string> Read()
        {
            return File.Exists(FileName) ? new List<string>(File.ReadAllLines(FileName, Encoding.UTF8)) : new List<string>();
        }

        static int Find(List<string> lines, string name)
        {
            return lines.FindIndex(l => l.Split(';')[0].Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// False when a service of this name is registered already.
        /// </summary>
        public static bool CreateService(string name, string displayName, string description, string account, string startType, string binaryPath)
        {
            var lines = Read();
            if (Find(lines, name) >= 0)
                return false;
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            lines.Add(string.Join(";", name, displayName, description, account, startType, binaryPath));
            File.WriteAllLines(FileName, lines, new UTF8Encoding(false));
            return true;
        }

        /// <summary>
        /// False when no service of this name is registered.
        /// </summary>
        public static bool DeleteService(string name)
        {
            var lines = Read();
            int i = Find(lines, name);
            if (i < 0)
                return false;
            lines.RemoveAt(i);
            File.WriteAllLines(FileName, lines, new UTF8Encoding(false));
            return true;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NoPCL;

namespace Tools
{
    /// <summary>
    /// A settings ini file: "[section]" lines, then "key=value" lines; ';' or '#' start comments.
    /// It is read when opened.
    /// </summary>
    public class NetIniFile
    {
        readonly string m_FileName;
        readonly Dictionary<string, string> m_Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A missing file has no values; encoding null is UTF-8.
        /// </summary>
        public NetIniFile(PclFile file, bool bReadOnly, Encoding encoding)
        {
            m_FileName = file.GetLongFileName();
            if (!File.Exists(m_FileName))
                return;
            string section = "";
            foreach (string l in File.ReadAllLines(m_FileName, encoding ?? Encoding.UTF8))
            {
                string line = l.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2).Trim();
                else if (eq > 0 && !line.StartsWith(";") && !line.StartsWith("#"))
                    m_Values[section + "\n" + line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        public string FileName
        {
            get { return m_FileName; }
        }

        public string GetString(string section, string key, string def)
        {
            string v;
            return m_Values.TryGetValue(section + "\n" + key, out v) ? v : def;
        }
    }
}

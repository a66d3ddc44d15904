// Stand-in for the engine wrapper and its OS wrapper: graph lookup and the engine's log file.
using System;
using System.IO;
using BaseEngine;
using CPC.Engines.ProgEngine;

namespace EngineWrapper
{
    public class ProgEngineWrapper
    {
        public static readonly ProgEngineWrapper Owner = new ProgEngineWrapper();

        public Graph FindGraphByID(GraphID id)
        {
            return CPC.Engines.Main.GetGraph(id);
        }
    }

    /// <summary>
    /// Writes the engine's log to "engine.log" in the log folder while logging is enabled.
    /// </summary>
    public class EngineOsWrapper : IEngineOsWrapper
    {
        string m_LogFile;

        public void EnAPI_EnableLog(string path, int enable)
        {
            m_LogFile = enable != 0 && !string.IsNullOrEmpty(path) ? Path.Combine(path, "engine.log") : null;
        }

        public void EnAPI_SetDisplaySize(int width, int height)
        {
        }

        internal void Log(string s)
        {
            try
            {
                if (m_LogFile != null)
                    lock (this)
                        File.AppendAllText(m_LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + s + Environment.NewLine);
            }
            catch { }
        }
    }
}

namespace CPC.Engines
{
    /// <summary>
    /// The engine's lines in the program's log, written while the engine log is enabled.
    /// </summary>
    public class Log
    {
        public static Log g_EngineLog;

        public bool IsLogEnabled;

        public Log(bool enabled)
        {
            IsLogEnabled = enabled;
        }

        public static void WriteLine(string s)
        {
            if (g_EngineLog != null && g_EngineLog.IsLogEnabled && global::Tools.Log.g_Log != null)
                global::Tools.Log.g_Log.Write("engine: " + s);
        }
    }
}

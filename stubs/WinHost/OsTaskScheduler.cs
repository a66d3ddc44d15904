// Stand-in for the Windows task scheduler: it holds the jobs (name and run time) in memory.
using System;
using System.Collections.Generic;

namespace WinHost
{
    public static class OsTaskScheduler
    {
        static readonly Dictionary<string, DateTime> g_Jobs = new Dictionary<string, DateTime>();

        /// <summary>
        /// False when there is no job of this name.
        /// </summary>
        public static bool DeleteJob(string name)
        {
            lock (g_Jobs)
                return g_Jobs.Remove(name);
        }
    }
}

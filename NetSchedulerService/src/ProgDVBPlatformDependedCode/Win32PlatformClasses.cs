using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CPC.Engines;
using CPC.Engines.ProgEngine;
using CPC.PlatformDepended;
using CPC.Scheduler;
using WinHost;

namespace ProgDVBPlatformDependedCode
{
    public class Win32FileSystem : IFileSystem
    {
        static readonly char[] g_Invalid = "<>:\"/\\|?*".ToCharArray();

        /// <summary>
        /// Replaces what Windows or this system forbids in file names.
        /// </summary>
        public override string MakeValidFileName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            foreach (char c in g_Invalid)
                name = name.Replace(c, '_');
            return name.Trim();
        }
    }

    public class Win32PlaybackEnginesCreater : IPlaybackEnginesCreater
    {
        public override PlaybackEngine CreatePlaybackEngine(EPlaybackEngineType type)
        {
            return new ProgEnginePlaybackEngine();
        }
    }

    public class Win32AudioPlatformApi : IAudioPlatformApi
    {
    }

    /// <summary>
    /// The service's main thread is its timer: actions wait in a queue until it runs them.
    /// </summary>
    public class NetServiceSync : ISync
    {
        static readonly Queue<Action> g_Queue = new Queue<Action>();

        public override void BeginInvoke(Action a)
        {
            lock (g_Queue)
                g_Queue.Enqueue(a);
        }

        /// <summary>
        /// Runs the queued actions, also those they queue.
        /// </summary>
        public static void DoEvents()
        {
            while (true)
            {
                Action a;
                lock (g_Queue)
                {
                    if (g_Queue.Count == 0)
                        return;
                    a = g_Queue.Dequeue();
                }
                a();
            }
        }

        public static void Clear()
        {
            lock (g_Queue)
                g_Queue.Clear();
        }
    }

    public class NetServiceLocalization : ILocalization
    {
        /// <summary>
        /// The two-letter code of the system's region.
        /// </summary>
        public static string Win32GetLocalRegion()
        {
            try
            {
                return RegionInfo.CurrentRegion.TwoLetterISORegionName;
            }
            catch (ArgumentException)
            {
                return "";
            }
        }
    }

    public class NetServiceSystemFunctions : ISystemFunctions
    {
        public override void DoPowerCommand(ESchedulerCommand cmd)
        {
            SystemPower.DoCommand(cmd.ToString());
        }
    }

    /// <summary>
    /// The OS task scheduler's jobs that wake the machine for scheduled tasks.
    /// </summary>
    public static class Win32TaskScheduler
    {
        public static string GetJobName(SchedulerItem item)
        {
            return "TV Scheduler task " + item.m_ID;
        }

        public static bool DeleteSchedulerJobInOS(SchedulerItem item)
        {
            return OsTaskScheduler.DeleteJob(GetJobName(item));
        }
    }
}

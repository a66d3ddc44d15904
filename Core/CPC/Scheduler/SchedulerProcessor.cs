using System;
using System.Collections.Generic;
using System.IO;
using BaseEngine;
using NoPCL;

namespace CPC.Scheduler
{
    /// <summary>
    /// Runs the tasks of the task file: tells which are due and keeps their states in the file.
    /// </summary>
    public static class SchedulerProcessor
    {
        public const string TASKS_FILE_NAME = "SchedulerTasks.txt";

        static readonly object g_Lock = new object();
        static List<SchedulerItem> g_Items = new List<SchedulerItem>();
        static readonly Dictionary<SchedulerItem, RecordProcessID> g_Records = new Dictionary<SchedulerItem, RecordProcessID>();
        static string g_FileName;
        static DateTime g_FileTime;

        public static string GetDefaultTasksPath(PclFolder dataFolder)
        {
            return Path.Combine(dataFolder.GetPath(), TASKS_FILE_NAME);
        }

        /// <summary>
        /// Reads the task file, again whenever another program has written it since.
        /// </summary>
        public static void LoadIfChanged(string fname)
        {
            lock (g_Lock)
            {
                DateTime t = File.Exists(fname) ? File.GetLastWriteTimeUtc(fname) : DateTime.MinValue;
                if (fname == g_FileName && t == g_FileTime)
                    return;
                if (fname != g_FileName)
                    g_Records.Clear();
                g_FileName = fname;
                g_FileTime = t;
                g_Items = SchedulerFile.Load(fname);
                // A task still in the file keeps its recording, so it still ends.
                foreach (var kv in new List<KeyValuePair<SchedulerItem, RecordProcessID>>(g_Records))
                {
                    g_Records.Remove(kv.Key);
                    SchedulerItem same = g_Items.Find(i => i.m_ID == kv.Key.m_ID);
                    if (same != null)
                        g_Records[same] = kv.Value;
                }
            }
        }

        /// <summary>
        /// All tasks of the file last read.
        /// </summary>
        public static List<SchedulerItem> GetItems()
        {
            lock (g_Lock)
                return new List<SchedulerItem>(g_Items);
        }

        /// <summary>
        /// The waiting tasks whose time has come and not yet passed.
        /// </summary>
        public static List<SchedulerItem> GetItemsToStart(DateTime now)
        {
            lock (g_Lock)
                return g_Items.FindAll(i => i.m_State == ESchedulerItemState.Waiting && i.m_StartTime <= now && now < i.EndTime);
        }

        /// <summary>
        /// A started task records; one that failed to start is marked as failed.
        /// </summary>
        public static void AfterStartRecord(SchedulerItem item, RecordProcessID id)
        {
            lock (g_Lock)
            {
                item.m_State = id == null ? ESchedulerItemState.Error : ESchedulerItemState.Recording;
                if (id != null)
                    g_Records[item] = id;
                Save();
            }
        }

        /// <summary>
        /// The task of this recording is done (with an error text: failed), and its OS wake-up job
        /// is no longer needed.
        /// </summary>
        public static void AfterStopRecord(RecordProcessID id, string error)
        {
            SchedulerItem item = null;
            lock (g_Lock)
            {
                foreach (var kv in g_Records)
                    if (kv.Value.IsSame(id))
                        item = kv.Key;
                if (item == null)
                    return;
                g_Records.Remove(item);
                item.m_State = error == null ? ESchedulerItemState.Done : ESchedulerItemState.Error;
                Save();
            }
            if (PlatformDepended.PlatformDepended.SchedulerPlatformApi != null)
                PlatformDepended.PlatformDepended.SchedulerPlatformApi.DeleteSchedulerJobInOS(item);
        }

        static void Save()
        {
            if (g_FileName == null)
                return;
            SchedulerFile.Save(g_FileName, g_Items);
            g_FileTime = File.GetLastWriteTimeUtc(g_FileName);
        }
    }
}

using System;
using System.IO;
using BaseEngine;
using CPC.Engines.ProgEngine;
using CPC.Scheduler;
using Tools;

namespace CPC.Engines
{
    public enum ERecordUpdateType { Started, EndedWithSuccess, EndedWithError }
    public enum ERecordResult { Ok, Error }
    public enum ETunerState { Idle, Locked }

    public delegate void UpdateRecordStateHandler(RecordProcessID id, ERecordUpdateType updateType, string fname, ESchedulerCommand finishComand);

    /// <summary>
    /// Starts and stops the engine of the default engine API.
    /// </summary>
    public static class StaticEngine
    {
        public static void Start()
        {
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._Api.Start();
        }

        /// <summary>
        /// Closes every graph, so their recordings stop, then stops the engine.
        /// </summary>
        public static void Stop()
        {
            foreach (Graph g in Main.GetGraphs())
                g.Close();
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._Api.Stop();
        }
    }

    public static class StaticDevice
    {
        public static ETunerState GetTunerState(DeviceID dev)
        {
            return (ETunerState)EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._Api.GetTunerState(dev.m_Name);
        }
    }

    /// <summary>
    /// The engine's record events.
    /// </summary>
    public static class StaticEngineEvents
    {
        static event UpdateRecordStateHandler g_UpdateRecordState;

        public static void UpdateRecordState_AddEvent(UpdateRecordStateHandler h) { g_UpdateRecordState += h; }
        public static void UpdateRecordState_RemoveEvent(UpdateRecordStateHandler h) { g_UpdateRecordState -= h; }

        internal static void RaiseUpdateRecordState(RecordProcessID id, ERecordUpdateType t, string fname, ESchedulerCommand cmd)
        {
            var h = g_UpdateRecordState;
            if (h != null)
                h(id, t, fname, cmd);
        }
    }

    public class RecordSettings
    {
        public string m_Folder;
        public string m_SecondFolder;
    }

    /// <summary>
    /// Engine settings from the settings ini files.
    /// </summary>
    public class TimeShiftSettings
    {
        public bool IsTimeshiftEnabled = true;
    }

    public static class EnginesSettings
    {
        /// <summary>
        /// The engines the program can play with.
        /// </summary>
        public enum EEngine { ProgTv7 }

        public static RecordSettings Record = new RecordSettings();
        public static TimeShiftSettings TimeShift = new TimeShiftSettings();
        public static EEngine UsedEngine = EEngine.ProgTv7;
        /// <summary>
        /// The last picture of the previous channel stays until the new one shows.
        /// </summary>
        public static bool bSavePictureFromPreviousChannel;

        /// <summary>
        /// Reads the record folders from the OS ini file ([Record] Folder, SecondFolder; a relative
        /// path is under the data folder), and [TimeShift] Enabled and [Audio] ControlType from the
        /// common one. The prefix goes before the section names.
        /// </summary>
        public static void Load2(NetIniFile osIni, NetIniFile commonIni, string prefix)
        {
            Record = new RecordSettings();
            Record.m_Folder = FullPath(osIni.GetString(prefix + "Record", "Folder", "Records"));
            Record.m_SecondFolder = FullPath(osIni.GetString(prefix + "Record", "SecondFolder", ""));
            TimeShift = new TimeShiftSettings();
            TimeShift.IsTimeshiftEnabled = commonIni.GetString(prefix + "TimeShift", "Enabled", "1") != "0";
            Audio.EControlType ct;
            Audio.ControlType = Enum.TryParse(commonIni.GetString(prefix + "Audio", "ControlType", "Engine"), out ct) ? ct : Audio.EControlType.Engine;
        }

        static string FullPath(string dir)
        {
            if (string.IsNullOrEmpty(dir))
                return dir;
            return Path.GetFullPath(Path.Combine(MyFolders.GetDataPath().GetPath(), dir));
        }
    }
}

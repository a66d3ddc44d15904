using BaseEngine;
using CPC.Engines.ProgEngine;
using CPC.Scheduler;

namespace CPC.Engines
{
    /// <summary>
    /// Stages of a record reported through StaticEngineEvents, from its start to its end.
    /// </summary>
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
            // The engine's value is cast by number, so it must keep ETunerState's order: Idle is 0
            // and Locked is 1.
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
            // A local copy, so a handler removed on another thread between the check and the call
            // cannot leave the event null.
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

    public class TimeShiftSettings
    {
        public bool IsTimeshiftEnabled = true;
    }
}

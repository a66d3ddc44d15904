using System.Collections.Generic;
using BaseTypes;
using CPC.Engines;
using CPC.Engines.ProgEngine;
using CPC.Scheduler;

namespace BaseEngine
{
    public enum ESetChildChannelMode { _dUndefMode, Auto }
    public enum EModuleListType { All, OnlyStarted }
    public enum ERecordStatus { None, Recording, Ended, Error }

    /// <summary>
    /// A source device, by name; the empty name is no device.
    /// </summary>
    public class DeviceID
    {
        public static readonly DeviceID Empty = new DeviceID("");
        public readonly string m_Name;

        public DeviceID(string name)
        {
            m_Name = name ?? "";
        }
        public bool IsEmpty()
        {
            return m_Name.Length == 0;
        }
        public override bool Equals(object obj)
        {
            return obj is DeviceID && ((DeviceID)obj).m_Name == m_Name;
        }
        public override int GetHashCode()
        {
            return m_Name.GetHashCode();
        }
    }

    /// <summary>
    /// Names a graph: a number, or the current graph, or a new one to open.
    /// </summary>
    public struct GraphID
    {
        const int CURRENT = -1, INVALID = 0, NEW = -2;
        public readonly int m_ID;

        public GraphID(int id)
        {
            m_ID = id;
        }
        public static GraphID Current() { return new GraphID(CURRENT); }
        public static GraphID Invalid() { return new GraphID(INVALID); }
        public static GraphID New() { return new GraphID(NEW); }
        public bool IsValid() { return m_ID != INVALID; }
        public bool IsCurrent { get { return m_ID == CURRENT; } }
        public bool IsInvalid { get { return m_ID == INVALID; } }
        /// <summary>
        /// The media player's graph plays files; this engine has none.
        /// </summary>
        public bool IsMediaPlayer { get { return false; } }
        /// <summary>
        /// The number as it is, without resolving the current graph.
        /// </summary>
        public int UnsafeID { get { return m_ID; } }
        /// <summary>
        /// 0 when both name the same graph, the current one resolved.
        /// </summary>
        public int CompareTo(GraphID o) { return Resolve().m_ID.CompareTo(o.Resolve().m_ID); }
        public GraphID Resolve() { return IsCurrent ? CPC.Engines.Main.GetCurrentGraphID() : this; }
        public override string ToString() { return m_ID.ToString(); }
    }

    /// <summary>
    /// Extra streams (audio, subtitles) a graph's source offers.
    /// </summary>
    public class AdditionStreamUrlCollection : List<string>
    {
    }

    /// <summary>
    /// One playback chain of the engine: the channel it plays and the recordings it feeds.
    /// </summary>
    public class Graph
    {
        /// <summary>
        /// Turns the engine's sound spectrum on or off.
        /// </summary>
        public static void ApSpecterEnable(bool enable)
        {
            var api = EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi;
            if (api != null)
                api._Api.SetSpectrum(enable);
        }

        public readonly GraphID m_ID;
        internal readonly int m_Native;

        public GraphID ID
        {
            get { return m_ID; }
        }
        public Channel m_Channel;
        internal readonly List<RecordProcessID> m_Records = new List<RecordProcessID>();

        internal Graph(int native)
        {
            m_Native = native;
            m_ID = new GraphID(native);
        }

        public AdditionStreamUrlCollection GetSubChannels()
        {
            return new AdditionStreamUrlCollection();
        }

        public bool IsAnyRecordingInGraph()
        {
            return m_Records.Exists(r => r.GetStatus() == ERecordStatus.Recording);
        }

        /// <summary>
        /// Starts a recording of the graph's channel that the engine ends after the duration and
        /// reports with the finish command; null when the engine cannot start it.
        /// </summary>
        public RecordProcessID StartRecord(string fname, System.TimeSpan duration, ESchedulerCommand finishCommand)
        {
            int id = EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._Api.StartRecord(m_Native, fname, duration, (int)finishCommand);
            if (id == 0)
                return null;
            RecordProcessID rec = new RecordProcessID(id, m_ID);
            m_Records.Add(rec);
            return rec;
        }

        /// <summary>
        /// Makes the graph the current one.
        /// </summary>
        public void Select()
        {
            Main.SelectGraph(m_ID);
        }

        /// <summary>
        /// Closes the graph in the engine; its recordings stop.
        /// </summary>
        public void Close()
        {
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._Api.CloseGraph(m_Native);
            Main.RemoveGraph(this);
        }
    }

    public static class CurrentGraph
    {
        public static Channel GetCurrentChannel()
        {
            Graph g = Main.GetGraph(GraphID.Current());
            return g == null ? null : g.m_Channel;
        }
    }

    /// <summary>
    /// One recording of the engine.
    /// </summary>
    public class RecordProcessID
    {
        readonly int m_RecID;
        readonly GraphID m_GraphID;

        internal RecordProcessID(int recID, GraphID graph)
        {
            m_RecID = recID;
            m_GraphID = graph;
        }
        internal int NativeID { get { return m_RecID; } }

        public GraphID GetGraphID()
        {
            return m_GraphID;
        }
        public bool IsSame(RecordProcessID id)
        {
            return id != null && id.m_RecID == m_RecID;
        }
        public ERecordStatus GetStatus()
        {
            var api = EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi;
            return api == null ? ERecordStatus.None : (ERecordStatus)api._Api.GetRecordState(m_RecID);
        }
        public static bool IsAnyRecording()
        {
            var api = EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi;
            return api != null && api._Api.IsRecording(-1);
        }
    }
}

using System;
using BaseEngine;

namespace CPC.Engines
{
    /// <summary>
    /// The playback state of the current graph, as the screens show it.
    /// </summary>
    public class GraphStatus
    {
        public static GraphStatus g_CurrentStatus;
        public static event Action<ENetworkConnectionStatus> OnPlaybackStatusChanged;

        public readonly ENetworkConnectionStatus Status;
        public readonly string ErrorText;

        public GraphStatus(ENetworkConnectionStatus status, string errorText)
        {
            Status = status;
            ErrorText = errorText ?? "";
        }

        public bool IsError { get { return Status == ENetworkConnectionStatus.ERROR; } }

        /// <summary>
        /// Playing: nothing to tell.
        /// </summary>
        public bool IsEmptyState(bool isFile)
        {
            return Status == ENetworkConnectionStatus.PLAYBACK_PLAY || Status == ENetworkConnectionStatus.NONE;
        }

        public string GetNetworkConnectionStatusAsText(bool isFile)
        {
            switch (Status)
            {
                case ENetworkConnectionStatus.CONNECTING: return Loc.g.GetString("Connecting");
                case ENetworkConnectionStatus.BUFFERING: return Loc.g.GetString("Buffering");
                case ENetworkConnectionStatus.PLAYBACK_PAUSE: return Loc.g.GetString("Pause");
                case ENetworkConnectionStatus.ERROR: return ErrorText.Length > 0 ? ErrorText : Loc.g.GetString("Playback error");
            }
            return "";
        }

        public static void SetStatus(ENetworkConnectionStatus status, string errorText)
        {
            g_CurrentStatus = new GraphStatus(status, errorText);
            OnPlaybackStatusChanged?.Invoke(status);
        }
    }

    /// <summary>
    /// The timeshift of the current graph: pause and seek back within the buffer, or within a
    /// file that plays. Pause is possible while a channel plays through the engine with
    /// timeshift on (Main.RaiseOnPlayback).
    /// </summary>
    public class HybridTimeShift
    {
        public static readonly HybridTimeShift _m = new HybridTimeShift();

        public bool IsPausePossible;
        /// <summary>
        /// The buffer is a file of a finished recording.
        /// </summary>
        public bool IsFileOld;
        /// <summary>
        /// A file plays, not a channel.
        /// </summary>
        public bool IsFile2;

        /// <summary>
        /// The current graph's buffer as the engine keeps it: from its channel's start to now, and
        /// the play position in it; all now while no graph has one.
        /// </summary>
        static void GetBuffer(out DateTime begin, out DateTime end, out DateTime position)
        {
            var api = ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi;
            Graph g = Main.GetCurrentGraph();
            if (api == null || g == null || !api._Api.GetTimeShift(g.m_Native, out begin, out end, out position))
                begin = end = position = DateTime.UtcNow;
        }

        public DateTime UtcBeginTime { get { DateTime b, e, p; GetBuffer(out b, out e, out p); return b; } }
        public DateTime UtcEndTime { get { DateTime b, e, p; GetBuffer(out b, out e, out p); return e; } }
        public DateTime UtcPosition { get { DateTime b, e, p; GetBuffer(out b, out e, out p); return p; } }

        /// <summary>
        /// The current graph plays from the time, within its buffer.
        /// </summary>
        public void Seek(DateTime utc)
        {
            var api = ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi;
            Graph g = Main.GetCurrentGraph();
            if (api != null && g != null)
                api._Api.SeekTimeShift(g.m_Native, utc);
        }
    }
}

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
        public DateTime UtcBeginTime = DateTime.MinValue;
        public DateTime UtcEndTime = DateTime.MinValue;
    }
}

/*
 * Connects the native engine behind IDirectEngineApi to the core. EnginePlatformApiCPCImp
 * subscribes to the engine's record, subtitle and status callbacks in its constructor. Each
 * callback is posted through Sync.UIRunAsync and then becomes a StaticEngineEvents record update,
 * an EngineBackApi subtitle event or a GraphStatus change. EngineBackApi lets the owner add and
 * remove handlers, while only this assembly raises them. ProgEnginePlaybackEngine reuses or opens
 * a graph, sets its channel URL and calls OnRenderStart, which raises InitRender and the picture
 * size. ProgEnginePlaybackEngine and ProgDvbEngineSettings both reach the engine through the
 * static g_DefaultEnginePlatformApi.
 */
using System;
using System.Collections.Generic;
using BaseEngine;
using BaseEngine.DeviceInfo;
using BaseTypes;
using CPC.PlatformDepended;
using CPC.Scheduler;
using CrossPlatformCpp;
using Providers.TvSourceItem;

namespace CPC.Engines.ProgEngine
{
    /// <summary>
    /// Flags values combine bitwise; SetCodecs receives such a combination as an int.
    /// </summary>
    [Flags]
    public enum ECodecPossible { H264_CODEC_POSSIBLE = 1 }

    /// <summary>
    /// Requests of the engine to its owner.
    /// </summary>
    public class EngineBackApi
    {
        event Action<GraphID, Channel> m_UpdateDynamicUrl;
        event Action<GraphID, bool> m_RequestDownloadClipInPlaceOfRecord;

        public void UpdateDynamicUrl_AddEvent(Action<GraphID, Channel> h) { m_UpdateDynamicUrl += h; }
        public void UpdateDynamicUrl_RemoveEvent(Action<GraphID, Channel> h) { m_UpdateDynamicUrl -= h; }
        public void RequestDownloadClipInPlaceOfRecord_AddEvent(Action<GraphID, bool> h) { m_RequestDownloadClipInPlaceOfRecord += h; }
        public void RequestDownloadClipInPlaceOfRecord_RemoveEvent(Action<GraphID, bool> h) { m_RequestDownloadClipInPlaceOfRecord -= h; }

        /// <summary>
        /// (graph, width, height, ratio, not possible double resize): the graph's picture size.
        /// </summary>
        public delegate void VideoSizeChangedHandler(GraphID graphID, int w, int h, Ratio ratio, bool notPossibleDoubleResize);
        event Action<GraphID> m_InitRender;
        event VideoSizeChangedHandler m_VideoSizeChanged;

        public void InitRender_AddEvent(Action<GraphID> h) { m_InitRender += h; }
        public void InitRender_RemoveEvent(Action<GraphID> h) { m_InitRender -= h; }
        public void VideoSizeChanged_AddEvent(VideoSizeChangedHandler h) { m_VideoSizeChanged += h; }
        public void VideoSizeChanged_RemoveEvent(VideoSizeChangedHandler h) { m_VideoSizeChanged -= h; }

        internal void RaiseInitRender(GraphID id) { m_InitRender?.Invoke(id); }
        /// <summary>
        /// Renders from here always pass false for notPossibleDoubleResize.
        /// </summary>
        internal void RaiseVideoSizeChanged(GraphID id, int w, int h, Ratio r) { m_VideoSizeChanged?.Invoke(id, w, h, r, false); }

        /// <summary>
        /// (graph, text): the graph's subtitle line; empty when none shows.
        /// </summary>
        event Action<GraphID, string> m_Subtitle;

        public void Subtitle_AddEvent(Action<GraphID, string> h) { m_Subtitle += h; }
        public void Subtitle_RemoveEvent(Action<GraphID, string> h) { m_Subtitle -= h; }
        /// <summary>
        /// With no subscriber the null-conditional call does nothing.
        /// </summary>
        internal void RaiseSubtitle(GraphID id, string text) { m_Subtitle?.Invoke(id, text); }
    }

    /// <summary>
    /// The core's side of the native engine: it starts it once and turns its callbacks into the
    /// core's events, on the platform's sync thread.
    /// </summary>
    public class EnginePlatformApiCPCImp : IEnginePlatformApi
    {
        public static EnginePlatformApiCPCImp g_DefaultEnginePlatformApi;

        public readonly IDirectEngineApi _Api;
        public readonly EngineBackApi _BackApi = new EngineBackApi();
        bool m_bPreinited;

        public EnginePlatformApiCPCImp(IDirectEngineApi api)
        {
            _Api = api;
            // The constructor registers the instance as IEnginePlatformApi.g_EnginePlatformApi; it
            // does not assign g_DefaultEnginePlatformApi.
            g_EnginePlatformApi = this;
            _Api.OnRecordState += OnRecordState;
            _Api.OnSubtitle += OnSubtitle;
            _Api.OnStatus += OnStatus;
        }

        /// <summary>
        /// The current graph's state is the one the screens show.
        /// </summary>
        void OnStatus(int graph, int status, string error)
        {
            PlatformDepended.Sync.UIRunAsync(() =>
            {
                // The current graph is checked when the posted action runs, not when the callback
                // arrived, so the status of a graph that is no longer current is dropped.
                if (Main.GetCurrentGraphID().m_ID == graph)
                    GraphStatus.SetStatus((ENetworkConnectionStatus)status, error);
            });
        }

        void OnSubtitle(int graph, string text)
        {
            PlatformDepended.Sync.UIRunAsync(() => _BackApi.RaiseSubtitle(new GraphID(graph), text));
        }

        public override void EnAPI_Graph_Select(GraphID id)
        {
            Main.SelectGraph(id);
        }

        public override void EnAPI_Graph_Close(GraphID id)
        {
            // An unknown id closes nothing.
            Graph g = Main.GetGraph(id);
            if (g != null)
                g.Close();
        }

        /// <summary>
        /// Gives the graph's panel its picture: the panel gets a surface, then the render starts and
        /// the engine reports the picture's size.
        /// </summary>
        internal void ConnectVideoPanel(GraphID id, IVideoPanelOfPlayer panel)
        {
            // The panel is connected with type Any and no surface-event receiver before the render
            // start is raised.
            panel.IVideoPanelOfPlayer_OnPlayerEngineConnect(EVideoPanelOfPlayerType.Any, null);
            OnRenderStart(id);
        }

        /// <summary>
        /// A graph with a panel renders its channel: the render's start comes later, from the
        /// engine's side, as the engine's events do.
        /// </summary>
        internal void OnRenderStart(GraphID id)
        {
            // A graph without a panel raises nothing, not even InitRender.
            if (Main.GetVideoPanelOfPlayer(id) == null)
                return;
            // The picture's size follows the render's start, square pixels.
            PlatformDepended.Sync.UIRunAsync(() =>
            {
                _BackApi.RaiseInitRender(id);
                Graph g = Main.GetGraph(id);
                int w, h;
                // The size is raised only if the graph still exists and the engine has a picture.
                // For example, 1920x1080 gives Ratio(1920, 1080). Otherwise only InitRender fires.
                if (g != null && _Api.GetVideoSize(g.m_Native, out w, out h))
                    _BackApi.RaiseVideoSizeChanged(id, w, h, new Ratio(w, h));
            });
        }

        public IEngineOsWrapper OsWrapper
        {
            get { return _Api.OsWrapper; }
        }

        public bool PreinitIfNeed(EngineInitParams mp, string logPath, ELogMode logMode, ref string err)
        {
            // After a successful Preinit, later calls return true without calling the engine
            // again. A failed Preinit is tried again on the next call, and err carries its
            // message.
            if (!m_bPreinited)
                m_bPreinited = _Api.Preinit(mp.configPath, mp.bNoGraphMode, mp.bServiceMode, logPath, (int)logMode, ref err);
            return m_bPreinited;
        }

        public void StartDevices(List<DevDllNameID> list)
        {
            // The engine receives only the DLL names of the devices.
            _Api.StartDevices(list.ConvertAll(d => d.m_DllName));
        }

        public List<DeviceInfo> GetNotNetDevices(EModuleListType type)
        {
            // The started list is fetched separately so that each returned device gets m_bStarted
            // from it. With OnlyStarted every entry is marked started; otherwise the full list is
            // returned with each entry marked individually.
            var started = _Api.GetDevices(true);
            return _Api.GetDevices(type == EModuleListType.OnlyStarted).ConvertAll(
                n => new DeviceInfo { m_ID = new DevDllNameID { m_DllName = n }, m_bStarted = started.Contains(n) });
        }

        void OnRecordState(int graph, int recID, int state, string fname, int finishCommand)
        {
            PlatformDepended.Sync.UIRunAsync(() =>
            {
                Graph g = Main.GetGraph(new GraphID(graph));
                // An existing RecordProcessID with the same native ID is reused, so subscribers
                // get the object the graph already holds. A new one is created only when none is
                // found.
                RecordProcessID id = g == null ? null : g.m_Records.Find(r => r.NativeID == recID);
                if (id == null)
                    id = new RecordProcessID(recID, new GraphID(graph));
                // Recording maps to Started and Ended maps to EndedWithSuccess; any other state
                // counts as EndedWithError.
                ERecordUpdateType t = state == (int)ERecordStatus.Recording ? ERecordUpdateType.Started
                    : state == (int)ERecordStatus.Ended ? ERecordUpdateType.EndedWithSuccess : ERecordUpdateType.EndedWithError;
                StaticEngineEvents.RaiseUpdateRecordState(id, t, fname, (ESchedulerCommand)finishCommand);
            });
        }
    }

    /// <summary>
    /// The playback way through the native engine.
    /// </summary>
    public class ProgEnginePlaybackEngine : PlaybackEngine
    {
        public override EPlaybackEngineType Type
        {
            get { return EPlaybackEngineType.ProgDVB; }
        }

        public override GraphID Engine_SetChannel(GraphID graphID, Channel ch, List<ProviderParams> pp, DateTime time, ESetChildChannelMode mode, EPlayerWay way)
        {
            IDirectEngineApi api = EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._Api;
            Graph g = Main.GetGraph(graphID);
            // If no graph exists under graphID, a new native graph is opened and added.
            bool bNew = g == null;
            if (bNew)
                g = Main.AddGraph(api.OpenGraph());
            // If the channel is null or the engine rejects its URL, a newly opened graph is closed
            // again, while an existing graph is left as it was. Either way the result is
            // GraphID.Invalid.
            if (ch == null || !api.SetChannel(g.m_Native, ch.Url))
            {
                if (bNew)
                    g.Close();
                return GraphID.Invalid();
            }
            // The channel is stored on the graph only after the engine accepted it.
            g.m_Channel = ch;
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OnRenderStart(g.m_ID);
            return g.m_ID;
        }
    }

    public static class ProgDvbEngineSettings
    {
        /// <summary>
        /// Gives the engine the codecs the platform can decode.
        /// </summary>
        public static void ApplySettingsAndCodecs()
        {
            // The platform's ECodecPossible flags go to the engine as a plain int.
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._Api.SetCodecs((int)PlatformDepended.PlatformDepended.PlatformDeviceInfo.GetCodecsPossible());
        }
    }
}

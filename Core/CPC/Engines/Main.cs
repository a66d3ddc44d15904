using System;
using System.Collections.Generic;
using BaseEngine;
using BaseTypes;
using CPC.Engines.Settings;
using CPC.PlatformDepended;
using Providers.TvSourceItem;

namespace CPC.Engines
{
    public enum EPlaybackEngineType { ProgDVB }

    /// <summary>
    /// A way of playing channels; it opens graphs in the engine and tunes them.
    /// </summary>
    public abstract class PlaybackEngine : IBaseEngine
    {
        public Graph Engine_GetGraphOrCurrent(GraphID id)
        {
            return Main.GetGraph(id) ?? Main.GetCurrentGraph();
        }

        public abstract EPlaybackEngineType Type { get; }

        /// <summary>
        /// Tunes the graph to the channel, opening a graph when the ID names none; returns the graph
        /// or GraphID.Invalid() when the channel cannot be set.
        /// </summary>
        public abstract GraphID Engine_SetChannel(GraphID graphID, Channel ch, List<ProviderParams> pp, DateTime time, ESetChildChannelMode mode, EPlayerWay way);
    }

    public class PlaybackEngines
    {
        public PlaybackEngine Current;

        /// <summary>
        /// The engine that plays the graph; one engine plays all here.
        /// </summary>
        public IBaseEngine GetEngineByIDOrCurrent(GraphID id)
        {
            return Current;
        }
    }

    /// <summary>
    /// The engines' state: the playback engine in use and the open graphs, the first opened being
    /// the current one until another is selected.
    /// </summary>
    public static class Main
    {
        public static readonly PlaybackEngines Engines = new PlaybackEngines();
        static readonly List<Graph> g_Graphs = new List<Graph>();
        static GraphID g_Current = GraphID.Invalid();

        public static Graph GetGraph(GraphID id)
        {
            lock (g_Graphs)
            {
                if (id.IsCurrent)
                    id = g_Current;
                return g_Graphs.Find(g => g.m_ID.m_ID == id.m_ID);
            }
        }

        public static GraphID GetCurrentGraphID()
        {
            lock (g_Graphs)
                return g_Current;
        }

        public static Graph GetCurrentGraph()
        {
            return GetGraph(GraphID.Current());
        }

        public static void SelectGraph(GraphID id)
        {
            Graph g = GetGraph(id);
            if (g == null)
                return;
            lock (g_Graphs)
                g_Current = g.m_ID;
            OnSelectGraph?.Invoke(g.m_ID);
        }

        /// <summary>
        /// Another graph became the current one.
        /// </summary>
        public static event Action<GraphID> OnSelectGraph;

        /// <summary>
        /// The main video window; its ratio and zoom are the ones the controls change.
        /// </summary>
        public static IVideoWindow g_IVideoWindow;

        /// <summary>
        /// Playback goes to a player outside the program's window.
        /// </summary>
        public static bool IsExternalPlayer;

        static readonly Dictionary<int, IVideoPanelOfPlayer> g_VideoPanels = new Dictionary<int, IVideoPanelOfPlayer>();

        /// <summary>
        /// The panel that shows the graph's video; null takes it off. The engine connects a graph
        /// that plays to its panel at once.
        /// </summary>
        public static void Engine_SetVideoPanelOfPlayer(GraphID id, IVideoPanelOfPlayer panel)
        {
            id = id.Resolve();
            IVideoPanelOfPlayer old;
            lock (g_VideoPanels)
            {
                g_VideoPanels.TryGetValue(id.m_ID, out old);
                if (panel == null)
                    g_VideoPanels.Remove(id.m_ID);
                else
                    g_VideoPanels[id.m_ID] = panel;
            }
            if (old != null && old != panel)
                old.IVideoPanelOfPlayer_OnPlayerEngineDisconnect();
            if (panel != null && panel != old && GetGraph(id) != null)
                ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.ConnectVideoPanel(id, panel);
        }

        public static IVideoPanelOfPlayer GetVideoPanelOfPlayer(GraphID id)
        {
            IVideoPanelOfPlayer p;
            lock (g_VideoPanels)
                g_VideoPanels.TryGetValue(id.Resolve().m_ID, out p);
            return p;
        }

        internal static Graph AddGraph(int native)
        {
            Graph g = new Graph(native);
            lock (g_Graphs)
            {
                g_Graphs.Add(g);
                // A later graph is a picture in picture until the user selects it.
                if (g_Graphs.Count == 1)
                    g_Current = g.m_ID;
            }
            return g;
        }

        internal static void RemoveGraph(Graph g)
        {
            lock (g_Graphs)
            {
                g_Graphs.Remove(g);
                if (g_Current.m_ID == g.m_ID.m_ID)
                    g_Current = g_Graphs.Count > 0 ? g_Graphs[g_Graphs.Count - 1].m_ID : GraphID.Invalid();
            }
            OnCloseGraph?.Invoke(g.m_ID);
        }

        /// <summary>
        /// A graph closed: its panel goes.
        /// </summary>
        public static event Action<GraphID> OnCloseGraph;

        public static List<Graph> GetGraphs()
        {
            lock (g_Graphs)
                return new List<Graph>(g_Graphs);
        }

        /// <summary>
        /// A channel or file started to play.
        /// </summary>
        public static event Action<Channel, string> OnPlayback;

        public static void RaiseOnPlayback(Channel ch, string fname)
        {
            // The engine's timeshift buffer starts with each channel, so it can pause.
            HybridTimeShift._m.IsPausePossible = ch != null && IsProgEngineWorking && EnginesSettings.TimeShift.IsTimeshiftEnabled;
            GraphStatus.SetStatus(BaseEngine.ENetworkConnectionStatus.PLAYBACK_PLAY, null);
            OnPlayback?.Invoke(ch, fname);
        }

        /// <summary>
        /// The engine has an equalizer.
        /// </summary>
        public static bool IsEqualizerPossible
        {
            get { return CPC.Engines.ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi != null; }
        }

        /// <summary>
        /// The engine's equalizer, null without an engine; possible: a channel plays and the
        /// equalizer has bands, so a change is heard now.
        /// </summary>
        public static BaseEngine.IEqualizerImplementation GetEqualizer(bool forUpdate, out bool possible)
        {
            var api = CPC.Engines.ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi;
            possible = api != null && GetCurrentGraph() != null && api._Api.EqGetBandsFreq().Count > 0;
            return api == null ? null : new BaseEngine.EngineEqualizer(api._Api);
        }

        /// <summary>
        /// The engine plays through its own graphs.
        /// </summary>
        public static bool IsProgEngineWorking
        {
            get { return CPC.Engines.ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi != null; }
        }

        /// <summary>
        /// Plays the channel of the parameters in the current graph, live or from its time in the
        /// archive; false when the engine cannot set it.
        /// </summary>
        public static bool SetCurrentChannel(SetChannelParams p)
        {
            Channel ch = p == null ? null : p.Channel;
            if (ch == null || Engines.Current == null)
                return false;
            GraphID gid = Engines.Current.Engine_SetChannel(GraphID.Current(), ch, new List<ProviderParams>(), p.utcTime, ESetChildChannelMode.Auto, EPlayerWay.Playback);
            if (!gid.IsValid())
                return false;
            EPG.ChannelTime.OnChangeChannel(p.utcTime);
            RaiseOnPlayback(ch, ch.Url);
            return true;
        }

        /// <summary>
        /// Creates the playback engine of this type through the platform, unless it is already the
        /// current one.
        /// </summary>
        public static PlaybackEngine CreatePlaybackWayEngineIfNeedHelper(EPlaybackEngineType type, bool bForce)
        {
            if (bForce || Engines.Current == null || Engines.Current.Type != type)
                Engines.Current = PlatformDepended.PlatformDepended.EnginesCreater.CreatePlaybackEngine(type);
            return Engines.Current;
        }
    }
}

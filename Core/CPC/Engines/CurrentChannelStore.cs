using BaseEngine;
using BaseTypes;

namespace CPC.Engines
{
    /// <summary>
    /// The channels the screens show as current: those of the engine's graphs.
    /// </summary>
    public static class CurrentChannelStore
    {
        /// <summary>
        /// The channel of the graph; the empty ID when the graph plays none.
        /// </summary>
        public static ChannelID UI_GetCurrent_ChannelID(GraphID graph)
        {
            Graph g = Main.GetGraph(graph);
            if (g == null || g.m_Channel == null)
                return new ChannelID();
            return g.m_Channel.m_ID;
        }

        /// <summary>
        /// The channel of the current graph, or null.
        /// </summary>
        public static Channel UI_GetCurrent_Channel()
        {
            return CurrentGraph.GetCurrentChannel();
        }

        /// <summary>
        /// The channel of the graph, or null.
        /// </summary>
        public static Channel UI_GetCurrent_Channel(GraphID graph)
        {
            Graph g = Main.GetGraph(graph);
            return g == null ? null : g.m_Channel;
        }

        /// <summary>
        /// What plays now, to play it again; null when nothing plays.
        /// </summary>
        public static SetChannelParams GetCurrentPlaybackParams()
        {
            Channel ch = UI_GetCurrent_Channel();
            return ch == null ? null : new SetChannelParams(ch) { utcTime = EPG.ChannelTime.GetTimeForOtt() };
        }
    }
}

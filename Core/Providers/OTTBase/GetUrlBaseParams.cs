using System;
using BaseEngine;
using BaseTypes;

namespace Providers.OTTBase
{
    /// <summary>
    /// A request for a channel's current URL: the copy to update, the list's channel, the time to
    /// play (DateTime.MinValue: live) and the playback way.
    /// </summary>
    public class GetUrlBaseParams
    {
        public readonly GraphID m_GraphID;
        public readonly Channel m_Channel;
        public readonly Channel m_ChannelInTree;
        public readonly DateTime m_Time;
        public readonly EPlayerWay m_Way;

        public GetUrlBaseParams(GraphID graphID, Channel ch, Channel chInTree, DateTime time, EPlayerWay way)
        {
            m_GraphID = graphID;
            m_Channel = ch;
            m_ChannelInTree = chInTree;
            m_Time = time;
            m_Way = way;
        }
    }

    public class GetUrlBaseCommandResultImpl
    {
        public string m_Url;
        public string m_Error;
    }
}

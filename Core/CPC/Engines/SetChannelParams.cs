using System;
using BaseTypes;
using ChList;

namespace CPC.Engines
{
    /// <summary>
    /// What to play: a channel of the channel list, live or from a time of its archive.
    /// </summary>
    public class SetChannelParams
    {
        public readonly Node Node;
        public readonly Channel Channel;
        /// <summary>
        /// DateTime.MinValue: live.
        /// </summary>
        public DateTime utcTime = DateTime.MinValue;

        public SetChannelParams(Node node)
        {
            Node = node;
            Channel = node == null ? null : node.Channel;
        }

        public SetChannelParams(Channel ch)
        {
            Channel = ch;
        }
    }
}

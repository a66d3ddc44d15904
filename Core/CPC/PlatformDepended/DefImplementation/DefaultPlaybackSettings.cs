using BaseTypes;

namespace CPC.PlatformDepended.DefImplementation
{
    /// <summary>
    /// The platform's default playback ways for TV, radio and network channels.
    /// </summary>
    public class DefaultPlaybackSettings
    {
        public readonly EPlayerWay m_TvWay, m_RadioWay, m_NetWay;
        public readonly bool m_bHardwareDecoding;

        public DefaultPlaybackSettings(EPlayerWay tv, EPlayerWay radio, EPlayerWay net, bool bHardwareDecoding)
        {
            m_TvWay = tv;
            m_RadioWay = radio;
            m_NetWay = net;
            m_bHardwareDecoding = bHardwareDecoding;
        }
    }
}

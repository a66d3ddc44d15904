namespace BaseTypes
{
    public enum EChannelType { ctTv, ctRadio }

    /// <summary>
    /// A TV or radio channel of the channel list.
    /// </summary>
    public class Channel
    {
        public string Name;
        public string Url;
        public EChannelType m_ChannelType = EChannelType.ctTv;

        public EChannelType GetChannelType()
        {
            return m_ChannelType;
        }
    }
}

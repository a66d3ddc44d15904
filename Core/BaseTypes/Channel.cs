namespace BaseTypes
{
    public enum EChannelType { ctTv, ctRadio, ect_ChannelTypeTv = ctTv, ect_ChannelTypeRadio = ctRadio }

    /// <summary>
    /// A TV or radio channel of the channel list.
    /// </summary>
    public class Channel
    {
        public string Name;
        public string Url;
        public EChannelType m_ChannelType = EChannelType.ctTv;
        public ChannelID m_ID = new ChannelID();
        public ETunerTypes m_TunerType = ETunerTypes.IPTV;
        /// <summary>
        /// The channel's own zoom in percent; 0 for none.
        /// </summary>
        public int m_Zoom;

        /// <summary>
        /// The caption is the channel's name.
        /// </summary>
        public string m_Caption
        {
            get { return Name; }
            set { Name = value; }
        }

        public EChannelType GetChannelType()
        {
            return m_ChannelType;
        }

        public Channel CloneMe()
        {
            Channel ch = (Channel)MemberwiseClone();
            ch.m_ID = new ChannelID(m_ID.m_DevID, m_ID.m_Number);
            return ch;
        }
    }
}

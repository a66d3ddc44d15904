namespace BaseTypes
{
    public static class ChannelsInfoExt
    {
        /// <summary>
        /// The tuner's place of a broadcast channel: its device and number; empty for the others.
        /// </summary>
        public static string GetTransponderCaption(Channel ch)
        {
            if (ch == null || ch.m_TunerType != ETunerTypes.DVB)
                return "";
            return ch.m_ID.m_DevID.m_Name + " " + ch.m_ID.m_Number;
        }

        public static EChannelType GetChannelType(Channel ch)
        {
            return ch.GetChannelType();
        }
    }
}

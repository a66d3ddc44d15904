using BaseEngine;

namespace BaseTypes
{
    /// <summary>
    /// Where a channel comes from: a network address, a tuner, or a file.
    /// </summary>
    public enum ETunerTypes { IPTV, DVB, File, ett_IP = IPTV, ett_DVB = DVB, ett_File = File }

    /// <summary>
    /// How a channel is played. Playback: the way the playback settings choose.
    /// </summary>
    public enum EPlayerWay { Playback, BY_PROG_ENGINE, BY_LIBVLC }

    /// <summary>
    /// A channel's identity: its source device and its number on that device.
    /// </summary>
    public class ChannelID
    {
        public DeviceID m_DevID = DeviceID.Empty;
        public int m_Number;

        public ChannelID()
        {
        }
        public ChannelID(DeviceID dev, int number)
        {
            m_DevID = dev;
            m_Number = number;
        }

        /// <summary>
        /// 0 for the same channel.
        /// </summary>
        public int CompareIDes(ChannelID o)
        {
            if (o == null)
                return 1;
            int c = string.CompareOrdinal(m_DevID.m_Name, o.m_DevID.m_Name);
            return c != 0 ? c : m_Number.CompareTo(o.m_Number);
        }

        /// <summary>
        /// 0 for the same device and number.
        /// </summary>
        public int CompareIDstrict(ChannelID o)
        {
            return CompareIDes(o);
        }

        public bool IsEmpty()
        {
            return m_Number == 0 && m_DevID.IsEmpty();
        }
        public override bool Equals(object obj)
        {
            ChannelID o = obj as ChannelID;
            return o != null && o.m_Number == m_Number && o.m_DevID.Equals(m_DevID);
        }
        public override int GetHashCode()
        {
            return m_Number ^ m_DevID.GetHashCode();
        }
    }
}

using System.Collections.Generic;

namespace CPC.Epg
{
    /// <summary>
    /// Guide events kept in memory, by channel name.
    /// </summary>
    public class EpgStorage
    {
        readonly Dictionary<string, List<string>> m_Events = new Dictionary<string, List<string>>();

        public void Unload()
        {
            lock (m_Events)
                m_Events.Clear();
        }
    }

    public static class EpgInstance
    {
        public static readonly EpgStorage MainStorage = new EpgStorage();
    }
}

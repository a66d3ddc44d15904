using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using BaseTypes;
using ChList;
using EPG.Data;
using Tools;

namespace CPC.Epg
{
    /// <summary>
    /// Guide events kept in memory, by channel name. They come from "guide.txt" of the data
    /// folder: UTF-8, one event a line, '#' comments, fields separated by ';': channel name; start
    /// (yyyy-MM-dd HH:mm:ss, local, or HH:mm for today); duration (hh:mm:ss); title; description.
    /// </summary>
    public class EpgStorage : EpgDataStorage
    {
        public const string GUIDE_FILE_NAME = "guide.txt";
        readonly Dictionary<string, List<EpgEvent>> m_Events = new Dictionary<string, List<EpgEvent>>(StringComparer.OrdinalIgnoreCase);
        bool m_bLoaded;

        /// <summary>
        /// The language of the guide's texts; empty: the one the guide has.
        /// </summary>
        public string MainBaseDefaultLanguage = "";

        public void Unload()
        {
            lock (m_Events)
            {
                m_Events.Clear();
                m_bLoaded = false;
            }
        }

        public static string GetDefaultGuidePath()
        {
            return Path.Combine(MyFolders.GetDataPath().GetPath(), GUIDE_FILE_NAME);
        }

        /// <summary>
        /// Reads the guide file in place of the events held; lines that do not parse are skipped.
        /// </summary>
        public void Load(string fname)
        {
            lock (m_Events)
            {
                m_Events.Clear();
                m_bLoaded = true;
                if (!File.Exists(fname))
                    return;
                foreach (string l in File.ReadAllLines(fname, Encoding.UTF8))
                {
                    string line = l.Trim();
                    if (line.Length == 0 || line.StartsWith("#"))
                        continue;
                    string[] f = line.Split(';');
                    DateTime start;
                    TimeSpan duration;
                    if (f.Length < 4
                        || !DateTime.TryParseExact(f[1].Trim(), new[] { "yyyy-MM-dd HH:mm:ss", "HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out start)
                        || !TimeSpan.TryParse(f[2].Trim(), CultureInfo.InvariantCulture, out duration))
                        continue;
                    var ev = new EpgEvent() { UtcTime = start.ToUniversalTime(), Duration = duration };
                    ev.Text.Name = f[3].Trim();
                    ev.Text.Description = f.Length > 4 ? string.Join(";", f, 4, f.Length - 4).Trim() : "";
                    string ch = f[0].Trim();
                    List<EpgEvent> list;
                    if (!m_Events.TryGetValue(ch, out list))
                        m_Events[ch] = list = new List<EpgEvent>();
                    list.Add(ev);
                }
            }
            RaiseActiveTelecastChanged();
        }

        /// <summary>
        /// The guide of a channel of the channel list; null when it has no events. The guide file
        /// is read on first use.
        /// </summary>
        public EpgChannel FindGlobal(ChannelID id)
        {
            ChannelList cl = ChannelList._m;
            Channel ch = cl == null ? null : cl.FindChannel(id);
            if (ch == null || ch.Name == null)
                return null;
            lock (m_Events)
            {
                if (!m_bLoaded)
                    Load(GetDefaultGuidePath());
                List<EpgEvent> list;
                if (!m_Events.TryGetValue(ch.Name, out list))
                    return null;
                return new EpgChannel(ch, new List<EpgEvent>(list));
            }
        }
    }
}

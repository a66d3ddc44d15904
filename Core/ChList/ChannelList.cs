using System.Collections.Generic;
using System.IO;
using System.Text;
using BaseEngine;
using BaseTypes;
using NoPCL;

namespace ChList
{
    /// <summary>
    /// What a node of the list offers in its menu.
    /// </summary>
    [System.Flags]
    public enum EListCaps { None = 0, Play = 1, Guide = 2, Description = 4, OpenFolder = 8, PlayInPip = 16 }

    /// <summary>
    /// The channel tree shown to the user.
    /// </summary>
    public class ChannelTree
    {
        public Node m_Root = new Node() { Type = Node.EType.Folder };

        /// <summary>
        /// A channel plays, also as a picture in picture, and has its guide and description; a
        /// folder opens.
        /// </summary>
        public EListCaps GetCaps(Node node, bool bSearchMode)
        {
            if (node == null)
                return EListCaps.None;
            if (node.Type == Node.EType.Folder)
                return EListCaps.OpenFolder;
            if (node.Channel == null)
                return EListCaps.None;
            return EListCaps.Play | EListCaps.PlayInPip | EListCaps.Guide | EListCaps.Description;
        }
    }

    /// <summary>
    /// The channel list: an M3U file ("#EXTINF:-1,name" then the source line; radio="true" before
    /// the comma marks a radio channel). A source is an address or a file path, relative to the
    /// list's folder or absolute. Its channels are on the device "IPTV", numbered from 1.
    /// </summary>
    public class ChannelList
    {
        public const string CHANNELS_FILE_NAME = "channels.m3u";
        public static readonly DeviceID IPTV_DEVICE = new DeviceID("IPTV");
        public static ChannelList _m;

        public readonly string m_FileName;
        public readonly ChannelTree m_Tree = new ChannelTree();
        List<Channel> m_Channels = new List<Channel>();

        public ChannelList(string fname)
        {
            m_FileName = fname;
            Load();
        }

        public static string GetDefaultChannelsPath2(PclFolder dataFolder)
        {
            return Path.Combine(dataFolder.GetPath(), CHANNELS_FILE_NAME);
        }

        public List<Channel> Channels
        {
            get { return m_Channels; }
        }

        public void Load()
        {
            Unload();
            if (!File.Exists(m_FileName))
                return;
            string name = null;
            bool radio = false;
            foreach (string l in File.ReadAllLines(m_FileName, Encoding.UTF8))
            {
                string line = l.Trim();
                if (line.StartsWith("#EXTINF"))
                {
                    name = line.Substring(line.IndexOf(',') + 1).Trim();
                    radio = line.Substring(0, line.IndexOf(',') + 1).Contains("radio=\"true\"");
                }
                else if (line.Length > 0 && !line.StartsWith("#"))
                {
                    var ch = new Channel() { Name = name ?? line, Url = line, m_ChannelType = radio ? EChannelType.ctRadio : EChannelType.ctTv };
                    ch.m_ID = new ChannelID(IPTV_DEVICE, m_Channels.Count + 1);
                    m_Channels.Add(ch);
                    m_Tree.m_Root.Children.Add(new Node() { Type = Node.EType.Channel, Name = ch.Name, Channel = ch, ParentChannelTree = m_Tree });
                    name = null;
                    radio = false;
                }
            }
        }

        public void Unload()
        {
            m_Channels = new List<Channel>();
            m_Tree.m_Root.Children.Clear();
        }

        public Channel FindChannel(ChannelID id)
        {
            return m_Channels.Find(c => c.m_ID.Equals(id));
        }

        public Channel FindChannelByName(string name)
        {
            return m_Channels.Find(c => string.Equals(c.Name, name, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}

using System.Collections.Generic;
using BaseTypes;

namespace ChList
{
    /// <summary>
    /// An entry of the channel tree: a folder, a channel, a playlist file or a VOD catalogue
    /// (its file in Url).
    /// </summary>
    public class Node
    {
        public enum EType { Folder, Channel, PlaylistFile, Vod }

        public EType Type;
        public string Name;
        /// <summary>
        /// The file or address of a playlist node.
        /// </summary>
        public string Url;
        public Channel Channel;
        public List<Node> Children = new List<Node>();
        /// <summary>
        /// The tree the node is in; null for a node of no tree.
        /// </summary>
        public ChannelTree ParentChannelTree;
        /// <summary>
        /// Null: no custom logo set. Empty: the user chose no logo at all.
        /// </summary>
        public string CustomLogoID;

        public string GetCustomLogoID()
        {
            return CustomLogoID;
        }
    }
}

using System.Collections.Generic;

namespace VOD
{
    /// <summary>
    /// A film of a VOD catalogue, or a folder of films.
    /// </summary>
    public class VodNode
    {
        public string Name = "";
        public string Description = "";
        /// <summary>
        /// The film's source: a file path or an address.
        /// </summary>
        public string Url;
        public string LogoFile;
        /// <summary>
        /// A locked film asks for the parents' lock before it plays.
        /// </summary>
        public bool bLocked;
        public List<VodNode> Children = new List<VodNode>();

        public bool IsFolder { get { return Url == null; } }
    }
}

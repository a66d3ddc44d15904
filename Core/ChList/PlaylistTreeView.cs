using System.IO;
using BaseTypes;

namespace ChList
{
    public static class PlaylistTreeView
    {
        /// <summary>
        /// The icon of a playlist file by its extension: ".pls" holds radio streams, the others
        /// tv.
        /// </summary>
        public static EImageIndex GetImageByExt(string url)
        {
            string ext = string.IsNullOrEmpty(url) ? "" : Path.GetExtension(url).ToLowerInvariant();
            return ext == ".pls" ? EImageIndex.imgRadio : EImageIndex.imgTv;
        }
    }
}

using System.Collections.Generic;
using BaseTypes;
using Providers.TvSourceItem;

namespace Providers.Devices.NetProviders
{
    /// <summary>
    /// A packed URL holds several sources of one channel separated by '|'.
    /// </summary>
    public static class PackedUrlInfo
    {
        /// <summary>
        /// A copy of the channel whose URL is the first source; null for no channel.
        /// </summary>
        public static Channel CopyOfChannelWithUnpackedUrl2(Channel ch, List<ProviderParams> pp)
        {
            if (ch == null)
                return null;
            Channel copy = ch.CloneMe();
            if (copy.Url != null && copy.Url.Contains("|"))
                copy.Url = copy.Url.Split('|')[0].Trim();
            return copy;
        }
    }
}

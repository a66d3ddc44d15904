using System;
using System.Collections.Generic;
using System.IO;
using BaseEngine;
using BaseTypes;
using ChList;
using Providers.OTTBase;
using Providers.TvSourceItem;
using ProvidersEngine;

namespace Providers
{
    /// <summary>
    /// A source of channels on one device. Its channels' sources are addresses or files.
    /// </summary>
    public class Provider
    {
        public readonly DeviceID m_DevID;
        public readonly ETunerTypes m_TunerType;
        public readonly ProviderParams m_Params;
        /// <summary>
        /// Network sources need no device module.
        /// </summary>
        public bool m_bNetwork = true;

        public Provider(DeviceID dev, ETunerTypes tunerType)
        {
            m_DevID = dev;
            m_TunerType = tunerType;
            m_Params = new ProviderParams() { m_DevID = dev };
        }

        /// <summary>
        /// Refreshes the URL of the channel copy before it opens: a relative file path becomes the
        /// full path beside the channel list. False when the channel has no source.
        /// </summary>
        public virtual bool UpdateDynamicUrlBeforeOpenChannel(GetUrlBaseParams p, GetUrlBaseCommandResultImpl result, bool bAsync = false)
        {
            string url = p.m_Channel == null ? null : p.m_Channel.Url;
            if (string.IsNullOrEmpty(url))
            {
                result.m_Error = "No source";
                ProvidersEngineInterface.ShowError("No source for channel " + (p.m_Channel == null ? "" : p.m_Channel.Name));
                return false;
            }
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) && ChannelList._m != null)
                p.m_Channel.Url = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ChannelList._m.m_FileName), url));
            result.m_Url = p.m_Channel.Url;
            return true;
        }
    }

    public class ProvidersManager
    {
        public static readonly ProvidersManager _m = new ProvidersManager();
        internal readonly List<Provider> m_Providers = new List<Provider>();

        public Provider FindProviderForDeviceID(DeviceID dev)
        {
            lock (m_Providers)
                return m_Providers.Find(p => p.m_DevID.Equals(dev));
        }
    }
}

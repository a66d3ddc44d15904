using System.Collections.Generic;
using BaseEngine;
using BaseEngine.DeviceInfo;
using BaseTypes;
using ChList;
using Providers;
using Providers.TvSourceItem;
using ProvidersEngine;

namespace ProviderSources
{
    /// <summary>
    /// Sets up the providers of the channel list's devices and finds them for channels.
    /// </summary>
    public class TvSourcesManager
    {
        public static readonly TvSourcesManager _m = new TvSourcesManager();

        /// <summary>
        /// One provider for each device the channel list names.
        /// </summary>
        public void StartupInitSettingsAndUpdateProvidersIfNeed_FromStartApplication(MyDialogOwner owner)
        {
            var list = ProvidersManager._m.m_Providers;
            lock (list)
            {
                list.Clear();
                if (ChannelList._m == null)
                    return;
                foreach (Channel ch in ChannelList._m.Channels)
                    if (!list.Exists(p => p.m_DevID.Equals(ch.m_ID.m_DevID)))
                        list.Add(new Provider(ch.m_ID.m_DevID, ch.m_TunerType));
            }
        }

        /// <summary>
        /// Starts the device modules of the providers that are not network sources.
        /// </summary>
        public void StartDevicesAndUpdateTuners()
        {
            var devs = new List<DevDllNameID>();
            lock (ProvidersManager._m.m_Providers)
                foreach (Provider p in ProvidersManager._m.m_Providers)
                    if (!p.m_bNetwork)
                        devs.Add(new DevDllNameID() { m_DllName = p.m_DevID.m_Name });
            if (ProvidersEngineInterface.BackApi != null)
                ProvidersEngineInterface.BackApi.StartNotNetworkDevices(devs);
        }

        public List<ProviderParams> FindSameDiseqTreeItems(Provider provider, ChannelID id)
        {
            var list = new List<ProviderParams>();
            if (provider != null)
                list.Add(provider.m_Params);
            return list;
        }

        /// <summary>
        /// The provider of the channel's device; with BestMatch, else the first of the tuner type.
        /// </summary>
        public Provider FlexyFindProviderForChannelID(ChannelID id, ETunerTypes tunerType, EObjectFindMode mode)
        {
            Provider p = ProvidersManager._m.FindProviderForDeviceID(id.m_DevID);
            if (p == null && mode == EObjectFindMode.EOFM_BestMatch)
                lock (ProvidersManager._m.m_Providers)
                    p = ProvidersManager._m.m_Providers.Find(x => x.m_TunerType == tunerType);
            return p;
        }
    }
}

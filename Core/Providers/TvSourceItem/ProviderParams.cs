using BaseEngine;

namespace Providers.TvSourceItem
{
    public enum EObjectFindMode { EOFM_Exact, EOFM_BestMatch }

    /// <summary>
    /// The settings a provider opens a channel with.
    /// </summary>
    public class ProviderParams
    {
        public DeviceID m_DevID;
    }
}

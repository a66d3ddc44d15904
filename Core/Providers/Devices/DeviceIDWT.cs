using BaseEngine;
using BaseTypes;

namespace Providers.Devices
{
    /// <summary>
    /// A device with its tuner type.
    /// </summary>
    public class DeviceIDWT
    {
        public DeviceID m_DevID;
        public ETunerTypes m_TunerType;
    }

    /// <summary>
    /// A provider that groups other providers.
    /// </summary>
    public class MetaProvider
    {
        public string m_Name;
    }
}

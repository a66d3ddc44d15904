/*
 * A proxy's address as two plain fields: its host and its port.
 */
namespace Providers.Xml
{
    public class ProxyParams
    {
        public string m_Host;
        public int m_Port;
    }
}

namespace Providers.Satellite.Objects
{
    /// <summary>
    /// A dish's converter.
    /// </summary>
    public class Lnb
    {
        public int m_LowFrequency, m_HighFrequency;
    }

    /// <summary>
    /// A dish motor.
    /// </summary>
    public class Positioner
    {
        public int m_Position;
    }

    /// <summary>
    /// A DiSEqC switch.
    /// </summary>
    public class Switch
    {
        public int m_Port;
    }
}

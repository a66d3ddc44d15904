namespace BaseEngine.DeviceInfo
{
    /// <summary>
    /// A device module by its file name.
    /// </summary>
    public class DevDllNameID
    {
        public string m_DllName;
    }

    public class DeviceInfo
    {
        public DevDllNameID m_ID;
        public bool m_bStarted;
    }
}

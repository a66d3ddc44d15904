namespace CrossPlatformCpp
{
    public enum ELogMode { Off, All_Log }

    /// <summary>
    /// How the native engine starts: without video graphs, as a service, and where its settings are.
    /// </summary>
    public class EngineInitParams
    {
        public bool bNoGraphMode;
        public bool bServiceMode;
        public string configPath;
    }
}

namespace NoPCL
{
    public delegate void SimpleEventHandler();

    /// <summary>
    /// File system calls the platform layer implements.
    /// </summary>
    public interface INoPclOwner
    {
        PclFolder Folder_FromPath(string path);
        PclFolder Folder_Empty();
    }

    public static class API
    {
        public static INoPclOwner Owner;
    }
}

using NoPCL;

namespace NoPCLImp
{
    /// <summary>
    /// The file system layer on a local disk.
    /// </summary>
    public class NoPLCImpementation : INoPclOwner
    {
        /// <summary>
        /// Makes this the file system layer; the parameter is not used on this platform.
        /// </summary>
        public static void Init(object platformParam)
        {
            API.Owner = new NoPLCImpementation();
        }

        public PclFolder Folder_FromPath(string path)
        {
            return new PclFolder(path);
        }
        public PclFolder Folder_Empty()
        {
            return new PclFolder("");
        }
    }

    public class PclFileImp : PclFile
    {
        public PclFileImp(string fname) : base(fname)
        {
        }
    }
}

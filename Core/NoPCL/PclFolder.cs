using System.IO;

namespace NoPCL
{
    /// <summary>
    /// A folder on the local file system.
    /// </summary>
    public class PclFolder
    {
        private readonly string _Path;

        public PclFolder(string path)
        {
            _Path = path;
        }
        public string GetPath()
        {
            return _Path;
        }
        /// <summary>
        /// The sub folder, created on disk when create is set.
        /// </summary>
        public PclFolder GetSubFolder(string name, bool create)
        {
            string p = Path.Combine(_Path, name);
            if (create)
                Directory.CreateDirectory(p);
            return new PclFolder(p);
        }
        public PclFile OpenFileInfo(string name)
        {
            return new PclFile(Path.Combine(_Path, name));
        }
    }

    /// <summary>
    /// A file on the local file system, which need not exist yet.
    /// </summary>
    public class PclFile
    {
        private readonly string _FileName;

        public PclFile(string fileName)
        {
            _FileName = fileName;
        }
        public string GetLongFileName()
        {
            return _FileName;
        }
        public bool Exists()
        {
            return File.Exists(_FileName);
        }

        public void WriteAllTextUtf8(string text)
        {
            File.WriteAllText(_FileName, text, System.Text.Encoding.UTF8);
        }

        public void WriteAllLinesDefUtf8(string[] lines)
        {
            File.WriteAllLines(_FileName, lines, System.Text.Encoding.UTF8);
        }
    }
}

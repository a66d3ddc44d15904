using System;
using System.IO;
using Xunit;

// The programs keep their state in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh, empty application data folder for one test, named by TV_DATA_DIR.
    /// </summary>
    public sealed class TestData : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "tvdata-" + Guid.NewGuid().ToString("N"));

        public TestData()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable(Tools.MyFolders.DATA_DIR_VARIABLE, Dir);
        }

        /// <summary>
        /// Fills the folder with a copy of the repository's sample data folder.
        /// </summary>
        public TestData CopySampleData()
        {
            string sample = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(sample, "sample-data")))
                sample = Path.GetDirectoryName(sample.TrimEnd('/', '\\'));
            sample = Path.Combine(sample, "sample-data");
            foreach (string f in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                string dst = Path.Combine(Dir, f.Substring(sample.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(dst));
                File.Copy(f, dst);
            }
            return this;
        }

        public string Write(string relName, string text)
        {
            string f = Path.Combine(Dir, relName);
            Directory.CreateDirectory(Path.GetDirectoryName(f));
            File.WriteAllText(f, text);
            return f;
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch { }
        }
    }
}

using System;
using System.IO;
using BaseTypes;

namespace Tools.ChLogos
{
    /// <summary>
    /// A channel logo: a file, or a stream that its user disposes.
    /// </summary>
    public class MyChLogoSource : IDisposable
    {
        public string FileName;
        public Stream Stream;

        public void Dispose()
        {
            if (Stream != null)
                Stream.Dispose();
            Stream = null;
        }
    }

    /// <summary>
    /// Finds channel logos in the logos folder: "&lt;channel name&gt;.png".
    /// </summary>
    public class ChannelLogosManager
    {
        public static ChannelLogosManager _m = new ChannelLogosManager();

        public MyChLogoSource GetImage(Channel ch)
        {
            if (ch == null || string.IsNullOrEmpty(ch.Name))
                return null;
            string fname = Path.Combine(MyFolders.GetLogosPath().GetPath(), ch.Name + ".png");
            if (!File.Exists(fname))
                return null;
            return new MyChLogoSource() { FileName = fname };
        }
    }
}

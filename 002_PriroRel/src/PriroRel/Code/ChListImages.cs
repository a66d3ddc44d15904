using ChList;
using IO = System.IO;
using UIC;
using Xamarin.Forms;
using ChList.MenuPanels;
using System;
using Tools.ChLogos;
using PriroRel.Code;
using System.IO;

namespace PriroRel.Code
{
    /// <summary>
    /// Loads channel logos from a logo source, a file or the embedded resources.
    /// </summary>
    class ChListImages
    {
        /// <summary>
        /// A logo source takes precedence. A non-null prefix means path is a file; null means an
        /// embedded resource name. Gives null when there is no path.
        /// </summary>
        public static ImageSource UpdateLogoImage(ChList.Node node)
        {
            string prefix;
            MyChLogoSource logoSrc;
                string path = ProgSharedRes.UIImagesManager.GetChannelLogo(node, out prefix, out logoSrc);
                if (logoSrc!=null)
                {
                    ImageSource t= Convert2(logoSrc, out _);
                    if (t!=null)
                        return t;
                }
                
                if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (prefix !=null)
                    return  Xamarin.Forms.ImageSource.FromFile(path);
                else
                    return ProgSharedRes.UIImagesManager.MyImageFromResource2(path);
        }
        /// <summary>
        /// Opening a file can fail, and then the result is null. The caller owns the returned
        /// stream.
        /// </summary>
        public static Stream GetLogoImageStream(ChList.Node node)
        {
               string prefix;
            MyChLogoSource logoSrc;
                string path = ProgSharedRes.UIImagesManager.GetChannelLogo(node, out prefix, out logoSrc);

            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
             if (prefix != null)
            {
                try
                {
                    return new IO.FileStream(path, IO.FileMode.Open, IO.FileAccess.Read);

                }
                catch { }
                return null;
            }
            else
                return ProgSharedRes.UIImagesManager.MyImageStreamFromResource(path);
        }

        /// <summary>
        /// When the image comes from the source's stream, p is set to the source so the caller can
        /// dispose it once the image is used. p stays null for file sources.
        /// </summary>
        public static ImageSource Convert2(MyChLogoSource s, out IDisposable p)
        {
            p = null;
            if (s==null)
                return null;
            ImageSource ims=null;
            try
            {
                if (s.Stream != null)
                {
                    ims = ImageSource.FromStream(()=>s.Stream);
                    p = s;
                }
                else
                        if (s.FileName != null)
                {
                    if (s.FileName.StartsWith("content://", StringComparison.Ordinal))
                    {
                        ims = ImageSource.FromStream(() => CPC.PlatformDepended.FileSystem.OpenStreamForReadFromContentFile(s.FileName ));
                    }
                    else
                    {
                        ims = Xamarin.Forms.ImageSource.FromFile(s.FileName);
                    }

                }
                else
                    ims = null;

            }
            catch
            {
            }
            return ims;

        }
    }
}

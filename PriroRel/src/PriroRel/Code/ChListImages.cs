/*
 * Turns a channel-list node's logo into either a Xamarin.Forms image source or a readable stream.
 * Both node methods ask the shared images manager for three things: a logo path, a fallback icon
 * name and an optional logo source. The image-source method tries the logo source through Convert2
 * first. The stream method uses only the path and the fallback.
 */
using ChList;
using IO = System.IO;
using UIC;
using Xamarin.Forms;
using System;
using Tools.ChLogos;
using PriroRel.Code;
using System.IO;

namespace PriroRel.Code
{
    class ChListImages
    {
        /// <summary>
        /// A logo source takes precedence; when it gives no image, the tv or radio fallback icon is
        /// used. Gives null when there is no path.
        /// </summary>
        public static ImageSource UpdateLogoImage(ChList.Node node)
        {
            string fallback;
            MyChLogoSource logoSrc;
                string path = ProgSharedRes.UIImagesManager.GetChannelLogo(node, out fallback, out logoSrc);
                if (logoSrc!=null)
                {
                    ImageSource t= Convert2(logoSrc, out _);
                    if (t!=null)
                        return t;
                    // A logo source that converts to null replaces the looked-up path with the
                    // fallback, even when that path was non-empty.
                    path = fallback;
                }
                
                if (string.IsNullOrEmpty(path))
            {
                return null;
            }
                    return ProgSharedRes.UIImagesManager.MyImageFromResource2(path);
        }
        /// <summary>
        /// Opening the logo file can fail, and then the fallback icon is opened; the result is null
        /// when neither opens. The caller owns the returned stream.
        /// </summary>
        public static Stream GetLogoImageStream(ChList.Node node)
        {
               string fallback;
            MyChLogoSource logoSrc;
                string path = ProgSharedRes.UIImagesManager.GetChannelLogo(node, out fallback, out logoSrc);

            // An empty path returns null at once, even when a fallback is set.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
                try
                {
                    return new IO.FileStream(path, IO.FileMode.Open, IO.FileAccess.Read);

                }
                catch { }
            // Any failure to open the file was swallowed above. A fallback equal to the path that
            // just failed is not tried.
            if (string.IsNullOrEmpty(fallback) || fallback == path)
                return null;
                return ProgSharedRes.UIImagesManager.MyImageStreamFromResource(fallback);
        }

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

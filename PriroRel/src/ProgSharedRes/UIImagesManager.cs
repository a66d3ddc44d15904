/*
 * Turns UI image names into Xamarin.Forms image sources, file paths or streams. A same-named PNG
 * from the active skin's image folder is preferred over the built-in pack resource. Image sources
 * are memoized in one static dictionary, and Reset empties it together with the base class state,
 * so a skin change needs Reset before images are looked up again. GetChannelLogo picks the icon
 * path for a channel-list node from a custom logo, the node type and the channel logo manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using CPC.Managers;
using CPC.Tools;
using Tools;
using UIC;

namespace ProgSharedRes
{
    public class UIImagesManager : UIImages
    {
        /// <summary>
        /// Keyed by the exact string passed in and shared by both MyImageFromResource methods, so a
        /// name cached by one is returned unchanged by the other.
        /// </summary>
        private static Dictionary<string, Xamarin.Forms.ImageSource> _UIImagesCache = new Dictionary<string, Xamarin.Forms.ImageSource>();

        public static Xamarin.Forms.ImageSource MyImageFromResource(String s)
        {
            if (string.IsNullOrEmpty(s))
                return null; 

            Xamarin.Forms.ImageSource img = null;
            if (_UIImagesCache.TryGetValue(s, out img))
                return img;

            // The file name is resolved only on a cache miss, so a skin file added later is not
            // seen until Reset clears the cache.
            img = Xamarin.Forms.ImageSource.FromFile(MyImageFileName(s));
            _UIImagesCache[s] = img;
            return img;
        }

        public static Xamarin.Forms.ImageSource MyImageFromResource2(String s)
        {
            if (string.IsNullOrEmpty(s))
                return null;

            Xamarin.Forms.ImageSource img = null;
            if (_UIImagesCache.TryGetValue(s, out img))
                return img;

            // Unlike MyImageFromResource, the string is used as the file name as it stands, with
            // no skin lookup and no .png suffix.
            img = Xamarin.Forms.ImageSource.FromFile(s);
            _UIImagesCache[s] = img;
            return img;
        }

        public static Stream MyImageStreamFromResource(String s)
        {
            if (string.IsNullOrEmpty(s))
                return null;

            // The name is taken relative to the application folder. Any failure to open, such as a
            // missing file, gives null, and a returned stream belongs to the caller to dispose.
            try
            {
                s = Path.Combine(MyFolders.GetApplicationPath().GetPath(), s);
                return new FileStream(s, FileMode.Open, FileAccess.Read);  
            }
            catch { }
            return null; 
        }

        public static string GetUIImageNameFromSkinOrNull(string imageName)
        {
            if (SkinManager.g_bSkinMode)
            {
                var fname = Path.Combine(UIImageFolder, imageName + ".png");
                if (File.Exists(fname))
                    return fname;
            }
            return null;
        }
        public static string MyImageFileName(String s)
        {
            string userFileName = GetUIImageNameFromSkinOrNull(s);
            if (userFileName != null)
                return userFileName;

            // For example, "list_tv" becomes Resources/list_tv.png inside this pack URI.
            return @"pack://application:,,,/ProgTV2;component/Resources/" + s + ".png";
        }

        public static void Reset()
        {
            _UIImagesCache.Clear();
            UicReset();
        }

        public static string GetChannelLogo(ChList.Node node, out string secondfname, out Tools.ChLogos.MyChLogoSource imgSource)
        {
            secondfname = null;
            imgSource = null;

            string custom = node.GetCustomLogoID();
            if (custom != null)
            {
                // An empty custom ID means the node has no logo at all, while null means there is
                // no custom logo and the type-based rules below apply.
                if (custom == "")
                    return null; 
                return UIImagesManager.MyImageFileName(custom);
            }

            switch (node.Type)
            {
                case ChList.Node.EType.PlaylistFile: return UIImagesManager.MyImageFileName(ChList.PlaylistTreeView.GetImageByExt(node.Url) == BaseTypes.EImageIndex.imgRadio ? "list_radio" : "list_tv");
                case ChList.Node.EType.Folder:return  UIImagesManager.MyImageFileName( "list_folder");
                case ChList.Node.EType.Channel:
                    var channel = node.Channel;
                    // secondfname gets the generic TV or radio icon; any other channel type leaves
                    // it null.
                    switch (node.Channel.GetChannelType())
            {
                        case BaseTypes.EChannelType.ctTv:secondfname = UIImagesManager.MyImageFileName("list_tv");break;
                        case BaseTypes.EChannelType.ctRadio:
                            secondfname = UIImagesManager.MyImageFileName("list_radio");break;
            }

                    // Outside bScreenShortMode, a logo from the channel logo manager wins and is
                    // also returned through imgSource; otherwise the generic icon path from
                    // secondfname is the result.
                    if (!CPC.Customization.GlobalCPC.bScreenShortMode)
            {
                        imgSource = Tools.ChLogos.ChannelLogosManager._m.GetImage(channel);
                        if (imgSource != null)
                            return imgSource.FileName;

                        return secondfname;
                    }
                    return secondfname;
            }
            // Node types not handled above have no logo.
            return null;
        }
    }
}

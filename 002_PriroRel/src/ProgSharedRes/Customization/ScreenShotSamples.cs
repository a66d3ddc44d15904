using System.IO;

namespace ProgSharedRes.Customization
{
    /// <summary>
    /// The pictures screenshot mode shows in place of the video.
    /// </summary>
    public static class ScreenShotSamples
    {
        /// <summary>
        /// "ScreenShotBack.png" of the skin's image folder.
        /// </summary>
        public static string BackSSImageName
        {
            get { return Path.Combine(UIImagesManager.UIImageFolder ?? "", "ScreenShotBack.png"); }
        }
    }
}

using System.IO;

namespace UIC
{
    /// <summary>
    /// Where the interface's images come from: the skin's image folder, and the skin's
    /// background image.
    /// </summary>
    public class UIImages
    {
        public static string UIImageFolder;
        /// <summary>
        /// Full name of the skin's background image, or null for the gradient.
        /// </summary>
        public static string Skin_BackImageFileName;

        /// <summary>
        /// Takes the image lines of a skin: "ImageFileName=&lt;file in the image folder&gt;".
        /// </summary>
        public static bool ApplyValue(string name, string value)
        {
            if (name != "ImageFileName")
                return false;
            Skin_BackImageFileName = string.IsNullOrEmpty(value) ? null : Path.Combine(UIImageFolder ?? "", value);
            return true;
        }

        protected static void UicReset()
        {
            Skin_BackImageFileName = null;
        }
    }
}

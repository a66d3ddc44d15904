using UIC.AppWindows;

namespace UIC.OptionsElements
{
    /// <summary>
    /// The video options: overscan, pixel ratio and the OpenGL surface.
    /// </summary>
    public static class VideoOptionsManager
    {
        /// <summary>
        /// The share of the picture cut at each edge for SD sources, in percent.
        /// </summary>
        public static int OverscanPercent;
        /// <summary>
        /// Sources up to this width count as SD.
        /// </summary>
        public const int SD_MAX_WIDTH = 720;
        public static bool bUseOpenGl;
        /// <summary>
        /// Width of a screen pixel to its height; 1 for square pixels.
        /// </summary>
        public static double PixelRatio = 1;

        /// <summary>
        /// The zoom that cuts the overscan of an SD picture; 1 for HD or no overscan.
        /// </summary>
        public static float GetOverscanValue(int videoWidth)
        {
            if (OverscanPercent <= 0 || videoWidth > SD_MAX_WIDTH)
                return 1;
            return 100f / (100 - 2 * OverscanPercent);
        }

        public static double GetPixelRatioScale(AppWindow w)
        {
            return PixelRatio > 0 ? PixelRatio : 1;
        }
    }
}

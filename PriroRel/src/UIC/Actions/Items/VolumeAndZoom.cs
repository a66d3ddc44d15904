using CPC.Engines;
using CPC.Engines.ProgEngine;

namespace UIC.Actions.Items
{
    /// <summary>
    /// The sound's volume as the volume keys and controls change it.
    /// </summary>
    public static class VolumeDown
    {
        public const int VOLUME_STEP = 5;

        public static int GetVolume()
        {
            return Audio.GetVolume();
        }

        /// <summary>
        /// Kept within 0..100.
        /// </summary>
        public static void SetVolume(double volume)
        {
            Audio.SetVolume((int)System.Math.Round(volume));
        }
    }

    /// <summary>
    /// The picture's zoom in percent, within ZoomMin..ZoomMax.
    /// </summary>
    public static class ZoomIn
    {
        public const int ZoomMin = 50;
        public const int ZoomMax = 200;
        public const int ZOOM_STEP = 5;

        public static int GetZoom()
        {
            var api = EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi;
            return api == null ? 100 : api._Api.GetZoom();
        }

        public static void SetZoom(int percent)
        {
            var api = EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi;
            percent = System.Math.Max(ZoomMin, System.Math.Min(ZoomMax, percent));
            if (api != null)
                api._Api.SetZoom(percent);
            // The main picture fits itself to the zoom.
            if (Main.g_IVideoWindow != null)
                Main.g_IVideoWindow.IVideoWindow_SetZoom(percent);
        }
    }
}

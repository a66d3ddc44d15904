using System;

namespace UIC
{
    /// <summary>
    /// A rectangle in device-independent units.
    /// </summary>
    public struct UICRect
    {
        public static readonly UICRect Zero = new UICRect(0, 0, 0, 0);
        public double Left, Top, Width, Height;

        public UICRect(double left, double top, double width, double height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }
    }

    /// <summary>
    /// The screen of one window: its size in device-independent units and its orientation. The
    /// display format and the pixel scale are the same for all windows.
    /// </summary>
    public class DisplayState
    {
        public static EDisplayFormat DisplayFormat2 = EDisplayFormat.Mobile;
        /// <summary>
        /// The program runs on a desktop; the layout is the TV one.
        /// </summary>
        public static bool ForceIsDesktop;
        /// <summary>
        /// Pixels a device-independent unit.
        /// </summary>
        public static double g_Density = 1;

        /// <summary>
        /// The window's size class: a miniature, a small TV window, or a normal one.
        /// </summary>
        public enum SIZE_MODE { MINIATURE, SMALL_TV_WINDOW, NORMAL }

        public SIZE_MODE SizeMode
        {
            get
            {
                double w = Math.Min(ScreenWidthDip, ScreenHeightDip * 16 / 9);
                if (w < 400)
                    return SIZE_MODE.MINIATURE;
                if (w < 700)
                    return SIZE_MODE.SMALL_TV_WINDOW;
                return SIZE_MODE.NORMAL;
            }
        }

        public double ScreenWidthDip { get; private set; }
        public double ScreenHeightDip { get; private set; }

        /// <summary>
        /// Taller than wide.
        /// </summary>
        public bool IsPortret
        {
            get { return ScreenHeightDip > ScreenWidthDip; }
        }

        /// <summary>
        /// The extra-width panel fits beside the menu only on a screen at least this wide.
        /// </summary>
        public const double EXT_WIDTH_PANEL_MIN_WIDTH = 1000;
        public bool bIsPossibleForExtWidthPanel
        {
            get { return ScreenWidthDip >= EXT_WIDTH_PANEL_MIN_WIDTH; }
        }

        public event Action OnScreenSizeChanged;

        /// <summary>
        /// Takes the screen size of the device until the window reports its own.
        /// </summary>
        public void OnCreate()
        {
            if (ScreenWidthDip > 0)
                return;
            try
            {
                var s = Xamarin.Forms.Device.Info.ScaledScreenSize;
                g_Density = Xamarin.Forms.Device.Info.ScalingFactor;
                UpdateScreenSize(s.Width, s.Height);
            }
            catch (InvalidOperationException) { }
        }

        public void UpdateScreenSize(double width, double height)
        {
            if (width == ScreenWidthDip && height == ScreenHeightDip)
                return;
            ScreenWidthDip = width;
            ScreenHeightDip = height;
            OnScreenSizeChanged?.Invoke();
        }

        static readonly System.Collections.Generic.HashSet<object> g_KeepScreenOn = new System.Collections.Generic.HashSet<object>();

        /// <summary>
        /// The screen stays on while any holder asks it to.
        /// </summary>
        public static void SetKeepScreenOn(object holder, bool on)
        {
            lock (g_KeepScreenOn)
            {
                if (on)
                    g_KeepScreenOn.Add(holder);
                else
                    g_KeepScreenOn.Remove(holder);
            }
        }

        public static bool IsKeepScreenOn
        {
            get { lock (g_KeepScreenOn) return g_KeepScreenOn.Count > 0; }
        }

        public static int DipToPixels(double dip)
        {
            return (int)Math.Round(dip * g_Density);
        }

        public static double PixelsToDip(int px)
        {
            return px / g_Density;
        }
    }
}

using ProgSharedRes;
using Xamarin.Forms;

namespace PriroRel.MyViews
{
    /// <summary>
    /// A view that paints the skin's radial gradient behind a panel, with the alpha of the panel
    /// kind: OSD panels use the OSD transparency, left-panel kinds the left panel's, and the main
    /// background is opaque.
    /// </summary>
    class NativeGradientBackground : BoxView
    {
        public enum EBackgroundType { None, OSD, Main2, LeftPanelOnlyLeft, FullScreenAsLeft }

        EBackgroundType _BackgroundType = EBackgroundType.None;

        public NativeGradientBackground()
        {
            BackgroundColor = Color.Transparent;
            InputTransparent = true;
        }

        /// <summary>
        /// Force paints again even when the type is the same, after a theme or skin change.
        /// </summary>
        public void SetBackgroundType(EBackgroundType t, bool force)
        {
            if (t == _BackgroundType && !force)
                return;
            _BackgroundType = t;
            Background = CreateBrush(t);
        }

        public static Brush CreateBrush(EBackgroundType t)
        {
            byte alpha;
            switch (t)
            {
                case EBackgroundType.OSD:
                    alpha = WFBackgroudManager.GetOsdTransparency();
                    break;
                case EBackgroundType.LeftPanelOnlyLeft:
                case EBackgroundType.FullScreenAsLeft:
                    alpha = WFBackgroudManager.GetLeftPanelTransparency();
                    break;
                case EBackgroundType.Main2:
                    alpha = 255;
                    break;
                default:
                    return new SolidColorBrush(Color.Transparent);
            }
            Color[] c = WFBackgroudManager.CreateGradientBackgroundColor(alpha);
            var stops = new GradientStopCollection();
            for (int i = 0; i < c.Length; i++)
                stops.Add(new GradientStop(c[i], (float)i / (c.Length - 1)));
            return new RadialGradientBrush(stops, new Point(WFBackgroudManager.g_CenterX, WFBackgroudManager.g_CenterY), WFBackgroudManager.g_RadiusX);
        }
    }
}

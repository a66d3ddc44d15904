/*
 * Builds WPF brushes for the shared background types, using the gradient colours, centre and radii
 * kept in WFBackgroudManager. A skin image, when set and loadable, wins for the global and
 * fullscreen-left-panel types. Every other case gets a radial gradient built with a byte chosen by
 * type: 255 for global and dialog, and the shared OSD or left-panel values otherwise.
 */
using System;
using System.Windows;
using System.Windows.Media;
using UIC;
using ProgSharedRes;
using PriroRel.WPF.Code;
using PriroRel;
using System.Windows.Media.Imaging;
using BaseEngine;

namespace PriroRel.Code
{
    public class WpfBackgroudManager
    {

        #region private 

        /// <summary>
        /// The byte tr is passed to the shared colour builder. The three colours sit at offsets 0,
        /// about 0.35 and about 0.75.
        /// </summary>
        static Brush CreateGradientBackground(byte tr)
        {
            var colors = WFBackgroudManager.CreateGradientBackgroundColor(tr);

            var center = new Point(WFBackgroudManager.g_CenterX, WFBackgroudManager.g_CenterY);

            var result = new RadialGradientBrush(
                new GradientStopCollection
                {
                    new GradientStop(WpfFunctions.FormsColor2WPF(colors[0]), 0),
                    new GradientStop(WpfFunctions.FormsColor2WPF(colors[1]), 0.352294),
                    new GradientStop(WpfFunctions.FormsColor2WPF(colors[2]), 0.74569),
                });
            result.RadiusX = WFBackgroudManager.g_RadiusX;
            result.RadiusY = WFBackgroudManager.g_RadiusY;

            result.Center = center;
            result.GradientOrigin = center;

            var rT = new RotateTransform();
            rT.CenterX = center.X;
            rT.CenterY = center.Y;
            // The 180-degree turn is about the same centre as the gradient, applied in the brush's
            // relative coordinates.
            rT.Angle = 180;
            result.RelativeTransform = rT;
            return result;
        }
        static ImageBrush GetImageBackgroudIfPossible(byte tr)
        {
            if (string.IsNullOrEmpty(UIC.UIImages.Skin_BackImageFileName))
                return null;
            // Any exception here, for example from the Uri constructor, gives null, so
            // GetBackground falls through to the gradient.
            try
            {
                ImageBrush ib = new ImageBrush();
                ib.Stretch = Stretch.Fill;
                ib.ImageSource = new BitmapImage(new Uri(UIC.UIImages.Skin_BackImageFileName));
                // 255 keeps full opacity. A value of 128, for example, gives about 0.50.
                if (tr != 255)
                    ib.Opacity = tr / 255.0;
                return ib;
            }
            catch { }
            return null;
        }
        #endregion
        #region public

        public static Brush GetBackground(WFBackgroudManager.EType type)
        {

            if (type == WFBackgroudManager.EType.Global || type == WFBackgroudManager.EType.FullscreenLeftPanel)
            {
                // The image is always requested fully opaque, so a skin image ignores the
                // left-panel value that the fullscreen-left-panel gradient would use.
                var ib = GetImageBackgroudIfPossible(255);
                if (ib != null)
                    return ib;
            }

            switch (type)
            {
                case WFBackgroudManager.EType.OSD:
                    return CreateGradientBackground(WFBackgroudManager.GetOsdTransparency());
                case WFBackgroudManager.EType.Global:
                    return CreateGradientBackground(255);
                case WFBackgroudManager.EType.Dialog:
                    return CreateGradientBackground(255);
                case WFBackgroudManager.EType.LeftPanel:
                    return CreateGradientBackground(WFBackgroudManager.GetLeftPanelTransparency());
                case WFBackgroudManager.EType.FullscreenLeftPanel:
                    return CreateGradientBackground(WFBackgroudManager.GetLeftPanelTransparency());

            }
            return null;
        }

        #endregion
    }
}

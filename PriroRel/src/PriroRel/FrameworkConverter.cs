using Xamarin.Forms;

namespace PriroRel
{
    /// <summary>
    /// Small helpers that put the Forms calls the panels need behind one name each.
    /// </summary>
    static class FrameworkConverter
    {
        /// <summary>
        /// A frame with no shadow that draws its background with rounded corners.
        /// </summary>
        public class FrameBorder : Frame
        {
            public FrameBorder()
            {
                HasShadow = false;
                Padding = new Thickness(0);
                BorderColor = Color.Transparent;
            }

            public void SetCornerRadius(double r)
            {
                CornerRadius = (float)r;
            }

            public void SetBorderColor(Color c)
            {
                BorderColor = c;
            }
        }

        /// <summary>
        /// Adds v to the grid at the column and row given.
        /// </summary>
        public static void GridAdd(Grid g, View v, int col, int row)
        {
            Grid.SetColumn(v, col);
            Grid.SetRow(v, row);
            g.Children.Add(v);
        }

        /// <summary>
        /// Makes v the grid's lowest child, drawn under the others of its cell.
        /// </summary>
        public static void GridLowerChild(Grid g, View v)
        {
            if (g.Children.IndexOf(v) > 0)
                g.LowerChild(v);
        }

        /// <summary>
        /// Lays the view's children out again after their sizes changed.
        /// </summary>
        public static void ForceLayout(View v)
        {
            var l = v as Layout;
            if (l != null)
                l.ForceLayout();
        }

        /// <summary>
        /// The colour as 0xAARRGGBB.
        /// </summary>
        public static uint ColorToInt32(Color c)
        {
            return ((uint)(c.A * 255) << 24) | ((uint)(c.R * 255) << 16) | ((uint)(c.G * 255) << 8) | (uint)(c.B * 255);
        }

        /// <summary>
        /// Runs the action after each size change of the view, on the UI thread once the change is
        /// laid out, and once at once for the size it has.
        /// </summary>
        public static void SetDelayedSizeChangedIfNeed(View v, System.Action a)
        {
            v.SizeChanged += (s, e) => CPC.PlatformDepended.Sync.UIRunAsync(a);
            if (v.Width > 0)
                a();
        }
    }
}

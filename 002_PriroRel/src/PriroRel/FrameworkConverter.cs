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
    }
}

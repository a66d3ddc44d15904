using Xamarin.Forms;

namespace PriroRel
{
    /// <summary>
    /// A grid with no spacing and no padding, named for the logs and the view tree.
    /// </summary>
    public class DefaultFrameworkGrid : Grid
    {
        public DefaultFrameworkGrid(string name)
        {
            StyleId = name;
            RowSpacing = 0;
            ColumnSpacing = 0;
            Padding = new Thickness(0);
        }
    }
}

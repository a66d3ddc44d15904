using Xamarin.Forms;

namespace PriroRel.MyViews
{
    /// <summary>
    /// A vertical stack over a gradient background. Root2 holds both and is the view to place in
    /// a parent.
    /// </summary>
    class GradientStackLayout2 : StackLayout
    {
        readonly Grid _Root = new Grid() { RowSpacing = 0, ColumnSpacing = 0 };
        readonly NativeGradientBackground _Background = new NativeGradientBackground();

        /// <summary>
        /// A window panel fills its parent's height and clips its children; a popup panel takes
        /// the height of its content.
        /// </summary>
        public GradientStackLayout2(bool fillHeight, bool clip)
        {
            Orientation = StackOrientation.Vertical;
            Spacing = 0;
            _Root.VerticalOptions = fillHeight ? LayoutOptions.Fill : LayoutOptions.Start;
            _Root.IsClippedToBounds = clip;
            _Root.Children.Add(_Background);
            _Root.Children.Add(this);
        }

        public View Root2 { get { return _Root; } }

        public void SetBackgroundType(NativeGradientBackground.EBackgroundType t, bool force)
        {
            _Background.SetBackgroundType(t, force);
        }

        public void Add(View v)
        {
            Children.Add(v);
        }

        public void ClearChilds()
        {
            Children.Clear();
        }

        /// <summary>
        /// The one view the stack shows; setting it replaces the children, null empties it.
        /// </summary>
        public View Content
        {
            get { return Children.Count > 0 ? Children[0] : null; }
            set
            {
                Children.Clear();
                if (value != null)
                    Children.Add(value);
            }
        }
    }
}

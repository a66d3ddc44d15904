using Xamarin.Forms;

namespace PriroRel.MyViews
{
    /// <summary>
    /// Holds the root view of a page or panel while it is shown, and takes it off its parent when
    /// the page is destroyed.
    /// </summary>
    class ViewContainer
    {
        public readonly View Root;

        public ViewContainer(View root)
        {
            Root = root;
        }

        public void OnDestroy()
        {
            var layout = Root.Parent as Layout<View>;
            if (layout != null)
            {
                layout.Children.Remove(Root);
                return;
            }
            var cv = Root.Parent as ContentView;
            if (cv != null && cv.Content == Root)
                cv.Content = null;
        }
    }
}

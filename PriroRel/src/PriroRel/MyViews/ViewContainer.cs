using Xamarin.Forms;

namespace PriroRel.MyViews
{
    /// <summary>
    /// Holds the view a page is shown in while the page's animations run on it. It is the menu
    /// panel that all pages share, so a page that goes only stops its animations there and leaves
    /// the view in place.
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
            ViewExtensions.CancelAnimations(Root);
            Root.TranslationX = 0;
            Root.Opacity = 1;
        }
    }
}

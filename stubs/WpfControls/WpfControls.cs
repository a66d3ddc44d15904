// Stand-in for the WPF controls (PresentationFramework) and for Xamarin.Forms.Platform.WPF's
// renderer lookup: the views reach the native list's style and scrolling through them. There is
// no WPF window here, so no view has a native element, and those lines do nothing.
using System.Collections.Generic;

namespace System.Windows
{
    public class Style
    {
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object v; return TryGetValue(key, out v) ? v : null; }
            set { base[key] = value; }
        }
    }

    /// <summary>
    /// The WPF application; there is none, so Current is null.
    /// </summary>
    public class Application
    {
        public static Application Current { get; private set; }
        public ResourceDictionary Resources = new ResourceDictionary();
    }
}

namespace System.Windows.Controls
{
    public class ListView
    {
        public Style Style;
        public object SelectedItem;

        public void ScrollIntoView(object item)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.WPF
{
    public interface IVisualElementRenderer
    {
        object GetNativeElement();
    }

    public static class Platform
    {
        class NoNativeRenderer : IVisualElementRenderer
        {
            public object GetNativeElement()
            {
                return null;
            }
        }

        /// <summary>
        /// The view's renderer; without the WPF window it has no native element.
        /// </summary>
        public static IVisualElementRenderer GetRenderer(Xamarin.Forms.VisualElement element)
        {
            return new NoNativeRenderer();
        }
    }
}

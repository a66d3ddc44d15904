// Stand-in for the WPF renderers of Xamarin.Forms (Xamarin.Forms.Platform.WPF) and for the few WPF
// types the views reach through them. A view here has a renderer but no native WPF element, so
// the lines that style or scroll the native element do nothing.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.Platform.WPF
{
    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        /// <summary>
        /// The WPF control that shows the view; null here.
        /// </summary>
        object GetNativeElement();
    }

    public static class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, Renderer> g_Renderers = new ConditionalWeakTable<VisualElement, Renderer>();

        /// <summary>
        /// The view's renderer, one a view; null for no view.
        /// </summary>
        public static IVisualElementRenderer GetRenderer(VisualElement e)
        {
            if (e == null)
                return null;
            return g_Renderers.GetValue(e, v => new Renderer(v));
        }

        class Renderer : IVisualElementRenderer
        {
            public Renderer(VisualElement e)
            {
                Element = e;
            }

            public VisualElement Element { get; private set; }

            public object GetNativeElement()
            {
                return null;
            }
        }
    }
}

namespace System.Windows
{
    public class Style
    {
    }

    /// <summary>
    /// The WPF application of the host window and its resources by key (null for a missing key).
    /// </summary>
    public class Application
    {
        public static Application Current { get; } = new Application();
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
    }

    public class ResourceDictionary
    {
        readonly Dictionary<object, object> m_Values = new Dictionary<object, object>();

        public object this[object key]
        {
            get
            {
                object v;
                return m_Values.TryGetValue(key, out v) ? v : null;
            }
            set { m_Values[key] = value; }
        }
    }
}

namespace System.Windows.Controls
{
    public class ListView
    {
        public Style Style { get; set; }
        public object SelectedItem { get; set; }
        public void ScrollIntoView(object item)
        {
        }
    }
}

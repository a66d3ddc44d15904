// Stand-in for the host window's screen: the visible view tree as indented text.
using System.IO;
using System.Linq;
using Xamarin.Forms;

namespace FormsHeadless
{
    public static class TextScreen
    {
        /// <summary>
        /// One line a visible view: its type, and its text (an icon's image name) where it has one;
        /// children indented.
        /// </summary>
        public static void Print(Element e, TextWriter w, int depth = 0)
        {
            if (e is VisualElement v && !v.IsVisible)
                return;
            string text = TextOf(e);
            w.WriteLine(new string(' ', depth * 2) + e.GetType().Name + (string.IsNullOrEmpty(text) ? "" : " \"" + text + "\""));
            foreach (Element c in Children(e))
                Print(c, w, depth + 1);
        }

        /// <summary>
        /// A list shows all its rows: the screen has no scrolling, so each row's cell is made.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Element> Children(Element e)
        {
            if (e is ListView lv)
                return ((ITemplatedItemsView<Cell>)lv).TemplatedItems.OfType<ViewCell>().Where(c => c.View != null).Select(c => c.View);
            return e.LogicalChildren;
        }

        public static string TextOf(Element e)
        {
            switch (e)
            {
                case Label l: return l.Text ?? (l.FormattedText == null ? null : string.Concat(l.FormattedText.Spans.Select(s => s.Text)));
                case Button b: return b.Text;
                case Entry en: return en.Text;
                case Page p: return p.Title;
                case Image i: return ImageName(i.Source);
                case ImageButton ib: return ImageName(ib.Source);
            }
            return null;
        }

        /// <summary>
        /// An icon shows as its image name: the file name without folder and extension.
        /// </summary>
        static string ImageName(ImageSource s)
        {
            return s is FileImageSource f && !string.IsNullOrEmpty(f.File) ? Path.GetFileNameWithoutExtension(f.File) : null;
        }

        /// <summary>
        /// The first visible view under root whose text is the given one, as a tap finds it.
        /// </summary>
        public static VisualElement Find(Element root, string text)
        {
            if (root is VisualElement v && !v.IsVisible)
                return null;
            if (root is VisualElement rv && TextOf(root) == text)
                return rv;
            foreach (Element c in Children(root))
            {
                var f = Find(c, text);
                if (f != null)
                    return f;
            }
            return null;
        }
    }
}

// Stand-in for the WPF host window of the main app window, its mouse and its platform UI: it keeps
// what the window would show (caption, topmost state) and the mouse point the host passed last.
using BaseTypes;
using UIC.AppWindows;
using UIC.PlatformDepended;
using Xamarin.Forms;

namespace PriroRel.WPF.Code.PlatformDependedCode
{
    public class WpfAppMainWindow : IAppMainWindow
    {
        public bool Topmost { get; private set; }
        public string Caption { get; private set; } = "";

        public override void IAppMainWindow_SetTopmost(bool topmost)
        {
            Topmost = topmost;
        }

        public override void IAppMainWindow_TvParentXamarinFormsView(View parent)
        {
        }

        /// <summary>
        /// The caption names the channel, else the file.
        /// </summary>
        public override void IAppMainWindow_SetAppCaption(Channel channel, string fname)
        {
            Caption = channel != null ? channel.Name : (fname ?? "");
        }
    }
}

namespace Win32PlatformDependedCode
{
    /// <summary>
    /// The mouse is where the host's last tap was, in window coordinates.
    /// </summary>
    public class WpfMouse : IPlatformDependedMouseApi
    {
        public static Point g_LastPoint = new Point(-1, -1);

        /// <summary>
        /// The point relative to the view: the view's offsets up to the window are taken off.
        /// </summary>
        public override double[] GetMousePosition(View v)
        {
            double x = g_LastPoint.X, y = g_LastPoint.Y;
            for (Element e = v; e is VisualElement ve; e = e.Parent)
            {
                x -= ve.X;
                y -= ve.Y;
            }
            return new[] { x, y };
        }
    }

    /// <summary>
    /// The host window's own parts (title bar, borders) follow the theme; there are none here.
    /// </summary>
    public class WpfPlatformUI : IPlatformUI
    {
        public override void OnApplyTheme()
        {
        }

        /// <summary>
        /// WPF's default vertical scroll bar width.
        /// </summary>
        public const double SCROLL_BAR_WIDTH = 17;

        public override double ScrollBarWidth()
        {
            return SCROLL_BAR_WIDTH;
        }
    }
}

using System;
using System.IO;
using CommonWin32;
using FormsHeadless;
using PriroRel;
using PriroRel.FtvAppWindows;
using PriroRel.MainLifeCycle;
using UIC.Actions;
using UIC.Helpers;
using Win32PlatformDependedCode;
using Xamarin.Forms;

namespace PriroRelDesktop
{
    /// <summary>
    /// Does the host window's part for the app on a text screen: it starts the app, passes keys
    /// and taps to the window, prints the visible views, forwards a second launch's command line
    /// and closes the app.
    /// </summary>
    public class DesktopHost
    {
        /// <summary>
        /// The window's size at start, in device-independent units.
        /// </summary>
        public const double WIDTH = 1280, HEIGHT = 720;
        /// <summary>
        /// How often the window looks for a command line from a second launch, in ms.
        /// </summary>
        public const int COMMAND_LINE_POLL_MS = 300;

        public readonly HeadlessPlatform Platform;
        public App App { get; private set; }
        readonly TextWriter _Out;
        bool _bClosed;

        DesktopHost(HeadlessPlatform platform, TextWriter output)
        {
            Platform = platform;
            _Out = output;
        }

        public AppWindowForms Window
        {
            get { return App.MainWindowPage.MyAppWindow; }
        }

        /// <summary>
        /// Fills the platform slots, hands the command line on, starts Forms without a screen and
        /// the app in a window of the start size.
        /// </summary>
        public static DesktopHost Start(string commandLine, TextWriter output)
        {
            Win32PlatformDependedCodeManager.PreInit();
            // Here only the context menu key opens context menus; a long press goes to the view.
            CPC.Customization.GlobalUI.bPossibleContextMenu = false;
            FormsLoading.SetCommandLine(commandLine);
            var host = new DesktopHost(HeadlessPlatform.Init("WPF"), output);
            host.Platform.Invoke(() =>
            {
                host.App = new App();
                HeadlessPlatform.Enable(host.App.MainPage);
                host.App.MainPage.Layout(new Rectangle(0, 0, WIDTH, HEIGHT));
                Device.StartTimer(TimeSpan.FromMilliseconds(COMMAND_LINE_POLL_MS), () =>
                {
                    host.ReceiveCommandLines();
                    return !host._bClosed;
                });
            });
            return host;
        }

        /// <summary>
        /// The window takes a new size.
        /// </summary>
        public void Resize(double width, double height)
        {
            Platform.Invoke(() => App.MainPage.Layout(new Rectangle(0, 0, width, height)));
        }

        /// <summary>
        /// A key goes to the window's key dispatch; true when it was taken.
        /// </summary>
        public bool Key(MyKeycode k)
        {
            bool res = false;
            Platform.Invoke(() => res = Window.DispatchKeyEvent(new UICKeyEventArgs(k, true)));
            return res;
        }

        /// <summary>
        /// A tap on the first visible view with the text (an icon's image name): the nearest view up
        /// from it that takes taps (a button or image button, a tap gesture) gets it. False when no
        /// view has the text or none takes it.
        /// </summary>
        public bool Tap(string text)
        {
            bool res = false;
            Platform.Invoke(() =>
            {
                for (Element e = TextScreen.Find(App.MainPage, text); e != null && !res; e = e.Parent)
                {
                    var v = e as View;
                    if (v == null)
                        continue;
                    if (v is IButtonController b)
                    {
                        SetMouse(v);
                        b.SendClicked();
                        res = true;
                    }
                    foreach (var g in v.GestureRecognizers)
                        if (g is TapGestureRecognizer t && !res)
                        {
                            SetMouse(v);
                            t.SendTapped(v);
                            res = true;
                        }
                }
            });
            return res;
        }

        /// <summary>
        /// A long press on the first visible view with the text: the nearest view up from it that
        /// takes long presses gets it. False when none does.
        /// </summary>
        public bool Press(string text)
        {
            bool res = false;
            Platform.Invoke(() =>
            {
                for (Element e = TextScreen.Find(App.MainPage, text); e != null && !res; e = e.Parent)
                    if (e is PriroRel.MyViews.Helpers.IFormsMyControl c)
                    {
                        SetMouse((View)e);
                        res = c.FormsMyControlHelper.DoLongPress();
                    }
            });
            return res;
        }

        /// <summary>
        /// A right click on the first visible view with the text: the nearest view up from it that
        /// has a context menu opens it. False when none has.
        /// </summary>
        public bool RightClick(string text)
        {
            bool res = false;
            Platform.Invoke(() =>
            {
                for (Element e = TextScreen.Find(App.MainPage, text); e != null && !res; e = e.Parent)
                    if (e is View v && UIC.PlatformDepended.Menus.HasContextMenu(v))
                    {
                        SetMouse(v);
                        res = UIC.PlatformDepended.Menus.OpenContextMenu(v);
                    }
            });
            return res;
        }

        /// <summary>
        /// A long press at x, y (dip) goes to the playback panels, as the host window passes it: a
        /// picture-in-picture there takes it. False when none does.
        /// </summary>
        public bool Press(float x, float y)
        {
            bool res = false;
            Platform.Invoke(() =>
            {
                foreach (var g in CPC.Engines.Main.GetGraphs())
                    if (!res && CPC.Engines.Main.GetVideoPanelOfPlayer(g.ID) is PriroRel.PlaybackUI.RadioPlaybackPanel p)
                        res = p.TryPipWindowClick(x, y, true);
            });
            return res;
        }

        /// <summary>
        /// Typing: the text goes after the text of the focused text box. False when no text box
        /// has the focus.
        /// </summary>
        public bool Type(string text)
        {
            bool res = false;
            Platform.Invoke(() =>
            {
                if (Window.FocusManager.Focused is Entry e && !e.IsReadOnly)
                {
                    e.Text = (e.Text ?? "") + text;
                    res = true;
                }
            });
            return res;
        }

        static void SetMouse(View v)
        {
            double x = v.Width / 2, y = v.Height / 2;
            for (Element e = v; e is VisualElement ve; e = e.Parent)
            {
                x += ve.X;
                y += ve.Y;
            }
            WpfMouse.g_LastPoint = new Point(x, y);
        }

        /// <summary>
        /// A finger or mouse drag over the window from x, y to x2, y2 (dip), in ten moves, as the
        /// host passes its pointer events to the window's OSD; same points give a tap; cancel
        /// ends it as the host does when it loses the pointer.
        /// </summary>
        public bool Drag(float x, float y, float x2, float y2, bool cancel = false)
        {
            var osd = Window.OSD as PriroRel.OSD.OSDManagerForms;
            if (osd == null)
                return false;
            Platform.Invoke(() => osd.OnTouch(EMyTouchAction.ACTION_DOWN, x, y));
            for (int i = 1; i <= 10 && (x != x2 || y != y2); i++)
                Platform.Invoke(() => osd.OnTouch(EMyTouchAction.ACTION_MOVE, x + (x2 - x) * i / 10, y + (y2 - y) * i / 10));
            Platform.Invoke(() => osd.OnTouch(cancel ? EMyTouchAction.ACTION_CANCEL : EMyTouchAction.ACTION_UP, x2, y2));
            return true;
        }

        /// <summary>
        /// One input line: a key name, "tap ", "press " (long press) or "rclick " (right click) and a
        /// view's text, "press x y" (a long press at a point), "type " and text for the focused text
        /// box, or "drag x y x2 y2" with an optional "cancel". False for a line that is none of them.
        /// </summary>
        public bool Input(string line)
        {
            line = line.Trim();
            if (line.StartsWith("tap ", StringComparison.Ordinal))
                return Tap(line.Substring(4).Trim());
            string[] d = line.Split(' ');
            float[] p = new float[4];
            if (d.Length == 3 && d[0] == "press" && float.TryParse(d[1], out p[0]) && float.TryParse(d[2], out p[1]))
                return Press(p[0], p[1]);
            if (line.StartsWith("press ", StringComparison.Ordinal))
                return Press(line.Substring(6).Trim());
            if (line.StartsWith("rclick ", StringComparison.Ordinal))
                return RightClick(line.Substring(7).Trim());
            if (line.StartsWith("type ", StringComparison.Ordinal))
                return Type(line.Substring(5));
            if (d.Length >= 5 && d[0] == "drag" && float.TryParse(d[1], out p[0]) && float.TryParse(d[2], out p[1]) && float.TryParse(d[3], out p[2]) && float.TryParse(d[4], out p[3]))
                return Drag(p[0], p[1], p[2], p[3], d.Length > 5 && d[5] == "cancel");
            MyKeycode k;
            if (Enum.TryParse(line, true, out k))
            {
                Key(k);
                return true;
            }
            return false;
        }

        static readonly string[] g_Animations = { "TranslateTo", "FadeTo", "ScaleTo", "RotateTo", "LayoutTo" };
        /// <summary>
        /// The longest the screen is waited for after an input, in ms.
        /// </summary>
        public const int SETTLE_MAX_MS = 3000;

        /// <summary>
        /// Waits until no view animates and the UI thread has run what the animations' ends
        /// posted, and what the app handed to the thread pool (a grid's later selection) posted
        /// back, as a person sees the screen once it stops moving. The pool only starts its work
        /// items in order: with several workers the wait is for the earlier items to start, not
        /// to end; one that only posts to the UI thread, as the grid's does, has done so by then
        /// unless its worker is held up between the two.
        /// </summary>
        public void WaitIdle()
        {
            var end = DateTime.UtcNow.AddMilliseconds(SETTLE_MAX_MS);
            while (DateTime.UtcNow < end)
            {
                // A work item queued now starts once those queued before it have started.
                using (var pooled = new System.Threading.ManualResetEventSlim())
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(_ => pooled.Set());
                    pooled.Wait();
                }
                bool moving = false;
                Platform.Invoke(() =>
                {
                    foreach (Element e in App.MainPage.Descendants())
                        if (e is VisualElement v)
                            foreach (string a in g_Animations)
                                moving |= v.AnimationIsRunning(a);
                });
                if (!moving)
                    break;
                System.Threading.Thread.Sleep(20);
            }
            Platform.Invoke(() => { });
            Platform.Invoke(() => { });
        }

        public void PrintScreen()
        {
            Platform.Invoke(() => TextScreen.Print(App.MainPage, _Out));
            _Out.WriteLine();
        }

        /// <summary>
        /// The window hands a second launch's command line to the app.
        /// </summary>
        public void ReceiveCommandLines()
        {
            foreach (string s in WinHost.HostWindows.ReceiveTexts(CommandLineSender.GetInstanceKey()))
                if (s.StartsWith(CommandLineSender.CMD_LINE_PREFIX, StringComparison.Ordinal))
                    FormsLoading.SetCommandLine(s.Substring(CommandLineSender.CMD_LINE_PREFIX.Length));
        }

        /// <summary>
        /// The window closes: the app's window closes and the life cycle ends.
        /// </summary>
        public void Close()
        {
            if (_bClosed)
                return;
            _bClosed = true;
            Platform.Invoke(() =>
            {
                Window.OnClose();
                UIC.MainLifeCycle._m.OnDestroy();
            });
        }

        static int Main(string[] args)
        {
            string cmd = string.Join(" ", args);
            if (!CommandLineSender.TryOnStartApp())
            {
                CommandLineSender.SendCommandLineToSecondInstance(cmd);
                return 0;
            }
            try
            {
                DesktopHost host = Start(cmd, Console.Out);
                host.PrintScreen();
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                        continue;
                    if (!host.Input(line))
                        Console.WriteLine("? " + line);
                    host.WaitIdle();
                    host.PrintScreen();
                }
                host.Close();
            }
            finally
            {
                CommandLineSender.OnExit();
            }
            return 0;
        }
    }
}

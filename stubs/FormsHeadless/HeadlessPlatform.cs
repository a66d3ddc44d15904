// Stand-in for a Xamarin.Forms platform (WPF or iOS): the platform services that Forms needs to
// run without a screen. All UI work runs on one UI thread; timers post to it. Views are measured
// from their text, nothing is drawn.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHeadless
{
    public class HeadlessPlatform : IPlatformServices
    {
        private readonly BlockingCollection<Action> _Queue = new BlockingCollection<Action>();
        private readonly Thread _UiThread;

        public string RuntimePlatform { get; private set; }

        /// <summary>
        /// Starts the UI thread and makes this the platform of Forms.
        /// </summary>
        public static HeadlessPlatform Init(string runtimePlatform)
        {
            var p = new HeadlessPlatform(runtimePlatform);
            p.Invoke(() =>
            {
                Device.PlatformServices = p;
                Device.Info = new HeadlessDeviceInfo();
                Device.SetIdiom(TargetIdiom.Desktop);
                DependencyService.Register<ISystemResourcesProvider, HeadlessResources>();
            });
            return p;
        }

        private HeadlessPlatform(string runtimePlatform)
        {
            RuntimePlatform = runtimePlatform;
            _UiThread = new Thread(() =>
            {
                foreach (Action a in _Queue.GetConsumingEnumerable())
                {
                    try { a(); }
                    catch (Exception e) when (!(e is ThreadAbortException)) { Console.Error.WriteLine(e); }
                }
            }) { IsBackground = true, Name = "UI" };
            _UiThread.Start();
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it; its exception is thrown here.
        /// </summary>
        public void Invoke(Action a)
        {
            if (!IsInvokeRequired)
            {
                a();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                _Queue.Add(() => { try { a(); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null)
                throw new TargetInvocationException(error);
        }

        /// <summary>
        /// Marks root and the views under it, now and later, as shown on this platform, so Forms
        /// measures and lays them out.
        /// </summary>
        public static void Enable(Element root)
        {
            foreach (Element e in root.Descendants())
                EnableOne(e);
            EnableOne(root);
            root.DescendantAdded += (s, e) => EnableOne(e.Element);
        }

        static void EnableOne(Element e)
        {
            if (e is VisualElement v)
                v.IsPlatformEnabled = true;
        }

        public bool IsInvokeRequired { get { return Thread.CurrentThread != _UiThread; } }

        /// <summary>
        /// A fixed theme, where iOS reports the system's light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme { get { return OSAppTheme.Dark; } }

        public void BeginInvokeOnMainThread(Action action)
        {
            _Queue.Add(action);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer t = null;
            t = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback())
                    t.Dispose();
            }), null, interval, interval);
        }

        public Ticker CreateTicker()
        {
            return new HeadlessTicker(this);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 20;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            // Reads only a local file by its path and ignores the token, where Forms platforms
            // download the URI over HTTP.
            return Task.FromResult<Stream>(File.OpenRead(uri.LocalPath));
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            // Throws, where Forms platforms return an isolated storage store, so any Forms code
            // that needs one fails here.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Does nothing, where a Forms platform opens the URI in the system's handler.
        /// </summary>
        public void OpenUriAction(Uri uri)
        {
        }

        public void QuitApplication()
        {
            // Ends the UI thread's loop instead of quitting; any later Add to the queue throws
            // InvalidOperationException, so Invoke and BeginInvokeOnMainThread fail after this.
            _Queue.CompleteAdding();
        }

        /// <summary>
        /// A view's size from its text: a character is 0.6 of the font size wide, a line 1.3 high.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = null;
            double font = 14;
            if (view is Label l) { text = l.Text; font = l.FontSize; }
            else if (view is Button b) { text = b.Text; font = b.FontSize; }
            else if (view is Entry e) { text = e.Text ?? e.Placeholder; font = e.FontSize; }
            double w = (text ?? "").Length * font * 0.6;
            if (!double.IsInfinity(widthConstraint))
                w = Math.Min(w, widthConstraint);
            // Always one line tall, whatever the text's length or the height constraint: text
            // never wraps, as it would when measured natively.
            return new SizeRequest(new Size(w, font * 1.3));
        }

        class HeadlessTicker : Ticker
        {
            private readonly HeadlessPlatform _Platform;
            private Timer _Timer;

            public HeadlessTicker(HeadlessPlatform p)
            {
                _Platform = p;
            }
            protected override void EnableTimer()
            {
                _Timer = new Timer(_ => _Platform.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
            }
            protected override void DisableTimer()
            {
                _Timer?.Dispose();
                _Timer = null;
            }
        }

        class HeadlessDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize { get { return new Size(1280, 720); } }
            public override Size ScaledScreenSize { get { return PixelScreenSize; } }
            public override double ScalingFactor { get { return 1; } }
        }

        class HeadlessResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }
    }
}

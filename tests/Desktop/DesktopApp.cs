using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ChList;
using CPC.Scheduler;
using PriroRel.MainForm;
using PriroRel.MyViews;
using PriroRel.MainLifeCycle;
using PriroRelDesktop;
using UIC;
using UIC.Actions;
using UIC.AppWindows;
using UIC.UIManager;
using Xamarin.Forms;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// The desktop start program, started once for the desktop tests on a copy of the sample data,
    /// with its text screen in a string; closed through the app's close path at the end, so the
    /// engine's graphs do not stay for other tests.
    /// </summary>
    public sealed class DesktopApp : IDisposable
    {
        public const string COLLECTION = "Desktop";

        public readonly DesktopHost Host;
        readonly TestData _Data = new TestData();
        readonly StringWriter _Screen = new StringWriter();
        /// <summary>
        /// The subtitles' text colour once the window settled at start.
        /// </summary>
        public readonly Color StartSubtitlesColour;
        readonly string _SkinFolder = CPC.Managers.SkinManager.g_SkinFolder;

        public DesktopApp()
        {
            _Data.CopySampleData();
            // The sample guide's day (HH:mm) at full dates around now: its sixth event plays now,
            // so past, current and next events are there at any hour.
            string guide = Path.Combine(_Data.Dir, "guide.txt");
            DateTime day = DateTime.Now.AddHours(-11);
            day = day.AddTicks(-(day.Ticks % TimeSpan.TicksPerMinute));
            string[] lines = File.ReadAllLines(guide);
            for (int i = 0; i < lines.Length; i++)
            {
                string[] f = lines[i].Split(';');
                if (!lines[i].StartsWith("#") && f.Length > 1)
                {
                    f[1] = (day + TimeSpan.Parse(f[1])).ToString("yyyy-MM-dd HH:mm:ss");
                    lines[i] = string.Join(";", f);
                }
            }
            File.WriteAllLines(guide, lines);
            File.AppendAllText(Path.Combine(_Data.Dir, "ProgTV.ini"), "[UI]\nTopmostWindow=1\nSkinFileName=Dark.skin\n");
            // The skins of this data folder, whichever data folder the skin manager met first.
            CPC.Managers.SkinManager.g_SkinFolder = Path.Combine(_Data.Dir, "Skins");
            Host = DesktopHost.Start("/first", _Screen);
            Host.WaitIdle();
            StartSubtitlesColour = OnUi(() => Host.Window.Content.Descendants().OfType<SubtitlesView>().First().TextColor);
        }

        /// <summary>
        /// Other tests may have named another data folder since.
        /// </summary>
        public void UseData()
        {
            Environment.SetEnvironmentVariable(Tools.MyFolders.DATA_DIR_VARIABLE, _Data.Dir);
        }

        public string Screen()
        {
            _Screen.GetStringBuilder().Clear();
            Host.PrintScreen();
            return _Screen.ToString();
        }

        /// <summary>
        /// Input lines as the start program reads them, waiting for the screen after each; the
        /// screen after the last.
        /// </summary>
        public string Do(params string[] lines)
        {
            foreach (string l in lines)
            {
                Assert.True(Host.Input(l), l);
                Host.WaitIdle();
            }
            return Screen();
        }

        /// <summary>
        /// The OSD stays while the test runs, then Escape closes it.
        /// </summary>
        public void WithOsdShown(Action test)
        {
            TimeSpan show = PriroRel.OSD.OSDManagerForms.g_ShowTime;
            PriroRel.OSD.OSDManagerForms.g_ShowTime = TimeSpan.FromHours(1);
            try
            {
                test();
            }
            finally
            {
                PriroRel.OSD.OSDManagerForms.g_ShowTime = show;
                Do("Escape");
            }
        }

        public T OnUi<T>(Func<T> f)
        {
            T r = default(T);
            Host.Platform.Invoke(() => r = f());
            return r;
        }

        /// <summary>
        /// Taps a node of the channel list (a channel plays, VOD opens), then closes the menu.
        /// </summary>
        public void TapInChannelList(string text)
        {
            var h = Host;
            h.WaitIdle();
            // The menu opens where it was left: the channel list, or a page above it.
            int i = 0;
            for (; i < 5 && !h.Tap(text); i++)
            {
                if (!h.Window.LeftMenuPanelManager.IsMenuShown)
                    h.Key(MyKeycode.Menu);
                else if (!h.Tap("Channels"))
                    h.Key(MyKeycode.Back);
                h.WaitIdle();
            }
            Assert.True(i < 5, Screen());
            h.WaitIdle();
            for (; h.Window.LeftMenuPanelManager.IsMenuShown; h.WaitIdle())
                h.Key(MyKeycode.Back);
        }

        public void Dispose()
        {
            UseData();
            Host.Close();
            CPC.Managers.SkinManager.g_SkinFolder = _SkinFolder;
            _Data.Dispose();
        }
    }

    /// <summary>
    /// Every desktop test class joins this collection: one app for them all.
    /// </summary>
    [CollectionDefinition(DesktopApp.COLLECTION)]
    public class DesktopCollection : ICollectionFixture<DesktopApp>
    {
    }
}

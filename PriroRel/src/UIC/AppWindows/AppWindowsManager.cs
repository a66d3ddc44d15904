using System;
using System.Collections.Generic;
using UIC.AppWindows.MultiAppWindow;

namespace UIC.AppWindows
{
    /// <summary>
    /// The program's windows: the main one, the one that has the focus and the one that shows the
    /// playback. The platform's manager creates child windows and applies the theme.
    /// </summary>
    public abstract class AppWindowsManager
    {
        public static AppWindowsManager _m;

        static AppWindow g_MainWindow;
        static AppWindow g_CurrentWindow;
        static readonly List<AppWindow> g_Windows = new List<AppWindow>();

        /// <summary>
        /// Raised once a window is built; the platform registrar gives it its native APIs here.
        /// </summary>
        public static event Action<AppWindow, object> InitWindow;

        /// <summary>
        /// The main window is also the current and the playback window until another is chosen.
        /// </summary>
        public static AppWindow MainWindow
        {
            get { return g_MainWindow; }
            set
            {
                g_MainWindow = value;
                if (g_CurrentWindow == null)
                    g_CurrentWindow = value;
            }
        }

        public static AppWindow CurrentWindow
        {
            get { return g_CurrentWindow ?? g_MainWindow; }
            set { g_CurrentWindow = value; }
        }

        public static AppWindow PlaybackWindow
        {
            get { return g_MainWindow; }
        }

        public static IEnumerable<AppWindow> Windows
        {
            get { return g_Windows; }
        }

        public static void RaiseInitWindow(AppWindow w, object nativeParam)
        {
            if (!g_Windows.Contains(w))
                g_Windows.Add(w);
            InitWindow?.Invoke(w, nativeParam);
        }

        internal static void OnCloseWindow(AppWindow w)
        {
            g_Windows.Remove(w);
            if (g_CurrentWindow == w)
                g_CurrentWindow = null;
            if (g_MainWindow == w)
                g_MainWindow = null;
        }

        public abstract AppWindow CreateChildAppWindow(EID id);

        /// <summary>
        /// Every open window applies the skin and theme.
        /// </summary>
        public virtual void ApplySkinAndTheme()
        {
            foreach (AppWindow w in g_Windows.ToArray())
                w.ApplySkinAndTheme();
        }
    }
}

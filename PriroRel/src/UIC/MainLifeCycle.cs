using CPC;
using CPC.Scheduler;
using NoPCL;
using ProvidersEngine;
using UIC.PlatformDepended;
using UIC.UIManager;

namespace UIC
{
    /// <summary>
    /// The core's part of the program's life: once started, the program plays the first channel
    /// of the list when it comes to the front, and lets go the engine when it stops.
    /// </summary>
    public class CpcMainLifeCycle
    {
        public enum EState { None, Created, Started, Resumed, Stopped }

        public EState State { get; private set; }

        public virtual void OnCreate(bool bIsFirstStartWithoutOldState)
        {
            State = EState.Created;
        }

        public virtual void OnStart()
        {
            State = EState.Started;
        }

        /// <summary>
        /// Nothing playing yet: the start channel plays.
        /// </summary>
        public virtual void OnResume()
        {
            State = EState.Resumed;
            if (UicCPCMainManager.IsStarted && CPC.Engines.Main.GetGraph(BaseEngine.GraphID.Current()) == null)
                UicCPCMainManager.PlayStartChannel();
        }

        /// <summary>
        /// The program ends: the playback and the engine stop, then the last handlers go.
        /// </summary>
        public void OnDestroy()
        {
            if (State == EState.Stopped)
                return;
            Stop();
            FinalStop();
            State = EState.Stopped;
        }

        protected virtual void Stop()
        {
            PlaybackPanelManager._m.CloseAll();
            UicCPCMainManager.Stop();
        }

        protected virtual void FinalStop()
        {
        }
    }

    /// <summary>
    /// The screens' life cycle; the platform's one is created once, at start, and is _m.
    /// </summary>
    public class MainLifeCycle : CpcMainLifeCycle
    {
        public static MainLifeCycle _m;

        public MainLifeCycle()
        {
            _m = this;
        }

        /// <summary>
        /// The engine, the providers and the channel list run by now; true when they started.
        /// </summary>
        public virtual bool StartApp(UicCPCMainManager.Parameters p, IInitProgress ip)
        {
            return UicCPCMainManager.IsStarted;
        }

        /// <summary>
        /// The equalizer's user preset lives in Options.UserPresetValues while the program runs;
        /// no file keeps it.
        /// </summary>
        protected void InitPresetsFile()
        {
        }
    }

    /// <summary>
    /// Loading of the program before its main window: the file system, the settings, the core,
    /// then the main window.
    /// </summary>
    public abstract class AppLoading
    {
        protected void PrePrePreInit_InitFileSystem()
        {
            NoPCLImp.NoPLCImpementation.Init(null);
        }

        protected void PrePreInit(AppInfo info)
        {
            CPC.Customization.GlobalCPC.ApplicationName = info.Name;
            if (Tools.Log.g_Log == null)
                new Tools.Log(null, info.Name, false);
            Tools.StartupLog.stWriteLine("PrePreInit " + info.Name + " " + info.Version);
        }

        /// <summary>
        /// Builds and shows the main window.
        /// </summary>
        protected abstract void StartMainActivity();

        /// <summary>
        /// Starts the core through the life cycle, then opens the main window; false when the
        /// core did not start.
        /// </summary>
        public bool Start(UicCPCMainManager.Parameters p, IInitProgress ip)
        {
            if (!MainLifeCycle._m.StartApp(p, ip))
                return false;
            StartMainActivity();
            return true;
        }
    }

    /// <summary>
    /// The core's owner in the screens: the core's error messages go to the log.
    /// </summary>
    public class CpcOwnerInUIC : ICpcOwnerApi
    {
        public static readonly CpcOwnerInUIC _m = new CpcOwnerInUIC();

        public void Dlg_ErrorText(string error)
        {
            UILog.Log("Error: " + error);
        }

        /// <summary>
        /// The service may have changed the tasks while the program was away.
        /// </summary>
        public void OnResume()
        {
            CPCScheduler._m.GetItems();
        }
    }
}

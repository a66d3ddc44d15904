/*
 * Sets up the Windows desktop build by filling the static PlatformDepended, PD and
 * FtvPlatformDepended service slots with Win32 and WPF implementations. PreInit also hooks
 * playback and graph-selection events so the playback window caption follows the current channel.
 * It gives each new app window its WPF mouse and window APIs. Win32PlatformDeviceInfo answers
 * device capability questions with fixed values.
 */
using CPC.Engines;
using CPC.PlatformDepended;
using CPC.PlatformDepended.DefImplementation;
using ProgDVBPlatformDependedCode;
using System.Text;
using UIC.AppWindows;
using UIC.PlatformDepended;

namespace Win32PlatformDependedCode
{
    class Win32PlatformDependedCodeManager
    {
        public static void PreInit()
		{
            PlatformDepended.DefaultPlaybackSettings = new DefaultPlaybackSettings(
             BaseTypes.EPlayerWay.BY_PROG_ENGINE,
             BaseTypes.EPlayerWay.BY_PROG_ENGINE,
             BaseTypes.EPlayerWay.BY_LIBVLC,
             false);

            PlatformDepended.PlatformDeviceInfo = new Win32PlatformDeviceInfo();

            PlatformDepended.FileSystem = new Win32FileSystem();
            PlatformDepended.EnginesCreater = new Win32PlaybackEnginesCreater();
            PlatformDepended.SchedulerPlatformApi = new Win32SchedulerPlatformApi();
            PlatformDepended.AudioPlatformApi = new Win32AudioPlatformApi();
            PlatformDepended.Sync = new WpfSync();
            PlatformDepended.Application = new WpfApplicationFunctions();
            PlatformDepended.SystemFunctions = new WpfSystemFunctions();

            PD.DisplayPlatformApi = new WpfDisplayPlatformApi();
            PD.Menus = new WpfMenus();
            PD.Clipboard = new WpfClipboard();
            PD.AppResources = new Win32AppResources();

            FtvPlatformDepended.PlatformUI = new WpfPlatformUI();

            // Both playback start and graph selection feed the same caption update.
            Main.OnPlayback += Main_OnPlayback;
            // On a graph change the handler passes the new graph's current channel and a null file
            // name, so the channel check in Main_OnPlayback passes and only a missing playback
            // window skips the update.
            Main.OnSelectGraph += id => Main_OnPlayback(BaseEngine.CurrentGraph.GetCurrentChannel(), null);
            // Every app window, as it is initialised, gets fresh WPF mouse and window API objects;
            // nativeParam is not used.
            AppWindowsManager.InitWindow += SetAppWindowApi;

            PD.UiSounds = new Win32UiSounds();
            PD.ProgDVB = new Win32IProgDVB();
            PlatformDepended.AppBilling = new UIC.PD.WinLicense.WinLicenseAppBilling();
        }

        static void Main_OnPlayback(BaseTypes.Channel channel, string fname)
        {
            // Playback can start with no playback window, or in a picture in picture: the caption,
            // which names the main picture's channel, is then kept.
            if (AppWindowsManager.PlaybackWindow != null && channel == BaseEngine.CurrentGraph.GetCurrentChannel())
                AppWindowsManager.PlaybackWindow.PlatformDependedWindowApi.IAppMainWindow_SetAppCaption(channel, fname);
        }

        static void SetAppWindowApi(AppWindow wnd, object nativeParam)
        {
            wnd.PlatformDependedMouseApi = new WpfMouse();
            wnd.PlatformDependedWindowApi = new PriroRel.WPF.Code.PlatformDependedCode.WpfAppMainWindow();
        }
    }


    /// <summary>
    /// Reports the same capabilities whatever the machine's hardware.
    /// </summary>
    class Win32PlatformDeviceInfo : IPlatformDeviceInfo
    {
        public override bool IsAc3PossibleForProgEngine()
        {
            return true;
        }

        public override CPC.Engines.ProgEngine.ECodecPossible GetCodecsPossible()
        {
             // The only value reported here is H264_CODEC_POSSIBLE.
             return CPC.Engines.ProgEngine.ECodecPossible.H264_CODEC_POSSIBLE;
        }

        public override string GetDeviceModelID()
        {
                // Every Windows install reports the same model id, "win".
                return "win";
        }

        /// <summary>
        /// Adds no OS details to sb, whether or not verbose is set.
        /// </summary>
        public override void AddOSInfo(StringBuilder sb, bool verbose)
        {
        }
    }
}

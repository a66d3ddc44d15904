// Stand-in for the WPF host's platform classes (sync, application, system functions, display,
// menus, clipboard): they act on the headless Forms platform and the text screen, and draw nothing.
using System;
using System.IO;
using CPC.PlatformDepended;
using CPC.Scheduler;
using UIC;
using UIC.PlatformDepended;
using UIC.UIManager;
using Xamarin.Forms;

namespace Win32PlatformDependedCode
{
    /// <summary>
    /// The UI thread is the Forms platform's main thread.
    /// </summary>
    public class WpfSync : ISync
    {
        public override void BeginInvoke(Action a)
        {
            Device.BeginInvokeOnMainThread(a);
        }
    }

    public class WpfApplicationFunctions : IApplicationFunctions
    {
        /// <summary>
        /// There is no video picture: the screenshot is an empty file, in the "Screenshots" folder
        /// of the data folder when no name is given.
        /// </summary>
        public override void ScreenShot(string fname)
        {
            if (fname == null)
                fname = Path.Combine(Tools.MyFolders.GetDataPath().GetSubFolder("Screenshots", true).GetPath(),
                    DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".png");
            File.WriteAllBytes(fname, new byte[0]);
            CPC.UILog.Log("Screenshot " + fname);
        }
    }

    /// <summary>
    /// Power commands go to the power stand-in, which logs them.
    /// </summary>
    public class WpfSystemFunctions : ISystemFunctions
    {
        public override void DoPowerCommand(ESchedulerCommand cmd)
        {
            WinHost.SystemPower.DoCommand(cmd.ToString());
        }
    }

    /// <summary>
    /// A desktop window: no safe area, no rotation lock, the TV layout.
    /// </summary>
    public class WpfDisplayPlatformApi : IDisplayPlatformApi
    {
        public override void SetupSafeAreaAndOtherOSParams()
        {
        }

        /// <summary>
        /// A window does not rotate.
        /// </summary>
        public override void ApplyLockOrientation(ELockOrientation o)
        {
        }

        public override void UpdateDisplayFormat(ref EDisplayFormat f)
        {
            if (f == EDisplayFormat.Mobile || f == EDisplayFormat.Tablet)
                f = EDisplayFormat.TV;
        }
    }

    /// <summary>
    /// The host window has no native menus.
    /// </summary>
    public class WpfMenus : IMenus
    {
    }

    /// <summary>
    /// The clipboard of the host process.
    /// </summary>
    public class WpfClipboard : IClipboard
    {
    }
}

using System;
using System.Text;
using CPC.Engines;
using CPC.Engines.ProgEngine;
using CPC.PlatformDepended.DefImplementation;
using CPC.Scheduler;

namespace CPC.PlatformDepended
{
    public abstract class IPlatformDeviceInfo
    {
        public abstract bool IsAc3PossibleForProgEngine();
        public abstract ECodecPossible GetCodecsPossible();
        public abstract string GetDeviceModelID();
        public abstract void AddOSInfo(StringBuilder sb, bool verbose);
    }

    public abstract class IFileSystem
    {
        /// <summary>
        /// The text with the characters a file name may not hold replaced by '_'.
        /// </summary>
        public abstract string MakeValidFileName(string name);
        /// <summary>
        /// Opens a "content://" address for reading; a desktop has no content provider, so the rest
        /// of the address is taken as a local path.
        /// </summary>
        public virtual System.IO.Stream OpenStreamForReadFromContentFile(string uri)
        {
            const string CONTENT = "content://";
            string path = uri.StartsWith(CONTENT, StringComparison.Ordinal) ? uri.Substring(CONTENT.Length) : uri;
            return new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
        }
    }

    public abstract class IPlaybackEnginesCreater
    {
        public abstract PlaybackEngine CreatePlaybackEngine(EPlaybackEngineType type);
    }

    public abstract class ISchedulerPlatformApi
    {
        public abstract bool AddSchedulerJobInOs(SchedulerItem item);
        public abstract bool DeleteSchedulerJobInOS(SchedulerItem item);
    }

    /// <summary>
    /// The platform's sound output; the service plays none.
    /// </summary>
    public abstract class IAudioPlatformApi
    {
    }

    public abstract class ISync
    {
        /// <summary>
        /// Runs the action later on the program's main thread.
        /// </summary>
        public abstract void BeginInvoke(Action a);
    }

    /// <summary>
    /// The platform's texts; the service shows none.
    /// </summary>
    public abstract class ILocalization
    {
    }

    /// <summary>
    /// What the program's window offers the core.
    /// </summary>
    public abstract class IApplicationFunctions
    {
        /// <summary>
        /// Saves a picture of the video to the file; null names a new file in the screenshots
        /// folder.
        /// </summary>
        public abstract void ScreenShot(string fname);
    }

    public abstract class ISystemFunctions
    {
        /// <summary>
        /// Puts the machine into standby, wakes it or shuts it down.
        /// </summary>
        public abstract void DoPowerCommand(ESchedulerCommand cmd);
    }

    /// <summary>
    /// The platform's implementations, set once at start by the program's registrar.
    /// </summary>
    public static class PlatformDepended
    {
        public static DefaultPlaybackSettings DefaultPlaybackSettings;
        public static IPlatformDeviceInfo PlatformDeviceInfo;
        public static IFileSystem FileSystem;
        public static IPlaybackEnginesCreater EnginesCreater;
        public static ISchedulerPlatformApi SchedulerPlatformApi;
        public static IAudioPlatformApi AudioPlatformApi;
        public static ISync Sync;
        public static ILocalization Localization;
        public static ISystemFunctions SystemFunctions;
        public static IApplicationFunctions Application;
        public static IAppBilling AppBilling;
    }
}

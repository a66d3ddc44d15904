/*
 * Fills the static slots of PlatformDepended with Windows and network-service implementations
 * through the one method PreInit. Each call replaces every slot with a new instance, so code that
 * reads these slots gets whatever the latest call installed.
 */
using CPC.Engines.ProgEngine;
using CPC.PlatformDepended;
using CPC.PlatformDepended.DefImplementation;

namespace Win32PlatformDependedCode
{
  class Win32PlatformDependedCodeManager
  {
    public static void PreInit()
    {
      // Two player-way arguments pick the prog engine and one picks libVLC; what each position and
      // the final false mean is fixed by DefaultPlaybackSettings.
      PlatformDepended.DefaultPlaybackSettings = new DefaultPlaybackSettings(BaseTypes.EPlayerWay.BY_PROG_ENGINE,BaseTypes.EPlayerWay.BY_PROG_ENGINE,BaseTypes.EPlayerWay.BY_LIBVLC,false);

      PlatformDepended.PlatformDeviceInfo = new Win32PlatformDeviceInfo();
      PlatformDepended.FileSystem = new ProgDVBPlatformDependedCode.Win32FileSystem();
      PlatformDepended.EnginesCreater = new ProgDVBPlatformDependedCode.Win32PlaybackEnginesCreater();
      PlatformDepended.SchedulerPlatformApi = new ProgDVBPlatformDependedCode.Win32SchedulerPlatformApi();
      PlatformDepended.AudioPlatformApi = new ProgDVBPlatformDependedCode.Win32AudioPlatformApi();
      PlatformDepended.Sync = new ProgDVBPlatformDependedCode.NetServiceSync();
      PlatformDepended.Localization = new ProgDVBPlatformDependedCode.NetServiceLocalization();
      PlatformDepended.SystemFunctions = new ProgDVBPlatformDependedCode.NetServiceSystemFunctions();
    }
  }
}

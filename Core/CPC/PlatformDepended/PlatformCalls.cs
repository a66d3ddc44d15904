using System;
using System.IO;

namespace CPC.PlatformDepended
{
    /// <summary>
    /// Runs actions on the program's main thread through the platform's Sync slot.
    /// </summary>
    public static class Sync
    {
        /// <summary>
        /// Runs the action later on the UI thread; without a platform it runs at once.
        /// </summary>
        public static void UIRunAsync(Action a)
        {
            if (PlatformDepended.Sync != null)
                PlatformDepended.Sync.BeginInvoke(a);
            else
                a();
        }
    }

    public static class FileSystem
    {
        public static Stream OpenStreamForReadFromContentFile(string uri)
        {
            return PlatformDepended.FileSystem.OpenStreamForReadFromContentFile(uri);
        }
    }

    public static class EnginesCreater
    {
        /// <summary>
        /// The program's own engine is up.
        /// </summary>
        public static bool IsProgEngineLoaded()
        {
            return CPC.Engines.ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi != null;
        }
    }
}

using CPC.Customization;

namespace UIC.AppWindows
{
    public static class MultiWindow
    {
        /// <summary>
        /// Android's picture-in-picture; the other platforms show their own windows instead.
        /// </summary>
        public static bool IsAndroidPIPSupported()
        {
            return GlobalCPC.CpcPlatform == ECpcPlatform.Android;
        }
    }
}

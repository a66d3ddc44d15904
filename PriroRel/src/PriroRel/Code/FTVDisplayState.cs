/*
 * Works out the display format from the Xamarin.Forms device idiom and publishes it to the shared
 * display state. The main page reruns Init2 on each orientation change.
 */
using CPC.Engines;
using UIC;
using UIC.Managers;
using Xamarin.Forms;

namespace PriroRel.Code
{
    internal class FTVDisplayState
    {
        public static UIC.EDisplayFormat GetDeviceDisplayFormat()
        {
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone:

                    return EDisplayFormat.Mobile;

                case TargetIdiom.Tablet:

                    return EDisplayFormat.Tablet;

                case TargetIdiom.TV:
                    return EDisplayFormat.TV;
                case TargetIdiom.Desktop:
                    // A desktop idiom is treated as TV for layout. Desktop status is kept
                    // separately in ForceIsDesktop, which is set from the idiom itself.
                    return EDisplayFormat.TV;
                default:
                    return EDisplayFormat.Mobile; // Unsupported
            }
        }
        public static void Init2()
        {
            try
            {
                UIC.DisplayState.DisplayFormat2 = GetDeviceDisplayFormat();
                if (Log.g_EngineLog != null && Log.g_EngineLog.IsLogEnabled)
                    Log.WriteLine(string.Format("screen Idiom: {0} detected {1}", Device.Idiom, UIC.DisplayState.DisplayFormat2));
                // The format is passed by ref, so the platform may adjust the stored value before
                // the input manager below is told of it.
                UIC.PlatformDepended.DisplayPlatformApi.UpdateDisplayFormat(ref UIC.DisplayState.DisplayFormat2);
                InputTypeManager.OnDisplayFormat(UIC.DisplayState.DisplayFormat2);
                UIC.DisplayState.ForceIsDesktop = (Device.Idiom == TargetIdiom.Desktop);
            }
            catch (System.Exception er)
            {
                // Every exception is only logged, so a failure here never stops the caller.
                if (Log.g_EngineLog != null)
                    Log.WriteLine("Init2 crash: " + er.ToString());
            }
        }

        public static Thickness SafeAreaPadding = new Thickness(0);
        public static Thickness OsdSafeAreaPadding = new Thickness(0);

        public static Thickness MenuSafeAreaPadding = new Thickness(0);
    }
}

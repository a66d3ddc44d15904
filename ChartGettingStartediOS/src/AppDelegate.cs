using Foundation;
using UIKit;

namespace ChartGettingStarted.iOS
{
    /// <summary>
    /// Register exposes this class to the Objective-C runtime under the name "AppDelegate".
    /// </summary>
    [Register("AppDelegate")]
    public class AppDelegate : global::Xamarin.Forms.Platform.iOS.FormsApplicationDelegate
    {
        /// <summary>
        /// Starts Forms and loads the app, the same as the desktop's.
        /// </summary>
        public override bool FinishedLaunching(UIApplication app, NSDictionary options)
        {
            // No iOS platform classes are here: the registrar of the desktop's fills the slots.
            Win32PlatformDependedCode.Win32PlatformDependedCodeManager.PreInit();
            global::Xamarin.Forms.Forms.Init();
            // As on iOS, launching runs on the UI thread.
            global::Xamarin.Forms.Forms.Platform.Invoke(() => LoadApplication(new PriroRel.App()));
            return base.FinishedLaunching(app, options);
        }
    }
}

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
    }
}

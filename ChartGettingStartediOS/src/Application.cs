using Foundation;
using UIKit;

namespace ChartGettingStarted.iOS
{
    /// <summary>
    /// Holds the static Main method, the process entry point for the iOS host.
    /// </summary>
    public class Application
    {
        // This is the main entry point of the application.
        static void Main(string[] args)
        {
            UIApplication.Main(args, null, "AppDelegate");
        }
    }
}

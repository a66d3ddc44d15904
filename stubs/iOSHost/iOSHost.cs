// Stand-in for the iOS host: Xamarin.iOS's Register attribute, UIApplication and NSDictionary, and
// the iOS platform of Xamarin.Forms. UIApplication.Main creates the registered app delegate and
// calls FinishedLaunching; the loaded Forms app shows on the text screen of FormsHeadless.
using System;
using System.Linq;
using System.Reflection;
using FormsHeadless;

namespace Foundation
{
    /// <summary>
    /// Exposes a class to the Objective-C runtime under a name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute : Attribute
    {
        public string Name { get; private set; }

        public RegisterAttribute(string name)
        {
            Name = name;
        }
    }

    public class NSDictionary
    {
    }
}

namespace UIKit
{
    public class UIApplication
    {
        /// <summary>
        /// Creates the class registered under delegateClassName and lets it finish launching.
        /// </summary>
        public static void Main(string[] args, string principalClassName, string delegateClassName)
        {
            Type t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .First(x => x.GetCustomAttribute<Foundation.RegisterAttribute>()?.Name == delegateClassName);
            var d = (Xamarin.Forms.Platform.iOS.FormsApplicationDelegate)Activator.CreateInstance(t);
            d.FinishedLaunching(new UIApplication(), new Foundation.NSDictionary());
        }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static HeadlessPlatform Platform;

        /// <summary>
        /// Starts the Forms platform; the runtime platform is iOS.
        /// </summary>
        public static void Init()
        {
            if (Platform == null)
                Platform = HeadlessPlatform.Init(Device.iOS);
        }
    }
}

namespace Xamarin.Forms.Platform.iOS
{
    public class FormsApplicationDelegate
    {
        public virtual bool FinishedLaunching(UIKit.UIApplication app, Foundation.NSDictionary options)
        {
            return true;
        }

        /// <summary>
        /// Makes the app current and shows its main page on the text screen.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            Forms.Platform.Invoke(() =>
            {
                Application.Current = application;
                Page page = application.MainPage;
                HeadlessPlatform.Enable(page);
                page.Layout(new Rectangle(0, 0, 1280, 720));
                TextScreen.Print(page, Console.Out);
            });
        }
    }
}

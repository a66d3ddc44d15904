/*
 * Runs the iOS head's Main inside a separate app domain against a fresh copy of the sample data,
 * then checks what it printed and which platform it reported. RunMain executes inside that domain
 * and hands its results back as domain data, which the test reads before unloading the domain.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Tests.iOS
{
    public class iOSHeadTests
    {
        /// <summary>
        /// Runs in its own app domain, so the head's statics are apart from the desktop app's.
        /// </summary>
        static void RunMain()
        {
            var screen = new StringWriter();
            Console.SetOut(screen);
            typeof(ChartGettingStarted.iOS.Application).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { new string[0] });
            // Results are stored as strings so the test's domain can read them after the callback
            // returns.
            AppDomain.CurrentDomain.SetData("screen", screen.ToString());
            AppDomain.CurrentDomain.SetData("platform", CPC.Customization.GlobalCPC.CpcPlatform.ToString());
            AppDomain.CurrentDomain.SetData("runtime", Xamarin.Forms.Device.RuntimePlatform);
        }

        [Fact]
        public void MainShowsTheAppsMainPageOnIos()
        {
            using (var data = new TestData().CopySampleData())
            {
                var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
                AppDomain d = AppDomain.CreateDomain("iOS", null, setup);
                try
                {
                    d.DoCallBack(RunMain);
                    Assert.StartsWith("AppMainWindowContentPage \"Trial, 30 days left\"", (string)d.GetData("screen"));
                    Assert.Contains("NativeSurfaceView", (string)d.GetData("screen"));
                    Assert.Equal("iOS", d.GetData("platform"));
                    Assert.Equal(Xamarin.Forms.Device.iOS, d.GetData("runtime"));
                }
                finally
                {
                    // Unloading in finally discards the head's statics even when an assertion
                    // fails.
                    AppDomain.Unload(d);
                }
            }
        }
    }
}

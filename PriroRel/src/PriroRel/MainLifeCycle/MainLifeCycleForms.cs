/*
 * Connects the Xamarin.Forms app to the shared UIC lifecycle and loading steps. MainLifeCycleForms
 * installs the Forms window manager in its constructor and starts billing and the optional
 * auto-fit window on start. In StartApp it attaches process-wide handlers that write exception
 * reports to the logs folder, then starts the engine and the scheduler; FinalStop detaches those
 * handlers. FormsLoading sets the platform kind from the Forms runtime, passes command-line
 * arguments to the params processor and loads settings. It later makes a new content page the
 * application's main page.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using BaseEngine;
using BaseTypes;
using UIC.AppWindows;
using CPC.Engines;
using CPC.Helpers;
using CPC.PlatformDepended;
using UIC.Managers;
using ChList;
using EPG;
using Tools;
using UIC;
using UIC.Helpers;
using NoPCL;
using PriroRel.Code;
using System.Xml.Schema;
using Xamarin.Forms;
using CPC;
using CPC.Customization;
using CPC.Scheduler;
using UIC.PlatformDepended;

namespace PriroRel.MainLifeCycle
{
	class MainLifeCycleForms : UIC.MainLifeCycle
	{
		public MainLifeCycleForms()
		{
			// Set in the constructor so the manager already exists when OnCreate applies skin and
			// theme through it.
			AppWindowsManager._m = new FtvAppWindows.AppWindowsManagerForms();
		}
		public override void OnCreate(bool bIsFirstStartWithoutOldState)
		{
			base.OnCreate(bIsFirstStartWithoutOldState);
			AppWindowsManager._m.ApplySkinAndTheme();
		}
        public override void OnStart()
        {
            // The auto-fit manager is created only when GlobalUI allows it, which is why Stop
            // checks it for null.
            if(GlobalUI.bPossibleAutoFitAppWindow)
                UIC.Managers.AutoFitAppWindow._m = new UIC.Managers.AutoFitAppWindow();
            CPC.PlatformDepended.AppBilling.Start();
            base.OnStart();
        }
        protected override void FinalStop()
        {
            // Both handlers that StartApp attaches are removed here.
            AppDomain.CurrentDomain.UnhandledException -= UnhandledExceptionProc;
            TaskScheduler.UnobservedTaskException -= UnobservedTaskExceptionProc;
            
            base.FinalStop();
        }

		public override bool StartApp(UicCPCMainManager.Parameters p, ProvidersEngine.IInitProgress ip)
		{
			Tools.StartupLog.stWriteLine("LC.Start");
			// The exception handlers are attached before the engine starts, so start-up
			// failures are reported.
			InitPresetsFile();
			AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionProc;
			TaskScheduler.UnobservedTaskException += UnobservedTaskExceptionProc;
			UicCPCMainManager.Start(p, ip);
			CPCScheduler._m.Init();
			return base.StartApp(p, ip);
		}
        public override void OnResume()
        {
            UIC.PlatformDepended.DisplayPlatformApi.ApplyLockOrientation(UIC.Managers.LockOrientation.CurrentMode);
            CpcOwnerInUIC._m.OnResume();
            base.OnResume();
        }
        protected override void Stop()
        {
            // Done runs only when an auto-fit manager exists.
            if(UIC.Managers.AutoFitAppWindow._m != null){
                UIC.Managers.AutoFitAppWindow._m.Done();
            }
                base.Stop();
        }

        /// <summary>
        /// Writes the task's exception to one fixed file name and logs its path; any failure while
        /// writing is swallowed, so the handler itself does not throw.
        /// </summary>
        static void UnobservedTaskExceptionProc(object sender, UnobservedTaskExceptionEventArgs e)
		{
			try
			{
				PclFile liF = MyFolders.GetLogsPath().OpenFileInfo("UnobservedTaskException.txt");

				liF.WriteAllTextUtf8(e.Exception.ToString());
				CPC.UILog.Log("UnobservedTas: " + liF.GetLongFileName());

			}
			catch { }
		}
		/// <summary>
		/// Numbers the non-terminating reports: the first goes to ExceptionReport_0.txt, the next
		/// to ExceptionReport_1.txt, and so on; nothing resets it.
		/// </summary>
		protected static int g_ExceptionCount;
		private static void UnhandledExceptionProc(object sender, UnhandledExceptionEventArgs e)
		{
			// A terminating exception goes to one fixed file with errors ignored; any other gets a
			// numbered file and a log line, with no try/catch around the writing.
			if (e.IsTerminating)
				try
				{
					List<string> liReport = UIC.Helpers.ShortFunctions.GetExceptionReport("Unhandled .NET UI Exception", e.ExceptionObject);

					PclFile liF = MyFolders.GetLogsPath().OpenFileInfo("ExceptionReport_Term.txt");
					liF.WriteAllLinesDefUtf8(liReport.ToArray());
				}
				catch { }
			else
			{
				List<string> liReport = UIC.Helpers.ShortFunctions.GetExceptionReport("Exception", e.ExceptionObject);
				PclFile liF = MyFolders.GetLogsPath().OpenFileInfo(string.Format("ExceptionReport_{0}.txt", g_ExceptionCount++));
				liF.WriteAllLinesDefUtf8(liReport.ToArray());
				CPC.UILog.Log("UhandledException: " + liF.GetLongFileName());
			}
		}
	}
	class FormsLoading : AppLoading
	{
        /// <summary>
        /// Stays null until SetCommandLine receives a non-null string, and PrePreInit passes it to
        /// the params processor as it is.
        /// </summary>
        public static string[] g_CommandLineArgs;
        /// <summary>
        /// A null value leaves any earlier arguments in place; otherwise the whole string becomes a
        /// single argument, which also goes to the params processor (a second launch's line).
        /// </summary>
        public static void SetCommandLine(string cmd)
        {
            if (cmd == null)
                return;
            g_CommandLineArgs = new string[] { cmd };
            CPC.Helpers.AppParamsProcessor._m.SetParams(g_CommandLineArgs);
        }

		public virtual void PrePreInit()
		{
            // The file system is set up here only when no NoPCL owner exists yet.
            if (NoPCL.API.Owner == null)
                PrePrePreInit_InitFileSystem();
            UIC.Helpers.AppVersion.Init(Assembly.GetExecutingAssembly());

            AppInfo info = UIC.PlatformDepended.AppResources.GetAppInfo();

            switch (Xamarin.Forms.Device.RuntimePlatform)
            {
                case Xamarin.Forms.Device.Android:
                    GlobalCPC.CpcPlatform = ECpcPlatform.Android;
                    break;
                case Xamarin.Forms.Device.iOS:
                    GlobalCPC.CpcPlatform = ECpcPlatform.iOS;
                    break;
                default:
                    // Any other platform (WPF) is the desktop.
                    GlobalCPC.CpcPlatform = ECpcPlatform.Desktop;
                    break;
            }
            // Arguments are applied after the platform kind is set and before the info-based
            // PrePreInit overload, display state and settings.
            CPC.Helpers.AppParamsProcessor._m.SetParams(g_CommandLineArgs);

            PrePreInit(info);

            FTVDisplayState.Init2();

            UIC.Helpers.ShortFunctions.LoadAllSettings(false);
        }

		public void PreInitializationInitGuiValues()
		{
			ProgSharedRes.WFSkinManager._m.ApplySkin();
		}

        protected override void StartMainActivity()
        {
            // The page becomes the main page before FirstInit runs on it.
            FtvAppWindows.AppMainWindowContentPage pg = new FtvAppWindows.AppMainWindowContentPage();
            Xamarin.Forms.Application.Current.MainPage = pg;
            pg.FirstInit();
        }

		public IAppBilling.ERegState GetRegState(ref int trialdays)
        {
            // An Enabled pro option reports PurchasedForTest without asking billing, and trialdays
            // is then left unchanged.
            if (UIC.Options.ProVersionRegistred == UIC.Options.EProVersionRegistredState.Enabled)
                return IAppBilling.ERegState.PurchasedForTest;

            return CPC.PlatformDepended.AppBilling.GetRegState(ref trialdays);
        }
	}
}

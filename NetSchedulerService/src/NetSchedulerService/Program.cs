/*
 * Entry point of the service executable: with the single argument install or uninstall, in any
 * letter case, it sets up logging, registers or removes the Windows service and exits; otherwise
 * it hands a Service1 instance to the service control manager.
 */
using System.ServiceProcess;

namespace NetSchedulerService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            NoPCLImp.NoPLCImpementation.Init(null);

            string[] args = System.Environment.GetCommandLineArgs();
            // args[0] is the executable path, so a length of 2 means exactly one user argument.
            if (args != null && args.Length == 2 && args[1].ToLower() == "install")
            {
                new Tools.Log(null, "", false);
                CommonWin32.ProgDvbExtAPI.NtService.InstallProgService(false);
                return;
            }
            if (args != null && args.Length == 2 && args[1].ToLower() == "uninstall")
            {
                new Tools.Log(null, "", false);
                CommonWin32.ProgDvbExtAPI.NtService.InstallProgService(true);
                return;
            }
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new Service1() 
			};
            ServiceBase.Run(ServicesToRun);
        }
    }
}

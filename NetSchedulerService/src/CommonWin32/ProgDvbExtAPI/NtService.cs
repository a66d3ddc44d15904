/*
 * Registers or removes the entry program's Windows service. It takes the service's name, display
 * name, description, account and start type from the classes that the entry assembly marks with
 * [RunInstaller(true)]. The result is reported on the console and, when one exists, in the
 * program's log.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;
using System.ServiceProcess;
using WinHost;

namespace CommonWin32.ProgDvbExtAPI
{
    public static class NtService
    {
        /// <summary>
        /// Registers the program's service with the values of its installer class (the
        /// [RunInstaller(true)] class of the program), or removes it. False on failure.
        /// </summary>
        public static bool InstallProgService(bool uninstall)
        {
            Assembly asm = Assembly.GetEntryAssembly();
            ServiceInstaller si = null;
            ServiceProcessInstaller spi = null;
            foreach (Type t in asm.GetTypes())
            {
                var attr = (RunInstallerAttribute)Attribute.GetCustomAttribute(t, typeof(RunInstallerAttribute));
                if (attr == null || !attr.RunInstaller || !typeof(Installer).IsAssignableFrom(t))
                    continue;
                // Each marked Installer class is instantiated. Across all of them, the first
                // ServiceInstaller and the first ServiceProcessInstaller found are kept, and later
                // ones are ignored.
                foreach (Installer i in ((Installer)Activator.CreateInstance(t)).Installers)
                {
                    si = si ?? i as ServiceInstaller;
                    spi = spi ?? i as ServiceProcessInstaller;
                }
            }
            string res;
            bool ok = false;
            if (si == null)
                res = "No service installer in " + asm.Location;
            else if (uninstall)
            {
                ok = ServiceControlManager.DeleteService(si.ServiceName);
                res = ok ? "Service " + si.ServiceName + " removed" : "Service " + si.ServiceName + " is not installed";
            }
            else
            {
                // Without a process installer the service runs as LocalSystem. The account and
                // start type are passed as their enum names. A false result is reported as
                // "installed already".
                ok = ServiceControlManager.CreateService(si.ServiceName, si.DisplayName, si.Description,
                    spi == null ? ServiceAccount.LocalSystem.ToString() : spi.Account.ToString(), si.StartType.ToString(), asm.Location);
                res = ok ? "Service " + si.ServiceName + " installed" : "Service " + si.ServiceName + " is installed already";
            }
            Console.WriteLine(res);
            // The console line is always written. The log line is written only when a Log was
            // created earlier.
            if (Tools.Log.g_Log != null)
                Tools.Log.g_Log.Write(res);
            return ok;
        }
    }
}

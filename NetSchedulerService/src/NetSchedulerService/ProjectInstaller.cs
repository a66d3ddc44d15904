/*
 * Service installer found through RunInstaller(true); its constructor applies the designer-set
 * account, names and start type.
 */
using CommonWin32.ProgDvbExtAPI;
using System.ComponentModel;
using System.Configuration.Install;

namespace NetSchedulerService
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }
    }
}

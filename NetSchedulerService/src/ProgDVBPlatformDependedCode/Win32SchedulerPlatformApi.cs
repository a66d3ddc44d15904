/*
 * Windows scheduler hook: adding a job to the OS scheduler always returns false, while deleting
 * one is passed to Win32TaskScheduler.
 */
using CommonWin32;
using CPC.PlatformDepended;
using CPC.Scheduler;
using System.ServiceProcess;

namespace ProgDVBPlatformDependedCode
{
    class Win32SchedulerPlatformApi : ISchedulerPlatformApi
    {
        override public bool AddSchedulerJobInOs(SchedulerItem item)
        {
            return false;
        }
        override public bool DeleteSchedulerJobInOS(SchedulerItem item)
        {
            return Win32TaskScheduler.DeleteSchedulerJobInOS(item);
        }
    }
}

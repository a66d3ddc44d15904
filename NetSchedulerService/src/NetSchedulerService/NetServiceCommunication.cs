/*
 * Internal facade over ProgSchedulerWrapper's server calls for handing control between the service
 * and a UI client, checking for a client and stopping the server; each method forwards one call
 * and passes back its result unchanged.
 */
using BaseTypes;
using CommonWin32.ProgService;
using CPC.Engines;

namespace NetSchedulerService
{
    class NetServiceCommunication
    {
        internal void Server_ControlToUI()
        {
            ProgSchedulerWrapper.Server_ControlToUI();
        }

        internal void Server_CancelTakeControl()
        {
            ProgSchedulerWrapper.Server_CancelTakeControl();
        }

        internal bool Server_CheckClient()
        {
            return ProgSchedulerWrapper.Server_CheckClient();
        }

        internal bool Server_ControlToService()
        {
            return ProgSchedulerWrapper.Server_ControlToService();
        }

        internal void Server_Stop()
        {
            ProgSchedulerWrapper.Server_Stop();
        }
    }
}

// Stand-in for the licence check of the desktop program: it always answers trial.
using CPC.PlatformDepended;

namespace UIC.PD.WinLicense
{
    public class WinLicenseAppBilling : IAppBilling
    {
        public const int TRIAL_DAYS = 30;

        public override void Start()
        {
        }

        public override ERegState GetRegState(ref int trialdays)
        {
            trialdays = TRIAL_DAYS;
            return ERegState.Trial;
        }
    }
}

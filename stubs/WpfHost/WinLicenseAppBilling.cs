// Stand-in for the licence check of the desktop program: it always answers trial; only a test's
// own call sets another state.
using CPC.PlatformDepended;

namespace UIC.PD.WinLicense
{
    public class WinLicenseAppBilling : IAppBilling
    {
        public const int TRIAL_DAYS = 30;
        static ERegState g_State = ERegState.Trial;

        /// <summary>
        /// For tests only.
        /// </summary>
        public static void SetStateForTest(ERegState s)
        {
            g_State = s;
        }

        public bool Started { get; private set; }

        public override void Start()
        {
            Started = true;
        }

        public override ERegState GetRegState(ref int trialdays)
        {
            trialdays = g_State == ERegState.Trial ? TRIAL_DAYS : 0;
            return g_State;
        }
    }
}

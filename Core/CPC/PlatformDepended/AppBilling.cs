namespace CPC.PlatformDepended
{
    /// <summary>
    /// The store or licence the program is bought through.
    /// </summary>
    public abstract class IAppBilling
    {
        public enum ERegState { NotPurchased, Trial, TrialExpired, Purchased, PurchasedForTest }

        /// <summary>
        /// Connects to the store or reads the licence.
        /// </summary>
        public abstract void Start();
        /// <summary>
        /// trialdays: the days of trial left.
        /// </summary>
        public abstract ERegState GetRegState(ref int trialdays);
    }

    public static class AppBilling
    {
        public static void Start()
        {
            if (PlatformDepended.AppBilling != null)
                PlatformDepended.AppBilling.Start();
        }

        /// <summary>
        /// Without a billing platform nothing is bought.
        /// </summary>
        public static IAppBilling.ERegState GetRegState(ref int trialdays)
        {
            if (PlatformDepended.AppBilling == null)
            {
                trialdays = 0;
                return IAppBilling.ERegState.NotPurchased;
            }
            return PlatformDepended.AppBilling.GetRegState(ref trialdays);
        }
    }
}

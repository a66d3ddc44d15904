namespace UIC
{
    /// <summary>
    /// What the UI core asks of the program that hosts it.
    /// </summary>
    public class UicApi
    {
        public interface IOwner
        {
            /// <summary>
            /// Sizes changed (a skin was applied): fonts follow.
            /// </summary>
            void UpdateFontSize();
        }

        public static IOwner Owner;
    }
}

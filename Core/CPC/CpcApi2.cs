namespace CPC
{
    /// <summary>
    /// What the core asks of the program that hosts it.
    /// </summary>
    public interface ICpcOwnerApi
    {
        void Dlg_ErrorText(string error);
    }

    public class CpcApi2
    {
        public static ICpcOwnerApi Owner;

        public static void Init(ICpcOwnerApi owner)
        {
            Owner = owner;
        }
    }

    /// <summary>
    /// The user's region and language, for programs without the UI core.
    /// </summary>
    public static class Loc
    {
        public static string g_Region = "";
        public static string g_Language = "";

        public static void InitWithoutUIC(string region, string language)
        {
            g_Region = region ?? "";
            g_Language = language ?? "";
        }
    }
}

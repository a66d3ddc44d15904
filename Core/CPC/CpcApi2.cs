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
}

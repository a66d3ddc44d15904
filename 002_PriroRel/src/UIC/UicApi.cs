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
            /// <summary>
            /// A list to choose from; the choice's index, or -1 when cancelled, goes to onChoice.
            /// </summary>
            void ShowCustomListDlg(System.Collections.Generic.List<string> items, int selected, string caption, System.Action<int> onChoice, bool bAllowMultiline);
        }

        public static IOwner Owner;
    }
}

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

        /// <summary>
        /// What the equalizer's bands ask of the panel that holds them.
        /// </summary>
        public interface IEqualizerIternalApi
        {
            void IEqualizerIternalApi_Select(short presetId);
            /// <summary>
            /// OK or Back in a band; false when there was nothing to close.
            /// </summary>
            bool IEqualizerIternalApi_OnOkInBand();
            void IEqualizerIternalApi_OnBandValueChange(short index);
            void IEqualizerIternalApi_SetEqualizervalue(short index, short value);
            /// <summary>
            /// The focus leaves the bands past the first (false) or the last (true).
            /// </summary>
            void IEqualizerIternalApi_FocusFromBands(bool isLast);
        }
    }
}

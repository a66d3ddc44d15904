using System;
using UIC.AppWindows;
using UIC.Helpers;

namespace UIC.UIElemetModels
{
    /// <summary>
    /// Who gets the text and the keys of a search box.
    /// </summary>
    public interface ISearchTextPanelOwner
    {
        void ISearchTextPanelOwner_OnTextChanged(string text);
        void ISearchTextPanelOwner_OnEnterKey(string text);
        void ISearchTextPanelOwner_OnMenu();
        void ISearchTextPanelOwner_OnKeyPress(UICKeyEventArgs args, ref bool handled);
        void ISearchTextPanelOwner_OnTextBoxPanelFocus();
    }

    /// <summary>
    /// The platform's view of a search box.
    /// </summary>
    public interface ISearchTextPanelView : ITopPanelItem
    {
        void ISearchTextPanelView_SetOwner(ISearchTextPanelOwner o);
        void ISearchTextPanelView_EnableSearchMode(bool en);
        void ISearchTextPanelView_SelectLastChar();
        void ISearchTextPanelView_ResetSelectionAndCursorToEnd();
        void ISearchTextPanelView_SetText(string s, bool msgMode);
        string ISearchTextPanelView_GetText();
        void ISearchTextPanelView_ShowKeyboard();
        void ISearchTextPanelView_HideKeyboard();
        void ISearchTextPanelView_DoRequestFocus();
        void ISearchTextPanelView_SetNotShowVirtualKeyboard(bool v);
        void ISearchTextPanelView_ShowPopupKeyboardTypeDialog(EventHandler OnOK);
        bool ApplyWidth(double parentWidth);
    }

    /// <summary>
    /// A search box of a toolbar: hidden until search mode is on; its text goes to the owner as
    /// it is typed.
    /// </summary>
    public class SearchTextPanelModel
    {
        public readonly AppWindow OwnerAppWindow;
        /// <summary>
        /// The box takes the toolbar's spare width instead of its own.
        /// </summary>
        public readonly bool bStretchHorizontally;
        public ISearchTextPanelView View;
        bool _bSearchMode;

        public event EventHandler OnSeachModeChange;

        public SearchTextPanelModel(AppWindow wnd, bool stretchHorizontally)
        {
            OwnerAppWindow = wnd;
            bStretchHorizontally = stretchHorizontally;
        }

        public bool bSearchMode { get { return _bSearchMode; } }

        /// <summary>
        /// Turning search off empties the box.
        /// </summary>
        public void EnableSearchMode(bool en)
        {
            if (en == _bSearchMode)
                return;
            _bSearchMode = en;
            if (View != null)
            {
                if (!en)
                    View.ISearchTextPanelView_SetText("", false);
                View.ISearchTextPanelView_EnableSearchMode(en);
            }
            OnSeachModeChange?.Invoke(this, EventArgs.Empty);
        }

        public string GetText()
        {
            return View == null ? "" : View.ISearchTextPanelView_GetText();
        }
    }
}

using System;
using System.Collections.Generic;
using UIC.AppWindows;

namespace PriroRel.PopupDialogs
{
    /// <summary>
    /// A popup menu of rows; a chosen row's index goes to the owner, closing it chooses nothing.
    /// </summary>
    class PopupCustomListMenu
    {
        public readonly PopupListDialog Dialog;

        public PopupCustomListMenu(AppWindow w, List<string> items, int selIndex, string caption, string checkName, Action<int> onSelect, bool closeOnSelect)
        {
            Dialog = PopupListDialog.Show(w, items, selIndex, caption, index =>
            {
                if (index >= 0 && onSelect != null)
                    onSelect(index);
            });
        }
    }

    /// <summary>
    /// A message with a caption; the action runs when it is closed.
    /// </summary>
    static class MessageBox
    {
        public static PopupListDialog ShowMessageBox(string caption, string text, Action onClose, AppWindow w)
        {
            return PopupListDialog.Show(w, new List<string>() { text }, 0, caption, index =>
            {
                if (onClose != null)
                    onClose();
            });
        }
    }
}

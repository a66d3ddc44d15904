/*
 * Keeps one static stack of open popup dialogs, shared by all windows, with the topmost dialog
 * last. Dialogs add themselves through OnOpen and leave through OnClose. Queries skip dialogs that
 * are still listed but flagged as disappearing. When a dialog closes, focus goes to the dialog
 * that is now on top, or, if none is left, back to the view that had focus before. Display size or
 * rotation changes are passed on to each listed dialog.
 */
using System.Collections.Generic;
using PriroRel.UIElements;
using UIC;
using UIC.Actions.Items;
using UIC.AppWindows;
using UIC.PlatformDepended;
using CPC.PlatformDepended;
using PriroRel.FtvAppWindows;

namespace PriroRel.PopupDialogs
{
    class PopupDialogsManager {
        static List<PopupBaseDialog> _PopupStack = new List<PopupBaseDialog>();
        static PopupBaseDialog CurrentDialog {
            get {
                if (_PopupStack.Count <= 0) {
                    return null;
                }

                return _PopupStack[_PopupStack.Count - 1];
            }
        }

        /// <summary>
        /// Walks down from the top past dialogs whose bDisappearing is set and returns the Content
        /// of the first one that is not disappearing. For a stack [A, B] where B is disappearing,
        /// it returns A.Content. It returns null when the stack is empty or every dialog is
        /// disappearing.
        /// </summary>
        public static Xamarin.Forms.View IsAnyDialogOpened() {
            PopupBaseDialog p = CurrentDialog;
            for (int i = _PopupStack.Count - 2; p != null && p.bDisappearing && i >= 0; i--)
                p = _PopupStack[i];
            if (p != null && !p.bDisappearing) {
                return p.Content;
            }

            return null;
        }

        public static Xamarin.Forms.View GetTopOpenedDialog() {
            return IsAnyDialogOpened();
        }

        /// <summary>
        /// Only calls Close on the last entry and reports that one existed; the stack itself is not
        /// changed here.
        /// </summary>
        public static bool TryCloseTopDialog() {
            if (_PopupStack.Count == 0) {
                return false;
            }

            int index = _PopupStack.Count - 1;
            _PopupStack[index].Close();
            return true;
        }

        public static void CloseAll() {
            if (_PopupStack.Count == 0) {
                return;
            }

            // Dialogs are closed from the top down. The Clear afterwards leaves the stack empty
            // whatever Close did to it.
            for (int index = _PopupStack.Count - 1; index >= 0; index--) {
                _PopupStack[index].Close();
            }
            _PopupStack.Clear();
        }

        public static void OnDisplaySizeOrRotate() {
            foreach (PopupBaseDialog p in _PopupStack) {
                p.UpdateSize();
            }
        }

        internal static void OnOpen(PopupBaseDialog p) {
            _PopupStack.Add(p);
        }

        /// <summary>
        /// Remove drops only the first occurrence, and does nothing if p is not listed. Focus is
        /// handled through p's own window. Another dialog still open takes focus first. Otherwise
        /// the earlier view is found again in a queued UI call.
        /// </summary>
        internal static void OnClose(PopupBaseDialog p, Xamarin.Forms.View focusBefore) {
            _PopupStack.Remove(p);
            if (CurrentDialog != null) {
                ((AppWindowForms)p.OwnerAppWindow).FocusManager.DoAsyncRequestFocus(CurrentDialog);
            } else if (focusBefore != null) {
                Sync.UIRunAsync(delegate () {
                    ((AppWindowForms)p.OwnerAppWindow).FocusManager.FindFocus(focusBefore);
                });
            }
        }
    }
}

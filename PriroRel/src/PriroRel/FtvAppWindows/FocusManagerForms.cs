using System.Collections.Generic;
using CPC.PlatformDepended;
using PriroRel.MyViews.Helpers;
using UIC.Actions;
using UIC.AppWindows;
using UIC.Helpers;
using Xamarin.Forms;

namespace PriroRel.FtvAppWindows
{
    /// <summary>
    /// The keyboard focus of one window. A view takes the focus when its click helper is
    /// focusable, or it is a text box or a focusable button. Keys go to the focused view first;
    /// arrows it does not take move the focus to the previous or next focusable view, inside the
    /// top popup while one is open.
    /// </summary>
    class FocusManagerForms
    {
        readonly AppWindow OwnerAppWindow;
        View _Focused;

        /// <summary>
        /// The window's root view; the focus search runs under it.
        /// </summary>
        public View RootView;

        /// <summary>
        /// The menus open as a list popup of the window; a chosen item runs. A guide reminder
        /// shows its event in the main window.
        /// </summary>
        static FocusManagerForms()
        {
            UIC.EpgFunctions.OnReminder += (ch, ev) =>
            {
                AppWindow w = AppWindowsManager.MainWindow;
                if (w != null)
                    PopupDialogs.MessageBox.ShowMessageBox(CPC.Loc.g.GetString("Reminder") + ": " + ch.OrigenalChannel.Name,
                        UIC.EpgFunctions.GetEventFullDesriptionForList(ev, ev.Text), null, w);
            };
            UIC.PlatformDepended.Menus.ContextMenuPopup = (items, w) =>
            {
                var captions = new List<string>();
                foreach (CPC.UI.MenuPanels.UicMenuItem i in items)
                    captions.Add(i.IsCheckable ? (i.Checked ? "[x] " : "[ ] ") + i.Caption : i.Caption);
                PopupDialogs.PopupListDialog.Show(w, captions, -1, items.Caption, index =>
                {
                    if (index >= 0)
                        items[index].Execute();
                });
            };
        }

        public FocusManagerForms(AppWindow wnd)
        {
            OwnerAppWindow = wnd;
        }

        public View Focused { get { return _Focused; } }

        public static bool IsFocusable(View v)
        {
            if (!v.IsVisible || !v.IsEnabled)
                return false;
            var mf = v as IMyFocusable;
            if (mf != null)
                return mf.IMyFocusable_IsFocusable();
            var c = v as IFormsMyControl;
            if (c != null)
                return c.FormsMyControlHelper.IsFocusable;
            if (v is Entry || v is Editor)
                return true;
            if (v is Button || v is ImageButton)
                return v.IsTabStop;
            return false;
        }

        public void DoRequestFocus(View v)
        {
            if (v == null)
                return;
            if (!IsFocusable(v))
            {
                FindFocus(v);
                return;
            }
            SetFocused(v);
        }

        /// <summary>
        /// The window's focus manager focuses the view.
        /// </summary>
        public static void DoRequestFocus(AppWindow wnd, View v)
        {
            var w = wnd as AppWindowForms;
            if (w != null)
                w.FocusManager.DoRequestFocus(v);
        }

        /// <summary>
        /// The focused view, to compare with; null when none.
        /// </summary>
        public View CurrentFocusRO { get { return _Focused; } }

        void SetFocused(View v)
        {
            View old = _Focused;
            _Focused = v;
            if (old != v && old is IMyFocusable)
                ((IMyFocusable)old).IMyFocusable_OnFocus(false);
            v.Focus();
            if (old != v && v is IMyFocusable)
                ((IMyFocusable)v).IMyFocusable_OnFocus(true);
        }

        public void DoAsyncRequestFocus(View v)
        {
            Sync.UIRunAsync(() => DoRequestFocus(v));
        }

        /// <summary>
        /// Focuses the view, or the first focusable view inside it; false when there is none.
        /// </summary>
        public bool FindFocus(View v)
        {
            foreach (View f in FocusableViews(v))
            {
                SetFocused(f);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The view leaves the window: it gives the focus up when it or its child has it, and with
        /// findNew the first focusable view of the window takes it.
        /// </summary>
        public void OnRemovedFocusedView(View v, bool findNew)
        {
            if (_Focused == null || !IsSameOrChild(_Focused, v))
                return;
            _Focused = null;
            if (findNew)
                FindFocus(SearchRoot());
        }

        public bool IsTextInFocus()
        {
            return IsReallyFocused() && (_Focused is Entry || _Focused is Editor);
        }

        /// <summary>
        /// A visible view under the window's root has the focus.
        /// </summary>
        public bool IsReallyFocused()
        {
            if (_Focused == null || !IsShown(_Focused))
                return false;
            View root = SearchRoot();
            return root == null || IsSameOrChild(_Focused, root);
        }

        public bool DoFindLeft(bool fromDispatch = false)
        {
            return Move(-1);
        }

        public bool DoFindRight(bool fromDispatch = false)
        {
            return Move(1);
        }

        /// <summary>
        /// The focused view takes the key first; arrows it leaves move the focus.
        /// </summary>
        public bool MyKeyProcessor(UICKeyEventArgs args, out bool forceProcessByMeIfPossible)
        {
            forceProcessByMeIfPossible = false;
            if (!IsReallyFocused())
                _Focused = null;
            var mf = _Focused as IMyFocusable;
            if (mf != null && mf.IMyFocusable_OnMyKeyCode(args))
                return true;
            var c = _Focused as IFormsMyControl;
            if (c != null && c.FormsMyControlHelper.OnKey(args))
                return true;
            if (_Focused is Button && args.UpdatedKey == MyKeycode.Enter)
            {
                if (args.bIsDown)
                    ((IButtonController)_Focused).SendClicked();
                return true;
            }
            if (_Focused is ImageButton && args.UpdatedKey == MyKeycode.Enter)
            {
                if (args.bIsDown)
                    ((IButtonController)_Focused).SendClicked();
                return true;
            }
            if (args.UpdatedKey == MyKeycode.ContextMenu)
            {
                for (Element e = _Focused; e != null; e = e.Parent)
                    if (UIC.PlatformDepended.Menus.HasContextMenu(e))
                    {
                        if (args.bIsDown)
                            UIC.PlatformDepended.Menus.OpenContextMenu(e);
                        return true;
                    }
                return false;
            }
            switch (args.UpdatedKey)
            {
                case MyKeycode.DirUp:
                    return !args.bIsDown || Move(-1);
                case MyKeycode.DirDown:
                    return !args.bIsDown || Move(1);
            }
            return false;
        }

        bool Move(int dir)
        {
            List<View> list = new List<View>(FocusableViews(SearchRoot()));
            if (list.Count == 0)
                return false;
            int i = _Focused == null ? -1 : list.IndexOf(_Focused);
            int n = i < 0 ? (dir > 0 ? 0 : list.Count - 1) : i + dir;
            if (n < 0 || n >= list.Count)
                return false;
            SetFocused(list[n]);
            return true;
        }

        /// <summary>
        /// The top popup while one is open, else the window.
        /// </summary>
        View SearchRoot()
        {
            View popup = PopupDialogs.PopupDialogsManager.GetTopOpenedDialog();
            if (popup != null)
                return popup;
            if (RootView != null)
                return RootView;
            var page = Xamarin.Forms.Application.Current == null ? null : Xamarin.Forms.Application.Current.MainPage as ContentPage;
            return page == null ? null : page.Content;
        }

        static IEnumerable<View> FocusableViews(Element e)
        {
            if (e == null)
                yield break;
            var ve = e as VisualElement;
            if (ve != null && !ve.IsVisible)
                yield break;
            var v = e as View;
            if (v != null && IsFocusable(v))
                yield return v;
            foreach (Element c in e.LogicalChildren)
                foreach (View f in FocusableViews(c))
                    yield return f;
        }

        static bool IsSameOrChild(Element v, Element parent)
        {
            for (Element e = v; e != null; e = e.Parent)
                if (e == parent)
                    return true;
            return false;
        }

        static bool IsShown(VisualElement v)
        {
            for (Element e = v; e != null; e = e.Parent)
            {
                var ve = e as VisualElement;
                if (ve != null && !ve.IsVisible)
                    return false;
            }
            return true;
        }
    }
}

using System;
using PriroRel.MyViews.Helpers;
using ProgSharedRes;
using UIC;
using UIC.AppWindows;
using UIC.Helpers;
using Xamarin.Forms;

namespace PriroRel.MyViews
{
    /// <summary>
    /// A stack that clicks and may take the focus through its helper.
    /// </summary>
    class NativeStackLayout : StackLayout, IFormsMyControl
    {
        public readonly FormsMyControlHelper _FormsMyControlHelper;

        public NativeStackLayout(bool horizontal)
        {
            Orientation = horizontal ? StackOrientation.Horizontal : StackOrientation.Vertical;
            _FormsMyControlHelper = new FormsMyControlHelper(this);
        }

        public FormsMyControlHelper FormsMyControlHelper { get { return _FormsMyControlHelper; } }
    }

    /// <summary>
    /// A text button of the panels and dialogs; it takes the focus.
    /// </summary>
    class TextButtonView : Label, IFormsMyControl
    {
        public readonly FormsMyControlHelper _FormsMyControlHelper;

        public TextButtonView()
        {
            _FormsMyControlHelper = new FormsMyControlHelper(this) { IsFocusable = true };
            FontSize = Dimentions.Font_Medium;
            TextColor = MyColors.MainColor;
            Padding = new Thickness(Dimentions.ButtonsDiv, Dimentions.VerticalDivForElements);
        }

        public FormsMyControlHelper FormsMyControlHelper { get { return _FormsMyControlHelper; } }
    }

    /// <summary>
    /// A key that reaches a text box, with the UI core's key inside.
    /// </summary>
    class MyExtKeyPressEventArgs : EventArgs
    {
        public readonly UICKeyEventArgs UicArgs;
        public bool Handled;

        public MyExtKeyPressEventArgs(UICKeyEventArgs a)
        {
            UicArgs = a;
        }
    }

    /// <summary>
    /// A text box whose keys, focus changes and keyboard actions reach its owner.
    /// </summary>
    class NativeEntry : Entry, IFormsMyControl
    {
        public enum EImeAction { None, Done, Next, Search }

        public readonly AppWindow OwnerAppWindow;
        public readonly FormsMyControlHelper _FormsMyControlHelper;
        /// <summary>
        /// The virtual keyboard is not shown on focus.
        /// </summary>
        public bool bNotShowVirtualKeyboard;

        public event EventHandler<MyExtKeyPressEventArgs> MyKeyPress;
        public event Action<bool> MyFocusChange;
        /// <summary>
        /// The keyboard's action key; true when it was handled.
        /// </summary>
        public event Func<EImeAction, bool, bool> MyEditAction;

        public NativeEntry(AppWindow wnd)
        {
            OwnerAppWindow = wnd;
            _FormsMyControlHelper = new FormsMyControlHelper(this) { IsFocusable = true };
            _FormsMyControlHelper.MyKeyPress += OnMyKeyPress;
            Focused += (s, e) => MyFocusChange?.Invoke(true);
            Unfocused += (s, e) => MyFocusChange?.Invoke(false);
            Completed += (s, e) =>
            {
                if (MyEditAction != null)
                {
                    MyEditAction(EImeAction.Done, true);
                    MyEditAction(EImeAction.Done, false);
                }
            };
        }

        public FormsMyControlHelper FormsMyControlHelper { get { return _FormsMyControlHelper; } }

        /// <summary>
        /// The box takes the focus.
        /// </summary>
        public bool Focusable
        {
            get { return _FormsMyControlHelper.IsFocusable; }
            set { _FormsMyControlHelper.IsFocusable = value; }
        }

        void OnMyKeyPress(object sender, UICKeyEventArgs args, ref bool handled)
        {
            var h = MyKeyPress;
            if (h == null)
                return;
            var a = new MyExtKeyPressEventArgs(args) { Handled = true };
            h(this, a);
            handled = a.Handled;
        }

        public void SetSelection(int start, int end)
        {
            CursorPosition = start;
            SelectionLength = Math.Max(0, end - start);
        }

        public void SetSelection(int pos)
        {
            CursorPosition = pos;
            SelectionLength = 0;
        }

        /// <summary>
        /// What the platform's keyboard needs to show itself for this box.
        /// </summary>
        public object GetKeybordObject()
        {
            return this;
        }
    }
}

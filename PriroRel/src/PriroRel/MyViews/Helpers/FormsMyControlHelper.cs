using System;
using UIC.Actions;
using UIC.Helpers;
using Xamarin.Forms;

namespace PriroRel.MyViews.Helpers
{
    delegate void MyKeyPressHandler(object sender, UICKeyEventArgs args, ref bool handled);

    /// <summary>
    /// A view that clicks, takes keys and may take the focus through its helper.
    /// </summary>
    interface IFormsMyControl
    {
        FormsMyControlHelper FormsMyControlHelper { get; }
    }

    /// <summary>
    /// Click, key and focus handling of one view: a tap or Enter clicks it; the keys reach
    /// MyKeyPress first.
    /// </summary>
    class FormsMyControlHelper
    {
        public readonly View Owner;
        Action _Click;
        bool _bTapAdded;

        /// <summary>
        /// The view takes taps from its first Click handler on.
        /// </summary>
        public event Action Click
        {
            add
            {
                _Click += value;
                if (!_bTapAdded)
                {
                    _bTapAdded = true;
                    Owner.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(DoClick) });
                }
            }
            remove { _Click -= value; }
        }
        public event MyKeyPressHandler MyKeyPress;
        /// <summary>
        /// A long press (touch hold) on the view; the host delivers it.
        /// </summary>
        public event Action LongPress;
        public bool IsFocusable;
        /// <summary>
        /// The view is marked while it has the focus.
        /// </summary>
        public bool IsFocusEffect = true;
        /// <summary>
        /// The view is marked while it is pressed.
        /// </summary>
        public bool IsPressEffect = true;

        public FormsMyControlHelper(View owner)
        {
            Owner = owner;
        }

        public void DoClick()
        {
            _Click?.Invoke();
        }

        /// <summary>
        /// False when the view takes no long press.
        /// </summary>
        public bool DoLongPress()
        {
            LongPress?.Invoke();
            return LongPress != null;
        }

        /// <summary>
        /// True when the key was taken: by MyKeyPress, or Enter that clicks.
        /// </summary>
        public bool OnKey(UICKeyEventArgs args)
        {
            bool handled = false;
            MyKeyPress?.Invoke(Owner, args, ref handled);
            if (handled)
                return true;
            if (args.UpdatedKey == MyKeycode.Enter && _Click != null)
            {
                if (args.bIsDown)
                    DoClick();
                return true;
            }
            return false;
        }
    }
}

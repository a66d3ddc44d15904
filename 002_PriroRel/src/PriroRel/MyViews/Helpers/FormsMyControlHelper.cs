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
        public event Action Click;
        public event MyKeyPressHandler MyKeyPress;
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
            owner.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(DoClick) });
        }

        public bool HasClick { get { return Click != null; } }

        public void DoClick()
        {
            Click?.Invoke();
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
            if (args.UpdatedKey == MyKeycode.Enter && Click != null)
            {
                if (args.bIsDown)
                    DoClick();
                return true;
            }
            return false;
        }
    }
}

using System;
using UIC.UIElemetModels;

namespace UIC.PlatformDepended
{
    public enum EUiSound { None, Click, Error, Left, Right, Up, Down }

    /// <summary>
    /// Plays the interface's sounds through the platform.
    /// </summary>
    public static class UiSounds
    {
        static void Play(EUiSound s)
        {
            if (PD.UiSounds != null)
                PD.UiSounds.Play(s);
        }

        public static void PlayClick() { Play(EUiSound.Click); }
        public static void PlayError() { Play(EUiSound.Error); }
        public static void PlayLeft() { Play(EUiSound.Left); }
        public static void PlayRight() { Play(EUiSound.Right); }
        public static void PlayUp() { Play(EUiSound.Up); }
        public static void PlayDown() { Play(EUiSound.Down); }
        /// <summary>
        /// The focus cannot move the way the key asks.
        /// </summary>
        public static void ImpossibleMove() { Play(EUiSound.Error); }
    }

    /// <summary>
    /// The platform's on-screen keyboard.
    /// </summary>
    public abstract class IVirtKeyboard
    {
        public abstract void ShowKeyboard(object textBox);
        public abstract void HideKeyboard(object textBox);
    }

    /// <summary>
    /// Shows and hides the on-screen keyboard where the platform has one; a desktop has none.
    /// </summary>
    public static class VirtKeyboard
    {
        public static IVirtKeyboard Platform;

        public static void ShowKeyboard(object textBox)
        {
            if (Platform != null)
                Platform.ShowKeyboard(textBox);
        }

        public static void HideKeyboard(object textBox)
        {
            if (Platform != null)
                Platform.HideKeyboard(textBox);
        }

        /// <summary>
        /// Hides the keyboard whichever box opened it.
        /// </summary>
        public static void HideKeyboardForActivity(object activity)
        {
            if (Platform != null)
                Platform.HideKeyboard(null);
        }

        /// <summary>
        /// Lets the user choose the on-screen keyboard's type, then calls OnOK; without an
        /// on-screen keyboard there is nothing to choose.
        /// </summary>
        public static void ShowPopupKeyboardTypeDialog(SearchTextPanelModel model, bool search, EventHandler OnOK)
        {
            if (OnOK != null)
                OnOK(model, EventArgs.Empty);
        }
    }
}

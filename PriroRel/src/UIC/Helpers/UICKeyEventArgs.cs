using UIC.Actions;

namespace UIC.Helpers
{
    /// <summary>
    /// A key as the screens see it: the host's key turned into a MyKeycode, pressed or released.
    /// </summary>
    public class UICKeyEventArgs
    {
        public MyKeycode UpdatedKey;
        public bool bIsDown;
        /// <summary>
        /// The key as the host gave it, before UpdatedKey was changed.
        /// </summary>
        public readonly MyKeycode Key;
        /// <summary>
        /// 0 for the first press of a key, then the repeats of a held key.
        /// </summary>
        public int RepeatCount0ForFirst;

        public UICKeyEventArgs(MyKeycode key, bool bIsDown)
        {
            Key = key;
            UpdatedKey = key;
            this.bIsDown = bIsDown;
        }

        /// <summary>
        /// Arrows, pages, Enter, Escape, Back and Menu: keys a text box does not type.
        /// </summary>
        public bool IsNavigationKey()
        {
            switch (UpdatedKey)
            {
                case MyKeycode.DirLeft: case MyKeycode.DirRight: case MyKeycode.DirUp: case MyKeycode.DirDown:
                case MyKeycode.PageUp: case MyKeycode.PageDown: case MyKeycode.Enter:
                case MyKeycode.Escape: case MyKeycode.Back: case MyKeycode.Menu:
                    return true;
            }
            return false;
        }
    }
}

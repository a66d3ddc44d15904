using UIC.UIManager;

namespace UIC.Managers
{
    /// <summary>
    /// The orientation the screen is locked to; the platform applies it.
    /// </summary>
    public static class LockOrientation
    {
        public static ELockOrientation CurrentMode = ELockOrientation.None;

        public static void SetMode(ELockOrientation o)
        {
            if (CurrentMode == o)
                return;
            CurrentMode = o;
            PlatformDepended.DisplayPlatformApi.ApplyLockOrientation(o);
        }
    }

    /// <summary>
    /// How the user gives input: a remote control (keys and focus) on TV screens, touch and mouse
    /// elsewhere.
    /// </summary>
    public static class InputTypeManager
    {
        public static bool bRcPressent;
        /// <summary>
        /// The screen takes touches; a desktop has none.
        /// </summary>
        public static bool bTouchPressent;

        /// <summary>
        /// Without touch there is a keyboard, so text boxes need no on-screen one.
        /// </summary>
        public static bool IsNotNeedVirtualKeyboardForCurrentMode()
        {
            return !bTouchPressent;
        }

        public static void OnDisplayFormat(EDisplayFormat f)
        {
            bRcPressent = f == EDisplayFormat.TV || f == EDisplayFormat.TV_Full;
        }
    }

    /// <summary>
    /// Fits the window to the video while it runs.
    /// </summary>
    public class AutoFitAppWindow
    {
        public static AutoFitAppWindow _m;
        bool m_bDone;

        public bool IsActive
        {
            get { return !m_bDone; }
        }

        public void Done()
        {
            m_bDone = true;
            if (_m == this)
                _m = null;
        }
    }
}

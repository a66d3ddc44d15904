using UIC.AppWindows.MultiAppWindow;

namespace UIC.AppWindows
{
    /// <summary>
    /// One window of the program; the platform window derives from it.
    /// </summary>
    public abstract class AppWindow
    {
        public readonly EID ID;

        protected AppWindow(EID id)
        {
            ID = id;
        }
    }
}

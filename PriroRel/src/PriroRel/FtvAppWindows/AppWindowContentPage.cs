/*
 * Hosts an AppWindowForms in a Xamarin.Forms page and turns size changes into resize or rotation
 * calls on it. CreateAppWindow must run before FirstInit or the first size allocation, since both
 * use MyAppWindow.
 */
using CPC.Customization;
using CPC.PlatformDepended;
using PriroRel.Code;
using PriroRel.FtvAppWindows;
using PriroRel.PopupDialogs;
using ProgSharedRes;
using UIC;
using UIC.AppWindows;
using UIC.AppWindows.MultiAppWindow;
using UIC.PlatformDepended;
using UIC.UIManager;
using Xamarin.Forms;

namespace PriroRel.FtvAppWindows
{
    public class AppWindowContentPage : ContentPage
    {
        public AppWindowForms MyAppWindow;

        double _width = -1;
        double _height = -1;
        int _bIsPortretInLastTime = -1;
        object sizeLock = 1;
        public AppWindowContentPage()
        {
            BackgroundColor = MyColors.AppBackgroundColor;
        }
        public virtual void FirstInit()
        {
            MyAppWindow.PlatformDependedWindowApi.IAppMainWindow_SetTopmost(Options.bTopmostWindow);
        }
        public void CreateAppWindow(EID id)
        {
            DisplayPlatformApi.SetupSafeAreaAndOtherOSParams();

            MyAppWindow = new AppWindowForms(id, this);
            if (id == EID.MAIN_WINDOW)
                AppWindowsManager.MainWindow = MyAppWindow;
            Content = MyAppWindow.Content;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // The lock serializes overlapping size calls so the stored size and orientation flag
            // stay paired.
            lock (sizeLock)
            {
                bool bInitWindowHierarchy = false;

                // The -1 starting values make the first call never count as the same size.
                bool bSameSize = object.Equals(_width, width) && object.Equals(_height, height);

                int _bIsPortretNow;

                // A width equal to the height is not counted as portrait. A fixed-orientation
                // build is never portrait.
                if (GlobalUI.bImpossibleChangeOrientation || width >= height)
                    _bIsPortretNow = 0;
                else
                    _bIsPortretNow = 1;

                bool bIsRotationDetected = (_bIsPortretInLastTime != _bIsPortretNow);

                _width = width;
                _height = height;
                _bIsPortretInLastTime = _bIsPortretNow;

                // Example: a first call of 1080 by 1920 moves the flag from -1 to 1 and goes to
                // OnOrientationChanged instead of OnResize. A later 1080 by 1800 stays portrait
                // and only resizes.
                if (!bSameSize && !bInitWindowHierarchy && !bIsRotationDetected)
                    MyAppWindow.OnResize(width, height);

                base.OnSizeAllocated(width, height);
                if (bSameSize)
                    return;
                if (!bInitWindowHierarchy && bIsRotationDetected)
                    OnOrientationChanged();
            }
        }

        protected virtual void OnOrientationChanged()
        {
            MyAppWindow.AfterRotate();
        }
    }
}

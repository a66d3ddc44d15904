using BaseTypes;
using UIC.UIManager;

namespace UIC.PlatformDepended
{
    /// <summary>
    /// The screens' platform slots, set once at start by the program's registrar.
    /// </summary>
    public static class PD
    {
        public static IDisplayPlatformApi DisplayPlatformApi;
        public static IMenus Menus;
        public static IClipboard Clipboard;
        public static IAppResources AppResources;
        public static IUiSounds UiSounds;
        public static IProgDVB ProgDVB;
    }

    public abstract class IDisplayPlatformApi
    {
        /// <summary>
        /// Reads the screen's safe area and the OS settings the layout depends on.
        /// </summary>
        public abstract void SetupSafeAreaAndOtherOSParams();
        public abstract void ApplyLockOrientation(ELockOrientation o);
        /// <summary>
        /// The platform may change the format found from the device idiom.
        /// </summary>
        public abstract void UpdateDisplayFormat(ref EDisplayFormat f);
        /// <summary>
        /// The screen's brightness, 0..1; a platform that cannot set it keeps the program's own
        /// value.
        /// </summary>
        public virtual double GetBrightness()
        {
            return DisplayPlatformApi.g_Brightness;
        }

        public virtual void SetBrightness(double v)
        {
            DisplayPlatformApi.g_Brightness = v;
        }
    }

    /// <summary>
    /// The platform's native menus (window menu, tray menu).
    /// </summary>
    public abstract class IMenus
    {
    }

    public abstract class IClipboard
    {
    }

    public class AppInfo
    {
        public string Name;
        public string Version;
    }

    public abstract class IAppResources
    {
        public abstract AppInfo GetAppInfo();
    }

    /// <summary>
    /// The interface's sounds (clicks, errors).
    /// </summary>
    public abstract class IUiSounds
    {
        /// <summary>
        /// A platform without interface sounds plays nothing.
        /// </summary>
        public virtual void Play(EUiSound s)
        {
        }
    }

    /// <summary>
    /// The desktop program's own services.
    /// </summary>
    public abstract class IProgDVB
    {
    }

    /// <summary>
    /// What the screens ask of the native window that hosts an app window.
    /// </summary>
    public abstract class IAppMainWindow
    {
        /// <summary>
        /// A touch drag on a panel moves the native window; a host that places its window itself
        /// takes no drag.
        /// </summary>
        public virtual void IAppMainWindow_DragMove_Action(UIC.Actions.EMyTouchAction act, object source)
        {
        }

        public abstract void IAppMainWindow_SetTopmost(bool topmost);
        /// <summary>
        /// The video view moves into another Forms view (the guide grid's preview).
        /// </summary>
        public abstract void IAppMainWindow_TvParentXamarinFormsView(Xamarin.Forms.View parent);
        /// <summary>
        /// The window caption names the channel or file that plays.
        /// </summary>
        public abstract void IAppMainWindow_SetAppCaption(Channel channel, string fname);
    }

    public abstract class IPlatformDependedMouseApi
    {
        /// <summary>
        /// The mouse position relative to the view: { x, y }.
        /// </summary>
        public abstract double[] GetMousePosition(Xamarin.Forms.View v);
    }

    public static class DisplayPlatformApi
    {
        public static double g_Brightness = 1;

        public static double GetBrightness()
        {
            return PD.DisplayPlatformApi != null ? PD.DisplayPlatformApi.GetBrightness() : g_Brightness;
        }

        /// <summary>
        /// Kept within 0..1.
        /// </summary>
        public static void SetBrightness(double v)
        {
            v = System.Math.Max(0, System.Math.Min(1, v));
            if (PD.DisplayPlatformApi != null)
                PD.DisplayPlatformApi.SetBrightness(v);
            else
                g_Brightness = v;
        }

        public static void SetupSafeAreaAndOtherOSParams()
        {
            if (PD.DisplayPlatformApi != null)
                PD.DisplayPlatformApi.SetupSafeAreaAndOtherOSParams();
        }

        public static void ApplyLockOrientation(ELockOrientation o)
        {
            if (PD.DisplayPlatformApi != null)
                PD.DisplayPlatformApi.ApplyLockOrientation(o);
        }

        public static void UpdateDisplayFormat(ref EDisplayFormat f)
        {
            if (PD.DisplayPlatformApi != null)
                PD.DisplayPlatformApi.UpdateDisplayFormat(ref f);
        }
    }

    public static class AppResources
    {
        /// <summary>
        /// Without a platform the program's assembly names itself.
        /// </summary>
        public static AppInfo GetAppInfo()
        {
            if (PD.AppResources != null)
                return PD.AppResources.GetAppInfo();
            var n = System.Reflection.Assembly.GetEntryAssembly()?.GetName();
            return new AppInfo { Name = n?.Name ?? "", Version = n?.Version?.ToString() ?? "" };
        }
    }
}

 

/*
 * Applies the Xamarin.Forms skin and color scheme before handing off to the base theme step,
 * creates no child windows, and resolves any view to the current window.
 */
using System.Net.Sockets; 

using CPC.PlatformDepended;
using UIC;
using UIC.AppWindows;
using UIC.Managers;
using PriroRel.Code;

using static System.Net.Mime.MediaTypeNames;

 

 

using CPC;

namespace PriroRel.FtvAppWindows
{
    class AppWindowsManagerForms:AppWindowsManager
    {
        public override UIC.AppWindows.AppWindow CreateChildAppWindow(UIC.AppWindows.MultiAppWindow.EID id)
        {
            return null;
        }

        public static AppWindowForms FindAppWindowForView(Xamarin.Forms.View w)
        {
            return CurrentWindow as AppWindowForms;
        }

        public override void ApplySkinAndTheme()
        {
            ProgSharedRes.WFSkinManager._m.ApplySkin();

            // The dark flag is true for both Dark and Undef, so an unset scheme gets dark colors.
            ProgSharedRes.MyColors.OnColorScheme(Options.ColorScheme == Options.EColorScheme.Dark || Options.ColorScheme == Options.EColorScheme.Undef,
                                                 Options.bHiContrastFocus);

            // Runs after OnColorScheme, so the background takes the colors just chosen.
            ProgSharedRes.WFSkinManager._m.UpdateAppBackgroudColor();

            // влияет ТОЛЬКО на навбар в мейне
            FtvPlatformDepended.PlatformUI.OnApplyTheme();
                      
            base.ApplySkinAndTheme();
        }
    }

}

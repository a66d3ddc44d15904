using CPC.Customization;
using CPC.PlatformDepended;
using PriroRel.Code;
using PriroRel.PopupDialogs;
using UIC;
using UIC.AppWindows;
using UIC.AppWindows.MultiAppWindow;
using UIC.PlatformDepended;
using UIC.UIManager;
using Xamarin.Forms;

namespace PriroRel.FtvAppWindows
{
    public class AppMainWindowContentPage : AppWindowContentPage
    {
        /// <summary>
        /// The display format is worked out again before the window reacts to rotation, and after
        /// that the playback panel and dialogs adjust to the new size.
        /// </summary>
        protected override void OnOrientationChanged()
        {
            FTVDisplayState.Init2();
            MyAppWindow.DisplayState.OnCreate();
            base.OnOrientationChanged();
            PlaybackPanelManager._m.OnRotate();
            PopupDialogsManager.OnDisplaySizeOrRotate();
        }

        /// <summary>
        /// Order: the life cycle is created, then the main window, then the base settings that need
        /// MyAppWindow, then start and resume, and the menus; last the window applies the skin and
        /// theme to its views and panels, which the life cycle's creation ran before they existed.
        /// </summary>
        public override void FirstInit()
        {
            UIC.MainLifeCycle._m.OnCreate(true);

            CreateAppWindow(EID.MAIN_WINDOW);
            
            base.FirstInit();
            ((CpcMainLifeCycle)UIC.MainLifeCycle._m).OnStart();
            ((CpcMainLifeCycle)UIC.MainLifeCycle._m).OnResume();

            Menus.MakeMainMenu(MyAppWindow);
            Menus.OnMainFormInit();
            MyAppWindow.ApplySkinAndTheme();
        }

    }

}

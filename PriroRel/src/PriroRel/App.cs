using System;
using System.Collections.Generic;
using EngineWrapper.ProgEngine;
using PriroRel.FtvAppWindows;
using PriroRel.MainLifeCycle;
using ProgSharedRes;
using UIC;
using Xamarin.Forms;

namespace PriroRel
{
    /// <summary>
    /// The app's Forms application, the same for each head: it loads the program, starts the
    /// core through the life cycle and shows the main window, titled with the licence state.
    /// </summary>
    public class App : Application, UicApi.IOwner
    {
        /// <summary>
        /// The core runs on the direct engine API, its log in the logs folder.
        /// </summary>
        public App()
        {
            UicApi.Owner = this;
            var loading = new FormsLoading();
            loading.PrePreInit();
            loading.PreInitializationInitGuiValues();
            new MainLifeCycleForms();
            var p = new UicCPCMainManager.Parameters();
            p.EngineApi = new DirectEngineAPI(new DirectEngineApiBackApiOwner(), Tools.MyFolders.GetLogsPath().GetPath(), CPC.Engines.Settings.CpcEnginesOptions.LogEnabled);
            if (!loading.Start(p, null))
                CPC.UILog.Log("The core did not start");
            int days = 0;
            var state = loading.GetRegState(ref days);
            if (MainPage != null)
                MainPage.Title = state == CPC.PlatformDepended.IAppBilling.ERegState.Trial ? string.Format("Trial, {0} days left", days) : state.ToString();
        }

        public AppMainWindowContentPage MainWindowPage
        {
            get { return MainPage as AppMainWindowContentPage; }
        }

        /// <summary>
        /// The views take the sizes of the skin just applied.
        /// </summary>
        public void UpdateFontSize()
        {
            if (MainPage != null)
                WFSkinManager._m.ApplySkinsToView(MainPage);
        }

        public void ShowCustomListDlg(List<string> items, int selected, string caption, Action<int> onChoice, bool bAllowMultiline)
        {
            PopupDialogs.PopupListDialog.Show(UIC.AppWindows.AppWindowsManager.CurrentWindow, items, selected, caption, onChoice);
        }
    }
}

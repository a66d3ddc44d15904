using System;
using System.Collections.Generic;
using ChList;
using NoPCL;
using Providers;
using ProservItems.DownloadsManganger;

namespace ProvidersEngine
{
    public enum EOptionsPages { Providers, Record }

    /// <summary>
    /// The window a provider dialog belongs to; null in programs without windows.
    /// </summary>
    public class MyDialogOwner
    {
        public object m_Window;
    }

    /// <summary>
    /// What to do when a dialog closes.
    /// </summary>
    public class DialogResultAction
    {
        readonly Action<bool> m_Action;

        public DialogResultAction(Action<bool> action)
        {
            m_Action = action;
        }
        public void Action(bool ok)
        {
            if (m_Action != null)
                m_Action(ok);
        }
    }

    /// <summary>
    /// Provider dialogs of the program; the providers engine does not open any here.
    /// </summary>
    public interface IDialogsInterface
    {
    }

    /// <summary>
    /// Shows how far the program's start has come.
    /// </summary>
    public interface IInitProgress
    {
        void OnInitProgress(string step);
    }

    /// <summary>
    /// What the providers engine asks of the program.
    /// </summary>
    public interface IProviderEngineBackApi
    {
        void StartNotNetworkDevices(List<BaseEngine.DeviceInfo.DevDllNameID> list);
        void ShowErrorMessageBox(string text);
        PclFolder GetRecordDirectoryAndAsk();
    }

    public class InitParameters
    {
        public ChannelList ChannelList;
        public IDialogsInterface DialogsApi;
        public string m_HistoryFileUri;
        public PclFolder LogsPath;
        public PclFolder ApplicationDataPath;
        public PclFolder ApplicationRootPath;
        public string ApplicationVersion;
        public bool bIsProVersion;
        public string LastVersionOnSiteCfgPrefix;
    }

    /// <summary>
    /// Brings the providers engine up and down.
    /// </summary>
    public static class ProvidersEngineInterface
    {
        public static InitParameters Params;
        public static IProviderEngineBackApi BackApi;
        static bool g_bUIInited;

        /// <summary>
        /// The parameters' channel list becomes the program's; the back API answers the engine's
        /// questions.
        /// </summary>
        public static void Init(InitParameters ip, IProviderEngineBackApi backApi, string cfgPrefix)
        {
            Params = ip;
            BackApi = backApi;
            ChannelList._m = ip.ChannelList;
            g_bUIInited = false;
        }

        /// <summary>
        /// From now on errors go to the program's message box.
        /// </summary>
        public static void AfterInitOfUI()
        {
            g_bUIInited = true;
        }

        public static void Done()
        {
            TaskManager._m.Stop();
            lock (ProvidersManager._m.m_Providers)
                ProvidersManager._m.m_Providers.Clear();
            BackApi = null;
            g_bUIInited = false;
        }

        internal static void ShowError(string text)
        {
            if (g_bUIInited && BackApi != null)
                BackApi.ShowErrorMessageBox(text);
            else
                Console.Error.WriteLine(text);
        }
    }
}

using System;
using System.Collections.Generic;
using BaseEngine;
using BaseTypes;
using ChList;
using CPC;
using CPC.Engines;
using CPC.Engines.MultiChannel;
using CPC.Engines.ProgEngine;
using CPC.Engines.Settings;
using CrossPlatformCpp;
using ProviderSources;
using ProvidersEngine;
using Providers.TvSourceItem;
using Tools;
using UIC.AppWindows;
using UIC.Helpers;
using UIC.UIManager;

namespace UIC
{
    /// <summary>
    /// Starts and stops the core for the screens: the engine, the providers and the channel list,
    /// and plays channels on the playback panels.
    /// </summary>
    public static class UicCPCMainManager
    {
        /// <summary>
        /// What the program's start hands the core: the engine it runs on.
        /// </summary>
        public class Parameters
        {
            public IDirectEngineApi EngineApi;
        }

        public static bool IsStarted { get; private set; }

        /// <summary>
        /// The same order as the scheduler service: the engine first, then the providers and the
        /// channel list, then the playback way.
        /// </summary>
        public static void Start(Parameters p, IInitProgress ip)
        {
            if (IsStarted)
                return;
            CpcApi2.Init(CpcOwnerInUIC._m);
            string dataPath = MyFolders.GetDataPath().GetPath();
            string logsPath = MyFolders.GetLogsPath().GetPath();

            ip?.OnInitProgress("Engine");
            CPC.Engines.Log.g_EngineLog = new CPC.Engines.Log(CpcEnginesOptions.LogEnabled);
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi = new EnginePlatformApiCPCImp(p.EngineApi);
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper.EnAPI_EnableLog(logsPath, CpcEnginesOptions.LogEnabled ? 1 : 0);
            string err = "";
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.PreinitIfNeed(new EngineInitParams { configPath = dataPath }, logsPath,
                CpcEnginesOptions.LogEnabled ? ELogMode.All_Log : ELogMode.Off, ref err);
            StaticEngine.Start();

            ip?.OnInitProgress("Channels");
            var ipp = new InitParameters();
            ipp.ChannelList = new ChannelList(ChannelList.GetDefaultChannelsPath2(MyFolders.GetDataPath()));
            // The VOD catalogue that [VOD] Catalogue names (relative to the data folder) is a node
            // of the list.
            string vod = ShortFunctions.CommonIni.GetString("VOD", "Catalogue", "");
            if (vod.Length > 0)
                ipp.ChannelList.m_Tree.m_Root.Children.Add(new Node() { Type = Node.EType.Vod, Name = "VOD", ParentChannelTree = ipp.ChannelList.m_Tree,
                    Url = System.IO.Path.Combine(MyFolders.GetDataPath().GetPath(), vod) });
            ipp.LogsPath = MyFolders.GetLogsPath();
            ipp.ApplicationDataPath = MyFolders.GetDataPath();
            ipp.ApplicationRootPath = MyFolders.GetApplicationPath();
            ipp.ApplicationVersion = AppVersion.Version;
            ProvidersEngineInterface.Init(ipp, null, "");
            TvSourcesManager._m.StartDevicesAndUpdateTuners();
            ProvidersEngineInterface.AfterInitOfUI();

            EnginesSettings.Load2(ShortFunctions.OsIni, ShortFunctions.CommonIni, "");
            Main.CreatePlaybackWayEngineIfNeedHelper(EPlaybackEngineType.ProgDVB, false);
            ProgDvbEngineSettings.ApplySettingsAndCodecs();
            IsStarted = true;
            Tools.StartupLog.stWriteLine("core started, " + ChannelList._m.Channels.Count + " channels");
        }

        public static void Stop()
        {
            if (!IsStarted)
                return;
            IsStarted = false;
            foreach (var g in Main.GetGraphs())
                g.Close();
            StaticEngine.Stop();
            ProvidersEngineInterface.Done();
            ChannelList._m?.Unload();
        }

        /// <summary>
        /// The first channel of the list.
        /// </summary>
        public static GraphID PlayStartChannel()
        {
            var list = ChannelList._m;
            if (list == null || list.Channels.Count == 0)
                return GraphID.Invalid();
            return PlayChannel(GraphID.Current(), list.Channels[0]);
        }

        /// <summary>
        /// Tunes the graph (a new one when none is open) and shows it on its playback panel.
        /// </summary>
        public static GraphID PlayChannel(GraphID graphID, Channel ch)
        {
            GraphID gid = Main.Engines.Current.Engine_SetChannel(graphID, ch, new List<ProviderParams>(), DateTime.MinValue, ESetChildChannelMode.Auto, EPlayerWay.Playback);
            if (!gid.IsValid())
            {
                CpcOwnerInUIC._m.Dlg_ErrorText("Cannot play " + ch.Name);
                return gid;
            }
            Main.RaiseOnPlayback(ch, ch.Url);
            // The channel that plays in the current graph is the channel list's current node.
            Node node = graphID.IsCurrent ? ChannelList._m?.m_Tree.m_Root.Children.Find(n => n.Channel == ch) : null;
            if (node != null && AppWindowsManager.MainWindow != null && AppWindowsManager.MainWindow.UIChListState.CurrentNode != node)
                AppWindowsManager.MainWindow.UIChListState.Set(node, false, true);
            var panel = PlaybackPanelManager._m.ShowGraph(gid, ch.GetChannelType() == EChannelType.ctRadio);
            (panel as IBaseVideoWindow)?.IBaseVideoWindow_NotEngineModes_OnSetChannel(gid, ch);
            return gid;
        }
    }
}

/*
 * Brings up the recording engine and the providers layer inside a Windows service with no UI, and
 * tears them down again. StartProgDvbEngine stores this instance and the RecordSessionsManager in
 * static fields, then runs EnginePreinitialization and Start. Start loads settings, starts the
 * engine, providers, tuners and task manager, and subscribes three engine events.
 * StopProgDvbEngine removes those same three events and unloads the channel list and EPG storage.
 * FromEngine_Record_UpdateStatus reports finished recordings to the sessions manager and
 * scheduler, and may close the graph and run a power command, while SetCurrentChannel resolves a
 * channel ID to a provider and tunes a graph to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BaseEngine;
using BaseTypes;
using CommonWin32;
using CPC.Engines;
using CPC.Engines.MultiChannel;
using CPC.Engines.ProgEngine;
using CPC.Customization;
using CPC.Engines.Settings;
using CPC.Scheduler;
using EngineWrapper.ProgEngine;
using ChList;
using EPG;
using ExchangeHub.AppUpdate;
using NoPCLImp;
using ProviderSources;
using ProvidersEngine;
using Providers;
using Providers.Devices;
using Providers.Devices.NetProviders;
using Providers.OTTBase;
using Providers.Satellite.Objects;
using Providers.TvSourceItem;
using ProvidersEngine.PluginApiClient;
using CrossPlatformCpp;
using Tools;
using Win32PlatformDependedCode;
using CPC;
using static CPC.CpcApi2;
using ProgDVBPlatformDependedCode;
using ProservItems.DownloadsManganger;
using NoPCL;
using CPC.Epg;

namespace NetSchedulerService
{
    class EngineAndProvidersManager
    {
        /// <summary>
        /// Holds the running instance from StartProgDvbEngine until StopProgDvbEngine sets it back
        /// to null.
        /// </summary>
        static private EngineAndProvidersManager g_EngineAndProvidersManager;
        /// <summary>
        /// Static so the engine event handlers can reach the session list; it is replaced on each
        /// start.
        /// </summary>
        static private RecordSessionsManager _RecordSessionsManager;

        /// <summary>
        /// Becomes true only at the end of Start and is cleared first in StopProgDvbEngine, so
        /// OnTimer and a repeated stop do nothing while the engine is down.
        /// </summary>
        private bool _bIsStarted = false;

        public bool IsStarted
        {
            get
            {
                return _bIsStarted;
            }
        }


        /// <summary>
        /// Order matters: the static fields are set before any engine event is subscribed, and the
        /// platform API installed by preinitialization is replaced by a fresh one inside Start.
        /// Start runs whatever preinitialization returns.
        /// </summary>
        internal bool StartProgDvbEngine(RecordSessionsManager gm)
        {
            ServiceTools.Log("Starting Engine");
            g_EngineAndProvidersManager = this;

            _RecordSessionsManager = gm;
            EnginePreinitialization();
            bool res = Start();
            if (res)
            {
                // Shifting right by 10 turns bytes into kilobytes, e.g. 5,242,880 bytes is logged
                // as 5120 Kb.
                ServiceTools.Log(string.Format("Started. {0} Kb net", GC.GetTotalMemory(false) >> 10));
            }
            return res;
        }

        /// <summary>
        /// Returns true at once when the engine is not started, so a second stop or a stop before
        /// any start is harmless.
        /// </summary>
        internal bool StopProgDvbEngine()
        {
            if (_bIsStarted == false)
                return true;
            ServiceTools.Log("StopProgDvbEngine");

            // Cleared before teardown so OnTimer stops polling tuners even if a later teardown
            // step throws.
            _bIsStarted = false;

            try
            {
                // Engine and providers are stopped before their event subscriptions are removed
                // and before the channel list and EPG storage are unloaded.
                StaticEngine.Stop();
                ProvidersEngineInterface.Done();

                // These three removals mirror the three subscriptions added in Start.
                EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.UpdateDynamicUrl_RemoveEvent(OnUpdateDynamicUrlProc);
                EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.RequestDownloadClipInPlaceOfRecord_RemoveEvent(OnRequestDownloadClipInPlaceOfRecord);
                StaticEngineEvents.UpdateRecordState_RemoveEvent(FromEngine_Record_UpdateStatus);
                ChannelList._m.Unload();
                EpgInstance.MainStorage.Unload();

                g_EngineAndProvidersManager = null;
                NetServiceSync.Clear();
                // Collects before the memory figure below is read, so the logged number reflects
                // the released engine objects.
                GC.Collect();
            }
            catch(Exception e)
            {
                // A failure is logged and swallowed; the remaining teardown steps are skipped, and
                // the method still returns true.
                ServiceTools.Log("Stop engine crash:  " + e.ToString());
            }
            ServiceTools.Log(string.Format("Stoped. {0} Kb net", GC.GetTotalMemory(false) >> 10));
            return true;
        }

        /// <summary>
        /// Polls tuner state for the empty device ID, only while the engine is started; the result
        /// is discarded.
        /// </summary>
        internal void OnTimer()
        {
            if (this._bIsStarted)
            {
                StaticDevice.GetTunerState(DeviceID.Empty);
            }
        }

        /// <summary>
        /// Owner callbacks for a process with no user interface: limit checks answer true, error
        /// and message-box text goes to the service log, and the other requests show nothing.
        /// </summary>
        private class CDCPCOwner : ICpcOwnerApi
        {
            public bool CheckAndShowLimitMessage()
            {
                return true;
            }

            public bool CheckAndShowLimitMessage(bool dvb)
            {
                return true;
            }

            public void Dlg_OnRecordErrorMessag(ERecordResult rr, string fname)
            {
                Console.WriteLine("Dlg_OnRecordErrorMessag not impl!");
            }
            public void Dlg_SpeedResult(int frames, int durationMS, int scale100ms)
            {
                Console.WriteLine("Dlg_SpeedResult not impl!");
            }
            public void Dlg_ErrorText(string error)
            {
                ServiceTools.Log("ErrorMessageBox: " + error);
            }

            public void Dlg_MessageBox(string caption, string text, NoPCL.SimpleEventHandler ev)
            {
                ServiceTools.Log("MessageBox: " + caption + "\r\n" + text);
            }
            public void Dlg_NotSupportError(bool ac3, string typeOrNull)
            {
                ServiceTools.Log("Dlg_NotSupportErrorlayerForProgEngineManager not impl!");
            }
            public void Dlg_OnReminder(SReminderParams p)
            {
                Console.WriteLine("Dlg_OnReminder not impl!");
            }
            public void Dlg_OnNewNetworkChannel(Channel channel)
            {
                Console.WriteLine("Dlg_OnNewNetworkChannel not impl!");
            }
            public bool GetUIChListStateIsAllChannels()
            {
                Console.WriteLine("GetUIChListStateIsAllChannels not impl!");
                return false;
            }
            public Node FindNodeInTrees(Channel ch)
            {
                Console.WriteLine("FindNodeInTrees not impl!");
                return null;
            }
            public void SendRemoteControlKey(string key)
            {
                Console.WriteLine("SendRemoteControlKey not impl!");
            }
            public void OnFinishFilePlayback(GraphID graphID)
            {
            }
            public void ErrorBeep()
            {
            }
            public void Dlg_OnClipDownload(string url)
            {
            }
            public void AddCustomMetaProviders(List<MetaProvider> list)
            {
            }

            public void GetForcedDevices(List<DeviceIDWT> forceEnabledList)
            {
            }

            public void DoScanProviders(List<Provider> providers)
            {
            }

            public void ShowOptionsAfterError(EOptionsPages page)
            {
            }

            /// <summary>
            /// Always reports the connection as WiFi or cable.
            /// </summary>
            public bool IsWiFiOrCable()
            {
                return true;
            }

            public void Dlg_PopupNewVersionNotificator2_Do(VersionParams vp)
            {
            }

            public void RaiseClosingApp()
            {
            }

        }

        /// <summary>
        /// Settings are split into a per-OS ini file and a common ini file, both in the application
        /// data folder.
        /// </summary>
        static string GetConfigCommonName()
        {
            return System.IO.Path.Combine(ServiceTools.GetApplicationDataPath(), "ProgTV.ini");
        }
        static string GetConfigOsName()
        {
            return System.IO.Path.Combine(ServiceTools.GetApplicationDataPath(), "ProgTV.win.ini");
        }

        /// <summary>
        /// Static setup: enables engine logging only if a platform API already exists, registers
        /// the UI-less owner callbacks, then asks the engine options to load from the OS and common
        /// ini files.
        /// </summary>
        public static void PreinitCPC()
        {
            if (CPC.Engines.ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi != null)
            {
                CPC.Engines.ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.OsWrapper.EnAPI_EnableLog(ServiceTools.GetLogsDirectoryPathAndRemeveOld(""), ServiceTools.IsLogsEnabled() ? 1 : 0);
            }

            CpcApi2.Init(new CDCPCOwner());

            var fileCommon = System.IO.Path.Combine(ServiceTools.GetApplicationDataPath(), "ProgTV.ini");

            CPC.Engines.Settings.CpcEnginesOptions.LoadSettingsIfFirstTime(
                new Tools.NetIniFile(new PclFileImp(GetConfigOsName()), false, null),
                new Tools.NetIniFile(new PclFileImp(GetConfigCommonName()), false, null));
        }
        /// <summary>
        /// Builds a headless, service-mode init (no graph mode, config in the application data
        /// folder), installs a platform API wrapping a DirectEngineAPI, preloads FFmpeg from the
        /// application folder, then runs PreinitIfNeed. Only the bool result is logged and
        /// returned; the err text is not used.
        /// </summary>
        bool EnginePreinitialization()
        {
            ServiceTools.Log("EnginePreinitialization");
            EngineInitParams mp = new EngineInitParams();
            mp.bNoGraphMode = true;
            mp.configPath = ServiceTools.GetApplicationDataPath();
            mp.bServiceMode = true;

            DirectEngineApiBackApiOwner back = new DirectEngineApiBackApiOwner();

            var logsFolder = Tools.MyFolders.GetLogsPath();
            // A missing logs folder becomes an empty path rather than null.
            var engineEventToCpcInterface = new DirectEngineAPI(back, logsFolder == null ? "" : logsFolder.GetPath(), CpcEnginesOptions.LogEnabled);

            CPC.Engines.ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi = new EnginePlatformApiCPCImp(engineEventToCpcInterface);

            WinApiWrapper.PreloadFFmpeg(Tools.MyFolders.GetApplicationPath().GetPath());

            string err = "";
            bool res = CPC.Engines.ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.PreinitIfNeed(mp, ServiceTools.GetLogsDirectoryPathAndRemeveOld(""), ServiceTools.IsLogsEnabled() ? ELogMode.All_Log : ELogMode.Off, ref err);
            ServiceTools.Log("EnginePreinitialization result=" + res.ToString());
            return res;
        }

        /// <summary>
        /// Order: platform pre-init, localization, settings, multi-channel manager, engine start,
        /// providers, devices, event subscriptions, provider settings, engine settings and codecs.
        /// IsStarted turns true only after all of it, and the method returns true whenever it
        /// finishes.
        /// </summary>
        bool Start()
        {
            Win32PlatformDependedCodeManager.PreInit();
            ServiceTools.Log("Strating");

            var culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // The parent culture gives the neutral language, e.g. a UI culture of en-US yields en.
            HistoryDownloaderTask.SetLocalization(culture.Parent.Name);

            GlobalCPC.IsWinCodecsMode = true;

            DirectEngineApiBackApiOwner back = new DirectEngineApiBackApiOwner();

            var logsFolder = Tools.MyFolders.GetLogsPath();
            var engineEventToCpcInterface = new DirectEngineAPI(back, logsFolder == null ? "" : logsFolder.GetPath(), CpcEnginesOptions.LogEnabled);

            // Replaces the platform API created in EnginePreinitialization, so the event
            // subscriptions below and their removal in StopProgDvbEngine use this instance.
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi = new EnginePlatformApiCPCImp(engineEventToCpcInterface);

            CpcEnginesOptions.LoadSettingsIfFirstTime(ServiceTools.UI_OsIni, ServiceTools.UI_CommonIni);

            var UserLocRegion = NetServiceLocalization.Win32GetLocalRegion();
            var UserLocLang = System.Threading.Thread.CurrentThread.CurrentUICulture.Parent.EnglishName;
            CPC.Loc.InitWithoutUIC(UserLocRegion, UserLocLang);

            // Installed before the engine starts; the service subclass creates no video, record or
            // PiP pages.
            MultiChannelManagerBase.g_MultiChannelManagerBase = new ServiceMultiChannelManager();
            MultiChannelManagerBase.g_MultiChannelManagerBase.InitEvents();
            StaticEngine.Start();
            ServiceTools.Log("after start");

            // Providers are set up before devices start and before the dynamic-URL handler is
            // attached, since that handler looks up providers.
            ProvidersEngine();
            TvSourcesManager._m.StartDevicesAndUpdateTuners();

            // These three subscriptions are undone in StopProgDvbEngine.
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.UpdateDynamicUrl_AddEvent(OnUpdateDynamicUrlProc);
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.RequestDownloadClipInPlaceOfRecord_AddEvent(OnRequestDownloadClipInPlaceOfRecord);
            StaticEngineEvents.UpdateRecordState_AddEvent(FromEngine_Record_UpdateStatus);

            TvSourcesManager._m.StartupInitSettingsAndUpdateProvidersIfNeed_FromStartApplication(new MyDialogOwner());

            global::ProvidersEngine.ProvidersEngineInterface.AfterInitOfUI();

            EnginesSettings.Load2(ServiceTools.UI_OsIni, ServiceTools.UI_CommonIni, "");
            CPC.Engines.Main.CreatePlaybackWayEngineIfNeedHelper(EPlaybackEngineType.ProgDVB, false);
            ProgDvbEngineSettings.ApplySettingsAndCodecs();

            _bIsStarted = true;
            ServiceTools.Log("Started");
            return true;
        }

        /// <summary>
        /// Configures the providers layer for the service: fixed application name, a channel list
        /// under the application data folder, dialog handlers that show nothing, log, data and root
        /// folders from ServiceTools, and pro mode; the task manager is started afterwards.
        /// </summary>
        private void ProvidersEngine()
        {
            GlobalCPC.ApplicationName = "ProgScheduler";//Allways
            InitParameters ip = new InitParameters();
            ip.ChannelList = new ChannelListService();
            ip.DialogsApi = new CServiceDialogsInterface();
            PEMain.st.g_bCommandLinePresent = true;
            ip.m_HistoryFileUri = "http://updates.example/history.txt";
            ip.LogsPath = NoPCL.API.Owner.Folder_FromPath(ServiceTools.GetLogsDirectoryPathAndRemeveOld(""));
            ip.ApplicationDataPath = NoPCL.API.Owner.Folder_FromPath(ServiceTools.GetApplicationDataPath());
            ip.ApplicationRootPath = NoPCL.API.Owner.Folder_FromPath(ServiceTools.GetMyRootPath());
            ip.ApplicationVersion = "1.0";
            ip.bIsProVersion = true;
            ip.LastVersionOnSiteCfgPrefix = "service";
            // The back API receives this instance, so provider callbacks can reach this manager.
            ProvidersEngineInterface.Init(ip, new ServiceBackApiImplementation(this), "");

            var tmsp = new TaskManagerStartParams { };
            TaskManager._m.Start(tmsp);
        }
        /// <summary>
        /// Only final updates, ended with success or with error, are handled. Both remove the
        /// session and notify the scheduler; a successful end also closes the graph once it holds
        /// no recording, and when no recording runs anywhere it performs Standby, WakeUp or
        /// Shutdown if the finish command asks for one.
        /// </summary>
        void FromEngine_Record_UpdateStatus(RecordProcessID id, ERecordUpdateType updateType, string fname, ESchedulerCommand finishComand)
        {
            if (!(updateType == ERecordUpdateType.EndedWithError || updateType == ERecordUpdateType.EndedWithSuccess))
                return;
            ServiceTools.Log("CGraphManager::FromEngine_Record_UpdateStatus- Complited");

            // The sessions manager goes first, so the status it sends to the UI no longer lists
            // this recording.
            _RecordSessionsManager.OnAfterStopRecord(id);
            SchedulerProcessor.AfterStopRecord(id, null);
            if (updateType == ERecordUpdateType.EndedWithSuccess)
            {
                var g = CPC.Engines.Main.GetGraph(id.GetGraphID());
                // A graph can carry several recordings; it is closed only after its last one ends.
                if (g != null && g.IsAnyRecordingInGraph() == false)
                {
                    g.Close();
                    // The power command is skipped while any other recording is still running, in
                    // any graph.
                    if (!RecordProcessID.IsAnyRecording())
                    {
                        // Nothing and any other value lead to no action.
                        switch (finishComand)
                        {
                            case ESchedulerCommand.Nothing:
                                break;
                            case ESchedulerCommand.Standby:
                            case ESchedulerCommand.WakeUp:
                            case ESchedulerCommand.Shutdown:
                                ServiceSchedulerManager.DoSystemCommands(finishComand);
                                break;
                            default:
                                break;
                        }
                    }
                }

            }
        }
        void OnRequestDownloadClipInPlaceOfRecord(GraphID gr, bool closeGraph)
        {
        }

        /// <summary>
        /// Engine callback for a graph that needs a fresh URL before opening a channel. When the
        /// channel list holds the channel, a clone of that entry replaces the incoming object; the
        /// graph is tuned again only if the provider reports success, and a channel with no
        /// provider is logged and ignored.
        /// </summary>
        void OnUpdateDynamicUrlProc(GraphID graphID, Channel ch)
        {
            var provider = ProvidersManager._m.FindProviderForDeviceID(ch.m_ID.m_DevID);
            if (provider == null)
            {
                ServiceTools.Log("OnUpdateDynamicUrl Error! No provider!");
                return;
            }

            var chInTree = ChannelList._m.FindChannel(ch.m_ID);
            if (chInTree != null)
                ch = chInTree.CloneMe();

            List<ProviderParams> pp = new List<ProviderParams>();
            pp = TvSourcesManager._m.FindSameDiseqTreeItems(provider, ch.m_ID);

            // The same time value goes both to the provider and to Engine_SetChannel.
            DateTime copyTime = ChannelTime.GetTimeForOtt();
            var chX = new GetUrlBaseParams(graphID, ch, chInTree, copyTime, EPlayerWay.Playback);
            var res = provider.UpdateDynamicUrlBeforeOpenChannel(chX, new GetUrlBaseCommandResultImpl(), true);
            if (res)
            {
                CPC.Engines.Main.Engines.Current.Engine_SetChannel(graphID, ch, pp, copyTime, ESetChildChannelMode.Auto, EPlayerWay.Playback);
            }
        }

        /// <summary>
        /// Tunes a graph to a channel by ID: finds the channel, the best-matching provider and the
        /// provider params that share its DiSEqC tree, builds a copy with an unpacked URL, lets the
        /// provider refresh the dynamic URL, then sets the channel on the current engine. Returns
        /// the engine's graph ID, or GraphID.Invalid() when no provider is found or the URL update
        /// fails.
        /// </summary>
        static internal GraphID SetCurrentChannel(GraphID graphID, ChannelID channelID, ESetChildChannelMode mode)
        {
            Channel ch = ChannelList._m.FindChannel(channelID);
            List<ProviderParams> pp = new List<ProviderParams>();
            Provider provider = null;
            if (ch != null)
            {
                provider = TvSourcesManager._m.FlexyFindProviderForChannelID(ch.m_ID, ch.m_TunerType, EObjectFindMode.EOFM_BestMatch);
                pp = TvSourcesManager._m.FindSameDiseqTreeItems(provider, ch.m_ID);
                // The log counts a null provider list as 0 providers.
                ServiceTools.Log(string.Format("Set channel {0}. {1} prividers", ch.m_Caption, pp == null ? 0 : pp.Count));
            }
            else
            {
                ServiceTools.Log("Channel not found!");
            }

            Channel copyCh = PackedUrlInfo.CopyOfChannelWithUnpackedUrl2(ch, pp);

            if (provider != null)
            {
                // DateTime.MinValue is passed as the time here, where OnUpdateDynamicUrlProc uses
                // the OTT time.
                var chX = new GetUrlBaseParams(graphID, copyCh, ch, DateTime.MinValue, EPlayerWay.Playback);
                var res = provider.UpdateDynamicUrlBeforeOpenChannel(chX, new GetUrlBaseCommandResultImpl());
                if (res)
                {
                    var nGraphID = CPC.Engines.Main.Engines.Current.Engine_SetChannel(graphID, copyCh, pp, DateTime.MinValue, mode, EPlayerWay.Playback);
                    // ChannelTime is told of the change only after the channel was set.
                    ChannelTime.OnChangeChannel(DateTime.MinValue);
                    return nGraphID;
                }
            }
            return GraphID.Invalid();
        }
    }

    /// <summary>
    /// Dialog callbacks for the providers layer with no UI: dialogs are not shown, yes/no dialogs
    /// return false, and a parent password request is answered at once.
    /// </summary>
    public class CServiceDialogsInterface : IDialogsInterface
    {
        public void ProviderPropertiesDlg(MyDialogOwner owner,
            Provider provider, DeviceID baseDeviceID, DialogResultAction result_action, string err)
        {
        }
        public bool ScannerReportDlg(MyDialogOwner parent, List<Channel> new_channel_list, List<Channel> old_channel_list)
        {
            return false;
        }
        public void LnbSettingDlg(MyDialogOwner owner, Lnb lnb, DialogResultAction result_action)
        {
        }
        public void
        DiseqPositionerDlg(MyDialogOwner owner, Positioner obj,
            DialogResultAction result_action)
        {
        }
        public void
        SwitchSettingsDlg(MyDialogOwner owner, Switch sw, DialogResultAction action)
        {
        }
        public void AskParentPasswordDlgIfNeed(MyDialogOwner owner, DialogResultAction result_action)
        {
            // Invokes the callback immediately with false instead of prompting.
            result_action.Action(false);
        }
        public bool ChannelListPropertiesDlg(MyDialogOwner parent, ChannelTree tree, bool new_form)
        {
            return false;
        }
    }

    /// <summary>
    /// Channel list kept at the default channels path under the service's application data folder.
    /// </summary>
    public class ChannelListService : ChannelList
    {
        internal ChannelListService() : base(ChannelList.GetDefaultChannelsPath2(ServiceTools.GetApplicationDataPathFolder()))
        {
        }
    }
}

/*
 * Answers the provider engine's callbacks for a service that has no UI. Most dialog, beep and scan
 * callbacks do nothing or return fixed values. Device start and listing go to the global default
 * engine platform API. Stopping and refreshing the current channel go through the static
 * EngineAndProvidersManager.SetCurrentChannel and are skipped while any recording runs. Record
 * folders come from EnginesSettings.Record.
 */
using NoPCL;
using CPC.Engines;
using CPC.Engines.Settings;
using System.Collections.Generic;
using System;
using BaseTypes;
using EngineWrapper;
using Providers;
using System.Text;
using BaseEngine;
using Providers.Devices.NetProviders;
using ProvidersEngine;
using Providers.Devices;
using ChList;
using Providers.Xml;
using CommonWin32;

namespace NetSchedulerService
{
  class ServiceBackApiImplementation : IProviderEngineBackApi
  {
    EngineAndProvidersManager _EngineAndProvidersManager;
    internal ServiceBackApiImplementation(EngineAndProvidersManager p)
    {
      _EngineAndProvidersManager = p;
    }

    /// <summary>
    /// Fixed, whatever the system culture.
    /// </summary>
    public string Get2CharsIDOfLocalization()
    {
      return "en";
    }

    public void ErrorBeep()
    {
    }
    public void ActionList_ClipDownloadDialog(string url) 
    {
    }


    public void StartNotNetworkDevices(List<BaseEngine.DeviceInfo.DevDllNameID> list)
    {
      CPC.Engines.ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.StartDevices(list);
    }
    public List<BaseEngine.DeviceInfo.DeviceInfo> GetNotNetworkDeviceList(bool onlyStarted)
    {
      // Maps the flag onto the module list filter: started modules only, or all of them.
      return CPC.Engines.ProgEngine.EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi.GetNotNetDevices(onlyStarted ? BaseEngine.EModuleListType.OnlyStarted : BaseEngine.EModuleListType.All);
    }
    public BaseEngine.AdditionStreamUrlCollection GetAdditionStreamUrlCollection(GraphID id)
    {
      // Returns null when no graph has this id.
      BaseEngine.Graph graph = EngineWrapper.ProgEngineWrapper.Owner.FindGraphByID(id);
      if (graph == null)
        return null;
      return graph.GetSubChannels();
    }
    public void AddCustomMetaProviders(List<MetaProvider> list)
    {
    }
    public void GetForcedDevices(List<DeviceIDWT> forceEnabledList)
    {
    }

    public Channel GetCurrentChannel()
    {
      return BaseEngine.CurrentGraph.GetCurrentChannel();
    }

    public bool SetChannelOrFile(Node node, bool customChannel)
    {
      // Always false; this implementation never switches a channel or file here.
      return false;
    }

    public void StopCurrentChannel()
    {
      // Leaves the current channel untouched while any recording is active.
      if (RecordProcessID.IsAnyRecording())
        return;
      // A default ChannelID on the current graph is how a stop is requested.
      EngineAndProvidersManager.SetCurrentChannel(GraphID.Current(), new ChannelID(), ESetChildChannelMode._dUndefMode);
    }

    public void RefreshCurrentChannel()
    {
      if (RecordProcessID.IsAnyRecording())
        return;
      Channel currCh = BaseEngine.CurrentGraph.GetCurrentChannel();
      if (currCh != null)
        EngineAndProvidersManager.SetCurrentChannel(GraphID.Current(), currCh.m_ID, ESetChildChannelMode._dUndefMode);
    }

    public void DoScanProviders(List<Provider> providers)
    {
    }

    public bool ShowScanAfterUpdateDialog(string text)
    {
      return false;
    }
    public void ShowErrorMessageBox(string text)
    {
      // With no UI, the text goes only to the service log.
      ServiceTools.Log("ErrorMessageBox: " + text);
    }
    public void ShowOptionsAfterErro(EOptionsPages page)
    {
    }
    public void AsyncShowProviderLoginErrorMessageBox(Provider prov)
    {
    }

    public Encoding Win_GetTextFileEncoding(string fname)
    {
      // Always UTF-8; the file is not inspected.
      return System.Text.Encoding.UTF8;
    }
    public Encoding Win_GetBytesArrayEncoding(byte[] block, Encoding defEncoding)
    {
      return defEncoding;
    }

    public List<string> GetRecordDirectores()
    {
      List<string> list = new List<string>();
      CPC.Engines.RecordSettings setting = EnginesSettings.Record;
      // The main folder comes first, then the second one; empty settings are skipped, so the list
      // has zero to two entries.
      if (!string.IsNullOrEmpty(setting.m_Folder))
        list.Add(setting.m_Folder);
      if (!string.IsNullOrEmpty(setting.m_SecondFolder))
        list.Add(setting.m_SecondFolder);
      return list;
    }
    public PclFolder GetRecordDirectoryAndAsk()
    {
      var dirs = GetRecordDirectores();
      // With no folders set, returns an empty folder; otherwise the first entry, which is the main
      // folder when it is set.
      if (dirs.Count <= 0)
        return API.Owner.Folder_Empty();
      return API.Owner.Folder_FromPath(dirs[0]);
    }

    public ProxyParams GetProxyParams(bool forInternet)
    {
      // Null means no proxy parameters are supplied.
      return null;
    }

    public Dictionary<string, string> GetMediaStoreApiFiles()
    {
      return new Dictionary<string, string>();
    }

    public bool IsWiFiOrCable()
    {
      // Always reports a Wi-Fi or cable connection.
      return true;
    }
  }
}

using System.Text;

using CPC.Lib;
using CPC.Lib.Helpers;
using CPC.Lib.Text;
using CPC.BaseTypes;
using CPC.StorageApiDBTypes;

using CPC.Engines.ProgEngine;

using CPC.LIBDTVDisc.Scan;
using CPC.LIBDTVDisc.Base;
using CPC.LIBDTVDisc.Structures;




namespace Win32PlatformDependedCode
{
  class Win32PlatformDeviceInfo : CPC.PlatformDepended.IPlatformDeviceInfo
  {
    public override bool IsAc3PossibleForProgEngine()
    {
      return true;
    }

    public override ECodecPossible GetCodecsPossible()
    {
      // Reports H.264 as the only possible codec.
      return ECodecPossible.ECP_264;
    }




    public override string GetDeviceModelID()
    {
      // Fixed model identifier shared by every Windows device.
      return "win";
    }

    /// <summary>
    /// Adds nothing to the builder, whatever verbose is.
    /// </summary>
    public override void AddOSInfo(StringBuilder sb, bool verbose)
    {

    }


  }
}

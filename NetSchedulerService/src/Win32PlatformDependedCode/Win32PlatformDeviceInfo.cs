/*
 * Reports fixed Windows device capabilities: AC3 always allowed for the prog engine, H264 as the
 * codec flag, and the model ID "win".
 */
using System.Text;


using CPC.Engines.ProgEngine;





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
      return ECodecPossible.H264_CODEC_POSSIBLE;
    }




    public override string GetDeviceModelID()
    {
      return "win";
    }

    /// <summary>
    /// Appends nothing to sb, whatever verbose is.
    /// </summary>
    public override void AddOSInfo(StringBuilder sb, bool verbose)
    {

    }


  }
}

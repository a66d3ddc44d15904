using System;
using CPC.Engines;
using UIC.Actions.Items;

namespace UIC.Actions
{
    /// <summary>
    /// The actions the keys and buttons give.
    /// </summary>
    public enum EAction { VolumeUp, VolumeDown, SwitchAudioMute, ZoomIn, ZoomOut }

    /// <summary>
    /// Runs the actions; Executed tells the OSD, so the panel that shows the value follows.
    /// </summary>
    public class ActionsManager
    {
        public static readonly ActionsManager _m = new ActionsManager();

        public event Action<EAction> Executed;

        public void Execute(EAction a)
        {
            switch (a)
            {
                case EAction.VolumeUp:
                    VolumeDown.SetVolume(VolumeDown.GetVolume() + VolumeDown.VOLUME_STEP);
                    break;
                case EAction.VolumeDown:
                    VolumeDown.SetVolume(VolumeDown.GetVolume() - VolumeDown.VOLUME_STEP);
                    break;
                case EAction.SwitchAudioMute:
                    Audio.SetMute(!Audio.IsMute());
                    break;
                case EAction.ZoomIn:
                    ZoomIn.SetZoom(ZoomIn.GetZoom() + ZoomIn.ZOOM_STEP);
                    break;
                case EAction.ZoomOut:
                    ZoomIn.SetZoom(ZoomIn.GetZoom() - ZoomIn.ZOOM_STEP);
                    break;
            }
            Executed?.Invoke(a);
        }
    }
}

using System;
using CPC.Engines.ProgEngine;

namespace CPC.Engines
{
    /// <summary>
    /// The engine's sound: volume 0..100 and mute. Changes are told through OnVolumeChanged.
    /// </summary>
    public static class Audio
    {
        /// <summary>
        /// External: the sound is set outside the program, so it shows no volume control.
        /// </summary>
        public enum EControlType { Engine, External }

        public static EControlType ControlType = EControlType.Engine;
        public static event Action OnVolumeChanged;

        static IDirectEngineApi Api
        {
            get { return EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi == null ? null : EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._Api; }
        }

        public static int GetVolume()
        {
            return Api == null ? 0 : Api.GetVolume();
        }

        public static void SetVolume(int volume)
        {
            if (Api == null)
                return;
            Api.SetVolume(Math.Max(0, Math.Min(100, volume)));
            OnVolumeChanged?.Invoke();
        }

        public static bool IsMute()
        {
            return Api != null && Api.GetMute();
        }

        public static void SetMute(bool mute)
        {
            if (Api == null)
                return;
            Api.SetMute(mute);
            OnVolumeChanged?.Invoke();
        }
    }
}

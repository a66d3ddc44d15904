using System.Collections.Generic;
using CPC.Engines.ProgEngine;

namespace BaseEngine
{
    /// <summary>
    /// A preset of the equalizer.
    /// </summary>
    public class EqPreset
    {
        public short ID;
        public string Name;
    }

    /// <summary>
    /// The engine's equalizer: its bands, their values and the presets.
    /// </summary>
    public interface IEqualizerImplementation
    {
        List<int> GetBandsFreq();
        List<short> GetBandsValues(out short min, out short max);
        void SetBand(short index, short value);
        List<EqPreset> GetPressets(out short selected);
        void SetPreset(short id);
        /// <summary>
        /// The name of the preset in use; the user's own values are named userName and nUser is
        /// their ID.
        /// </summary>
        string GetCurrentPreset(out short nUser, string userName);
        /// <summary>
        /// The "none" preset is on: the sound goes unchanged.
        /// </summary>
        bool IsEqualizerNone();
    }

    /// <summary>
    /// The equalizer of the native engine.
    /// </summary>
    public class EngineEqualizer : IEqualizerImplementation
    {
        public const short USER_PRESET = -1, NONE_PRESET = 0;
        readonly IDirectEngineApi _Api;

        public EngineEqualizer(IDirectEngineApi api)
        {
            _Api = api;
        }

        public List<int> GetBandsFreq() { return _Api.EqGetBandsFreq(); }
        public List<short> GetBandsValues(out short min, out short max) { return _Api.EqGetBandsValues(out min, out max); }
        public void SetBand(short index, short value) { _Api.EqSetBand(index, value); }
        public void SetPreset(short id) { _Api.EqSetPreset(id); }

        public List<EqPreset> GetPressets(out short selected)
        {
            selected = _Api.EqGetPreset();
            var l = new List<EqPreset>();
            foreach (var p in _Api.EqGetPresets())
                l.Add(new EqPreset() { ID = p.Key, Name = p.Value });
            return l;
        }

        public string GetCurrentPreset(out short nUser, string userName)
        {
            nUser = USER_PRESET;
            short id = _Api.EqGetPreset();
            if (id == USER_PRESET)
                return userName;
            foreach (var p in _Api.EqGetPresets())
                if (p.Key == id)
                    return p.Value;
            return userName;
        }

        public bool IsEqualizerNone()
        {
            return _Api.EqGetPreset() == NONE_PRESET;
        }
    }

    /// <summary>
    /// How the playback of the current graph goes.
    /// </summary>
    public enum ENetworkConnectionStatus { NONE, CONNECTING, BUFFERING, PLAYBACK_PLAY, PLAYBACK_PAUSE, ERROR }
}

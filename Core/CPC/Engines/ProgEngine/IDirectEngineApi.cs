using System;
using System.Collections.Generic;

namespace CPC.Engines.ProgEngine
{
    /// <summary>
    /// The native engine's calls. Graphs and recordings are numbers; 0 is none.
    /// </summary>
    public interface IDirectEngineApi
    {
        IEngineOsWrapper OsWrapper { get; }
        /// <summary>
        /// (graph, recording, ERecordStatus value, file name, finish command) when a recording
        /// starts or ends.
        /// </summary>
        event Action<int, int, int, string, int> OnRecordState;
        /// <summary>
        /// (graph, text) when the graph's subtitle line changes; empty when none shows.
        /// </summary>
        event Action<int, string> OnSubtitle;
        /// <summary>
        /// (graph, ENetworkConnectionStatus value, error text) when the graph's playback state
        /// changes, as when its start fails.
        /// </summary>
        event Action<int, int, string> OnStatus;

        bool Preinit(string configPath, bool bNoGraphMode, bool bServiceMode, string logPath, int logMode, ref string err);
        void Start();
        void Stop();
        void SetCodecs(int codecs);
        void StartDevices(List<string> dllNames);
        List<string> GetDevices(bool onlyStarted);
        int GetTunerState(string devName);
        int OpenGraph();
        void CloseGraph(int graph);
        bool SetChannel(int graph, string url);
        int StartRecord(int graph, string fname, TimeSpan duration, int finishCommand);
        int GetRecordState(int recID);
        /// <summary>
        /// Whether the graph, or with -1 any graph, records.
        /// </summary>
        bool IsRecording(int graph);
        /// <summary>
        /// The sound's volume, 0..100, and mute.
        /// </summary>
        int GetVolume();
        void SetVolume(int volume);
        bool GetMute();
        void SetMute(bool mute);
        /// <summary>
        /// The picture's zoom in percent; 100 is the picture's own size.
        /// </summary>
        int GetZoom();
        void SetZoom(int percent);
        /// <summary>
        /// The size of the graph's picture; false while it has none.
        /// </summary>
        bool GetVideoSize(int graph, out int width, out int height);
        /// <summary>
        /// The graph's timeshift buffer, from its channel's start to now, and the play position in
        /// it; false while it has none.
        /// </summary>
        bool GetTimeShift(int graph, out DateTime utcBegin, out DateTime utcEnd, out DateTime utcPosition);
        /// <summary>
        /// Moves the graph's play position within its buffer.
        /// </summary>
        void SeekTimeShift(int graph, DateTime utcPosition);
        /// <summary>
        /// The equalizer: band frequencies (Hz) and values within min..max; presets by ID with
        /// their names and values; -1 is the user's own values.
        /// </summary>
        List<int> EqGetBandsFreq();
        List<short> EqGetBandsValues(out short min, out short max);
        void EqSetBand(short index, short value);
        List<KeyValuePair<short, string>> EqGetPresets();
        short EqGetPreset();
        void EqSetPreset(short id);
        /// <summary>
        /// The spectrum of the sound, one level 0..1 a band, while it is on.
        /// </summary>
        void SetSpectrum(bool enable);
        float[] GetSpectrum();
    }

    public interface IEngineOsWrapper
    {
        void EnAPI_EnableLog(string path, int enable);
        /// <summary>
        /// The size of the window the video is shown in, in pixels.
        /// </summary>
        void EnAPI_SetDisplaySize(int width, int height);
    }
}

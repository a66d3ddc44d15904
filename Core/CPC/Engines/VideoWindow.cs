using BaseEngine;
using BaseTypes;

namespace CPC.Engines
{
    /// <summary>
    /// The main video window: the ratio, letterbox and zoom the controls set.
    /// </summary>
    public interface IVideoWindow
    {
        void IVideoWindow_SetRatioManual(Ratio ratio);
        void IVideoWindow_LetterBox(ELetterBox lb);
        Ratio IVideoWindow_GetRatio();
        void IVideoWindow_SetZoom(int percent);
        int IVideoWindow_GetZoom();
    }

    /// <summary>
    /// A panel that shows a graph's video: the engine connects it to its picture.
    /// </summary>
    public interface IVideoPanelOfPlayer
    {
        void IVideoPanelOfPlayer_OnPlayerEngineConnect(EVideoPanelOfPlayerType type, IMySurfaceEvents receiver);
        void IVideoPanelOfPlayer_OnPlayerEngineDisconnect();
        void IVideoPanelOfPlayer_OnPlayerEngineConnect_AddView(object formsView, IMyLayoutInterface api);
        void IVideoPanelOfPlayer_OnPlayerEngineDisconnect_RemoveView(object formsView);
        void IVideoPanelOfPlayer_RequestRecreateOfSurface();
        MySurfaceWrapper IVideoPanelOfPlayer_RequestResendOfSurface();
    }

    /// <summary>
    /// The engine's calls for the graphs the screens act on.
    /// </summary>
    public abstract class IEnginePlatformApi
    {
        public static IEnginePlatformApi g_EnginePlatformApi;

        public abstract void EnAPI_Graph_Select(GraphID id);
        public abstract void EnAPI_Graph_Close(GraphID id);
    }
}

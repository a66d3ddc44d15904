using BaseTypes;

namespace BaseEngine
{
    /// <summary>
    /// What kind of surface the engine draws the video on.
    /// </summary>
    public enum EVideoPanelOfPlayerType { Any, View, Surface }

    /// <summary>
    /// The engine's side of a video surface: it hears when the surface goes and when the first
    /// picture may show.
    /// </summary>
    public interface IMySurfaceEvents
    {
        void ISourceEvents_Destroy();
        /// <summary>
        /// The engine wants a new surface at each connect.
        /// </summary>
        bool ISourceEvents_IsRecreateSurfaceEveryTime();
        void ISourceEvents_PossibleFirstFrame();
    }

    /// <summary>
    /// A native surface handed to the engine.
    /// </summary>
    public class MySurfaceWrapper
    {
        public readonly object NativeSurface;

        public MySurfaceWrapper(object nativeSurface)
        {
            NativeSurface = nativeSurface;
        }
    }

    /// <summary>
    /// Where the picture goes inside its panel, in pixels: size, offset, zoom and ratio.
    /// </summary>
    public class MyLayoutInterfaceLayoutParams
    {
        public int Left, Top, Width, Height;
        public float UiZoom = 1;
        public float ChannelZoom = 1;
        public bool bFocrceUpdate;
        public bool bNeedToForegroundInWPF;
        public Ratio Ratio;
        public int ShiftX, ShiftY;
    }

    /// <summary>
    /// A surface's layout calls.
    /// </summary>
    public interface IMyLayoutInterface
    {
        void MyLayout2(MyLayoutInterfaceLayoutParams p);
        IMySurfaceEvents GetMySurfaceEventsReceiver();
        void SetMySurfaceEventsReceiver(IMySurfaceEvents receiver);
        void BeforeDestroy();
        EVideoPanelOfPlayerType GetSurfaceType();
    }

    /// <summary>
    /// A playback engine as the screens see it: its graphs.
    /// </summary>
    public interface IBaseEngine
    {
        /// <summary>
        /// The graph, or the current one when the ID names none.
        /// </summary>
        Graph Engine_GetGraphOrCurrent(GraphID id);
    }
}

using System;
using BaseEngine;
using PriroRel.FtvAppWindows;
using Xamarin.Forms;

namespace PriroRel.MyViews
{
    /// <summary>
    /// A view that holds the platform's native video surface.
    /// </summary>
    interface INativeSurfaceView
    {
        void SoftRecreate();
        MySurfaceWrapper ResendOfSurface();
        /// <summary>
        /// Called once the native surface exists; only then GetAPI answers.
        /// </summary>
        void SetAfterCreateSurface(EventHandler h);
        IMyLayoutInterface GetAPI();
        void SetGraphID(GraphID id);
        void SetAppWindowForms(AppWindowForms w);
        void DestoryOldSurface(bool bKeepView);
        void UpdatePipstate(bool fullscreen);
        /// <summary>
        /// While set, a move to another parent keeps the native surface.
        /// </summary>
        void SetChaningParentMode(bool b);
    }

    /// <summary>
    /// The video surface view. Its native surface is made when the view first gets a size; the
    /// picture's place inside it is what the layout calls give.
    /// </summary>
    class NativeSurfaceView : ContentView, INativeSurfaceView
    {
        EventHandler _AfterCreateSurface;
        SurfaceApi _Api;
        GraphID _GraphID = GraphID.Invalid();
        AppWindowForms _AppWindow;
        bool _bChangingParent;
        int _SurfaceNumber;

        public bool IsFullscreen { get; private set; } = true;

        public NativeSurfaceView()
        {
            InputTransparent = true;
            SizeChanged += (s, e) =>
            {
                if (_Api == null && Width > 0 && Height > 0)
                    CreateSurface();
            };
        }

        public GraphID GraphID
        {
            get { return _GraphID; }
        }

        void CreateSurface()
        {
            _Api = new SurfaceApi(this, ++_SurfaceNumber);
            _AfterCreateSurface?.Invoke(this, EventArgs.Empty);
        }

        public void SetAfterCreateSurface(EventHandler h)
        {
            _AfterCreateSurface = h;
            if (_Api != null)
                h?.Invoke(this, EventArgs.Empty);
        }

        public IMyLayoutInterface GetAPI()
        {
            return _Api;
        }

        /// <summary>
        /// A new native surface replaces the old one; the receiver hears the old one go.
        /// </summary>
        public void SoftRecreate()
        {
            var receiver = _Api?.GetMySurfaceEventsReceiver();
            if (_Api != null)
                receiver?.ISourceEvents_Destroy();
            CreateSurface();
            _Api.SetMySurfaceEventsReceiver(receiver);
        }

        public MySurfaceWrapper ResendOfSurface()
        {
            return _Api == null ? null : new MySurfaceWrapper(_Api);
        }

        public void SetGraphID(GraphID id)
        {
            _GraphID = id;
        }

        public void SetAppWindowForms(AppWindowForms w)
        {
            _AppWindow = w;
        }

        public void DestoryOldSurface(bool bKeepView)
        {
            if (_Api != null)
                _Api.GetMySurfaceEventsReceiver()?.ISourceEvents_Destroy();
            _Api = null;
            if (!bKeepView && !_bChangingParent)
                new ViewContainer(this).OnDestroy();
        }

        public void UpdatePipstate(bool fullscreen)
        {
            IsFullscreen = fullscreen;
        }

        public void SetChaningParentMode(bool b)
        {
            _bChangingParent = b;
        }

        /// <summary>
        /// The native surface's layout calls: the last picture place is kept.
        /// </summary>
        internal class SurfaceApi : IMyLayoutInterface
        {
            readonly NativeSurfaceView _View;
            IMySurfaceEvents _Receiver;
            public readonly int Number;
            public MyLayoutInterfaceLayoutParams LastLayout;

            public SurfaceApi(NativeSurfaceView v, int number)
            {
                _View = v;
                Number = number;
            }

            public void MyLayout2(MyLayoutInterfaceLayoutParams p)
            {
                LastLayout = p;
            }

            public IMySurfaceEvents GetMySurfaceEventsReceiver()
            {
                return _Receiver;
            }

            public void SetMySurfaceEventsReceiver(IMySurfaceEvents receiver)
            {
                _Receiver = receiver;
            }

            public void BeforeDestroy()
            {
                _Receiver = null;
            }

            public EVideoPanelOfPlayerType GetSurfaceType()
            {
                return EVideoPanelOfPlayerType.View;
            }
        }
    }

    /// <summary>
    /// The subtitle text over the video; hidden while there is none.
    /// </summary>
    class SubtitlesView : Label
    {
        public SubtitlesView()
        {
            HorizontalTextAlignment = TextAlignment.Center;
            VerticalTextAlignment = TextAlignment.End;
            InputTransparent = true;
            IsVisible = false;
        }

        public void SetSubtitle(string text)
        {
            Text = text;
            IsVisible = !string.IsNullOrEmpty(text);
        }
    }
}

using BaseEngine;
using BaseTypes;
using CPC.Engines.ProgEngine;
using PriroRel.MyViews;
using ProgSharedRes;
using Xamarin.Forms;

namespace PriroRel.PlaybackUI
{
    /// <summary>
    /// The picture's ratio: the video's own, or the one chosen with the buttons until the channel
    /// changes, and the letterbox zoom.
    /// </summary>
    class CurrentRatioStorage
    {
        public enum ERatioSource { FromVideo, FromUIButtons }

        Ratio _VideoRatio;
        Ratio _ManualRatio;
        ELetterBox _LetterBox = ELetterBox.None;

        public Ratio Ratio
        {
            get { return _ManualRatio.X != 0 && _ManualRatio.Y != 0 ? _ManualRatio : _VideoRatio; }
        }

        /// <summary>
        /// X/Y; negative stretches to the panel; 0 when not known.
        /// </summary>
        public double Value
        {
            get { return Ratio.Value; }
        }

        public void SetFromERatio2(Ratio r, ERatioSource src)
        {
            if (src == ERatioSource.FromUIButtons)
                _ManualRatio = r;
            else
                _VideoRatio = r;
        }

        public void SetChannelLetterBox(ELetterBox lb)
        {
            _LetterBox = lb;
        }

        /// <summary>
        /// A letterboxed 4:3 picture is zoomed so its bars go: 14:9 by 7/6, 16:9 by 4/3.
        /// </summary>
        public float CalculAddZoomFromLetterBox()
        {
            switch (_LetterBox)
            {
                case ELetterBox.LB_14_9: return 7f / 6f;
                case ELetterBox.LB_16_9: return 4f / 3f;
                default: return 1;
            }
        }

        /// <summary>
        /// A new channel starts without the chosen ratio and letterbox.
        /// </summary>
        public void OnSetChannel(Channel ch)
        {
            _ManualRatio = new Ratio();
            _LetterBox = ELetterBox.None;
        }
    }

    /// <summary>
    /// A black cover over the picture from a channel switch until the new channel renders.
    /// </summary>
    class HidePrevChannelPictureManager
    {
        readonly BoxView _Cover = new BoxView { Color = MyColors.Black, InputTransparent = true, IsVisible = false };

        public HidePrevChannelPictureManager(out View backView)
        {
            backView = _Cover;
        }

        public bool IsCovering
        {
            get { return _Cover.IsVisible; }
        }

        public void OnSetChannel()
        {
            _Cover.IsVisible = true;
        }

        public void OnInitPlayer()
        {
            _Cover.IsVisible = false;
        }

        public void Destroy()
        {
            _Cover.IsVisible = false;
        }
    }

    /// <summary>
    /// The subtitles of a graph over its video: the engine's line of the graph.
    /// </summary>
    class SubtitlesPanelOverVideo
    {
        readonly SubtitlesView _View = new SubtitlesView();
        GraphID _GraphID;

        public SubtitlesPanelOverVideo(out View backView, GraphID graphID)
        {
            backView = _View;
            _GraphID = graphID;
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.Subtitle_AddEvent(OnSubtitle);
        }

        void OnSubtitle(GraphID graphID, string text)
        {
            if (graphID.m_ID == _GraphID.Resolve().m_ID)
                _View.SetSubtitle(text);
        }

        public GraphID GraphID
        {
            get { return _GraphID; }
        }

        /// <summary>
        /// Another graph's subtitles: the old text goes.
        /// </summary>
        public void OnCurrentGraphChanged(GraphID graphID)
        {
            _GraphID = graphID;
            _View.SetSubtitle(null);
        }

        public void OnDestroy()
        {
            EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi._BackApi.Subtitle_RemoveEvent(OnSubtitle);
            _View.SetSubtitle(null);
        }
    }
}

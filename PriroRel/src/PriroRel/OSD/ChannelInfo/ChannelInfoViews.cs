/*
 * Builds the channel-info overlay's Xamarin.Forms views and the small models that fill parts of
 * them. ChannelInfoViews creates the labels, the progress bar and the "Try again" button, then
 * arranges them in Root as the logo, a main column and a right panel. ChannelInfoZones holds the
 * slots that other code fills. InfoLabel hides itself while its text is empty or while it is
 * forced hidden. The logo, indicator and record models each read the current channel or graph when
 * called and write to their view. The record model also keeps the file name from the engine's
 * record events and unsubscribes in OnDestroy.
 */
using System;
using System.IO;
using BaseEngine;
using BaseTypes;
using ChList;
using CPC.Engines;
using CPC.PlatformDepended;
using EPG;
using EPG.Data;
using PriroRel.Code;
using PriroRel.MyViews;
using ProgSharedRes;
using UIC;
using UIC.AppWindows;
using UIC.OSD.ChannelInfo;
using Xamarin.Forms;

namespace PriroRel.OSD.ChannelInfo
{
    /// <summary>
    /// A text of the channel info that hides while it is empty, or while bForceHide is set.
    /// </summary>
    class InfoLabel : Label
    {
        /// <summary>
        /// Kept apart from IsVisible so that a later text cannot show a label that is forced
        /// hidden; both setters combine this flag with the text.
        /// </summary>
        bool _bForceHide;

        public InfoLabel(double fontSize, Color color)
        {
            FontSize = fontSize;
            TextColor = color;
            LineBreakMode = LineBreakMode.TailTruncation;
        }

        public bool bForceHide
        {
            get { return _bForceHide; }
            // Setting it back to false shows the label again only when it already holds text.
            set { _bForceHide = value; IsVisible = !value && !string.IsNullOrEmpty(Text); }
        }

        public void SetTextAndHideIfEmpty(string s)
        {
            Text = s;
            // Example: with _bForceHide false, null or "" hides the label and "ABC" shows it.
            IsVisible = !_bForceHide && !string.IsNullOrEmpty(s);
        }

        /// <summary>
        /// The host shows the whole text as the tooltip of a cut one.
        /// </summary>
        public void SetTextAndToolTipAndHideIfEmpty(string s)
        {
            SetTextAndHideIfEmpty(s);
            // The whole string is stored on the label even when the label hides because the string
            // is empty.
            ToolTipProperties.SetText(this, s);
        }
    }

    static class ToolTipProperties
    {
        /// <summary>
        /// An attached property with a null default, so it can be set on any BindableObject, not
        /// only an InfoLabel.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.CreateAttached("Text", typeof(string), typeof(ToolTipProperties), null);

        public static void SetText(BindableObject o, string s)
        {
            o.SetValue(TextProperty, s);
        }
    }

    /// <summary>
    /// The part of the current event that has passed, in percent.
    /// </summary>
    class EpgProgressBar : ProgressBar
    {
        public int Value100
        {
            // Progress runs from 0 to 1, so a Progress of 0.456 reads back as 46.
            get { return (int)Math.Round(Progress * 100); }
            // Clamped to 0..100 before scaling: 150 becomes 1.0 and -5 becomes 0.
            set { Progress = Math.Max(0, Math.Min(100, value)) / 100.0; }
        }
    }

    /// <summary>
    /// The network state of the playback; it hides while there is an error.
    /// </summary>
    class TrafficChart : Label
    {
        /// <summary>
        /// Font and color are set here and not in a constructor, so they stay at their defaults
        /// until this is called.
        /// </summary>
        public void AdditionCreateInUiThread()
        {
            FontSize = Dimentions.Font_Small;
            TextColor = MyColors.SecondColor;
        }

        public void OnError(bool error)
        {
            // Visible exactly while there is no error; nothing else changes visibility here.
            IsVisible = !error;
        }

        public void OnDestroy()
        {
        }
    }

    /// <summary>
    /// The places of the channel info: the logo, the indicators, the timeshift bar, and the next
    /// events on the right.
    /// </summary>
    class ChannelInfoZones
    {
        public readonly Image LogoView = new Image() { WidthRequest = 64, HeightRequest = 48 };
        public readonly StackLayout IndicatorsZone = new StackLayout() { Orientation = StackOrientation.Horizontal };
        public readonly StackLayout TimeshiftPanelZone = new StackLayout();
        public readonly StackLayout RightPanel = new StackLayout();
        public readonly InfoLabel CaptionLabel;
        /// <summary>
        /// Backing field for bLongCaptionMode; only that setter changes the caption's font.
        /// </summary>
        bool _bLongCaptionMode;

        public ChannelInfoZones(InfoLabel caption)
        {
            CaptionLabel = caption;
        }

        /// <summary>
        /// A long channel name takes a line of its own, in a smaller font.
        /// </summary>
        public bool bLongCaptionMode
        {
            get { return _bLongCaptionMode; }
            // False restores ExtraLarge, the size the caption label is built with in
            // ChannelInfoViews.
            set { _bLongCaptionMode = value; CaptionLabel.FontSize = value ? Dimentions.Font_Medium : Dimentions.Font_ExtraLarge; }
        }

        public bool bRightPanelVisible
        {
            // Reads and writes the panel's own IsVisible, so no separate flag can drift from it.
            get { return RightPanel.IsVisible; }
            set { RightPanel.IsVisible = value; }
        }
    }

    /// <summary>
    /// The views of the channel info over the video: the channel, its state lines, the current
    /// event with its progress, the next events, and "Try again" after an error.
    /// </summary>
    class ChannelInfoViews
    {
        public readonly AppWindow OwnerAppWindow;
        public readonly ChannelInfoZones Zones;
        /// <summary>
        /// Also passed in as Zones.CaptionLabel, so bLongCaptionMode resizes this same label.
        /// </summary>
        public readonly InfoLabel _ChannelCaptionText = new InfoLabel(Dimentions.Font_ExtraLarge, MyColors.MainColor);
        public readonly InfoLabel _TransponderText = new InfoLabel(Dimentions.Font_Small, MyColors.SecondColor);
        public readonly InfoLabel _ChFormatOrErrorText = new InfoLabel(Dimentions.Font_Small, MyColors.MainColor);
        public readonly InfoLabel _NetworkStateOrHintText = new InfoLabel(Dimentions.Font_Small, MyColors.SecondColor);
        public readonly InfoLabel _CurrentEpgCaption = new InfoLabel(Dimentions.Font_Medium, MyColors.MainColor);
        public readonly InfoLabel _CurrentEpgDescription = new InfoLabel(Dimentions.Font_Small, MyColors.SecondColor);
        public readonly InfoLabel _NextEpgCaption = new InfoLabel(Dimentions.Font_Small, MyColors.MainColor);
        public readonly InfoLabel _NextAfterNextEpgCaption = new InfoLabel(Dimentions.Font_Small, MyColors.MainColor);
        public readonly EpgProgressBar _CurrentEpgProgressBar = new EpgProgressBar() { ProgressColor = MyColors.MainColor, HorizontalOptions = LayoutOptions.FillAndExpand };
        public readonly InfoLabel _EpgDurationLeftTextView = new InfoLabel(Dimentions.Font_Small, MyColors.SecondColor);
        public readonly StackLayout _EpgDurationFrame = new StackLayout() { Orientation = StackOrientation.Horizontal };
        public readonly TrafficChart _TrafficChart = new TrafficChart();
        public readonly TextButtonView _TryAgainButton = new TextButtonView() { IsVisible = false };
        public readonly StackLayout Root = new StackLayout() { Orientation = StackOrientation.Horizontal };

        public ChannelInfoViews(AppWindow wnd)
        {
            OwnerAppWindow = wnd;
            // Zones must exist before the Children.Add calls below use its layouts.
            Zones = new ChannelInfoZones(_ChannelCaptionText);
            _TryAgainButton.Text = CPC.Loc.g.GetString("Try again");
            _TryAgainButton._FormsMyControlHelper.Click += UIC.Helpers.ShortFunctions.DoTryChannelAgain;
            _EpgDurationFrame.Children.Add(_CurrentEpgProgressBar);
            _EpgDurationFrame.Children.Add(_EpgDurationLeftTextView);
            // The order of the Add calls is the top-to-bottom order of the column, and Spacing 0
            // packs the lines together.
            var main = new StackLayout() { Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand };
            main.Children.Add(_ChannelCaptionText);
            main.Children.Add(Zones.IndicatorsZone);
            main.Children.Add(_TransponderText);
            main.Children.Add(_ChFormatOrErrorText);
            main.Children.Add(_NetworkStateOrHintText);
            main.Children.Add(_TryAgainButton);
            main.Children.Add(_CurrentEpgCaption);
            main.Children.Add(_EpgDurationFrame);
            main.Children.Add(_CurrentEpgDescription);
            main.Children.Add(Zones.TimeshiftPanelZone);
            main.Children.Add(_TrafficChart);
            Zones.RightPanel.Children.Add(_NextEpgCaption);
            Zones.RightPanel.Children.Add(_NextAfterNextEpgCaption);
            // Root is horizontal: the logo on the left, the main column taking the remaining width
            // (FillAndExpand), and the right panel last.
            Root.Children.Add(Zones.LogoView);
            Root.Children.Add(main);
            Root.Children.Add(Zones.RightPanel);
        }
    }

    /// <summary>
    /// The logo of the channel that plays, or its tv or radio icon.
    /// </summary>
    class ChannelInfoLogoModel
    {
        readonly Image _View;

        public ChannelInfoLogoModel(Image v)
        {
            _View = v;
        }

        public void OnChannelChange()
        {
            Channel ch = CurrentChannelStore.UI_GetCurrent_Channel();
            // Searches only the direct children of the tree's root for a node whose channel ID
            // equals the current one. A null channel or a null list gives no node.
            Node n = ch == null || ChannelList._m == null ? null : ChannelList._m.m_Tree.m_Root.Children.Find(x => x.Channel != null && x.Channel.m_ID.Equals(ch.m_ID));
            // With no matching node the image source is cleared, so the previous channel's logo
            // does not remain.
            _View.Source = n == null ? null : ChListImages.UpdateLogoImage(n);
        }

        public void OnDestroy()
        {
            _View.Source = null;
        }
    }

    /// <summary>
    /// The channel's indicators: radio or TV, and REC while it records.
    /// </summary>
    class IndicatorsManager
    {
        readonly StackLayout _Zone;

        public IndicatorsManager(StackLayout zone, ChannelInfoTimeShiftModel timeShift, bool phoneMode, MediaPropertiesState media)
        {
            _Zone = zone;
        }

        public void OnSetChannel()
        {
            // Cleared first so that repeated calls do not stack labels; with no channel the zone
            // stays empty.
            _Zone.Children.Clear();
            Channel ch = CurrentChannelStore.UI_GetCurrent_Channel();
            if (ch == null)
                return;
            // Any channel type other than radio is shown as "TV".
            _Zone.Children.Add(new DescriptionLabel() { Text = ch.GetChannelType() == EChannelType.ctRadio ? CPC.Loc.g.GetString("Radio") : CPC.Loc.g.GetString("TV") });
            Graph g = CPC.Engines.Main.GetCurrentGraph();
            // REC follows the type label, in the error color, while any recording runs in the
            // current graph.
            if (g != null && g.IsAnyRecordingInGraph())
                _Zone.Children.Add(new DescriptionLabel() { Text = "REC", TextColor = MyColors.ErrorColor });
        }
    }

    /// <summary>
    /// The record state line: REC and the size of the file the current channel records to.
    /// </summary>
    class ChannelInfoRecordInfoModel
    {
        readonly ChannelInfoViews _Views;
        readonly ChannelInfoModelState _State;
        /// <summary>
        /// Set only by record events; it becomes null after any update that is not Started.
        /// </summary>
        string _FileName;

        public ChannelInfoRecordInfoModel(ChannelInfoViews v, ChannelInfoModelState state, ChannelInfoModel model)
        {
            _Views = v;
            _State = state;
            // Stays subscribed for the object's whole life; OnDestroy removes the handler.
            StaticEngineEvents.UpdateRecordState_AddEvent(OnRecordState);
        }

        void OnRecordState(RecordProcessID id, ERecordUpdateType t, string fname, CPC.Scheduler.ESchedulerCommand cmd)
        {
            // Any other update type, such as a stop, clears the name, and the size then reads as
            // 0.
            _FileName = t == ERecordUpdateType.Started ? fname : null;
        }

        /// <summary>
        /// Asks the current graph on each read; nothing is cached.
        /// </summary>
        public bool IsRecoringState
        {
            get
            {
                Graph g = CPC.Engines.Main.GetCurrentGraph();
                return g != null && g.IsAnyRecordingInGraph();
            }
        }

        public void SetRecordMode(bool record, bool fromStateChange)
        {
            if (record)
            {
                _State._Mode = ChannelInfoModelState.EMode.Record;
                SetRecordSize();
            }
        }

        /// <summary>
        /// Only while the current graph records: else the line keeps its format or error.
        /// </summary>
        public void SetRecordSize()
        {
            if (!IsRecoringState)
                return;
            long size = 0;
            // A file that cannot be read or measured leaves the size at 0 instead of throwing.
            try
            {
                if (_FileName != null && File.Exists(_FileName))
                    size = new FileInfo(_FileName).Length;
            }
            catch { }
            // Uses integer division, so 1536 bytes show as "REC 1 KB" and anything under 1024
            // bytes as "REC 0 KB".
            _Views._ChFormatOrErrorText.Text = "REC " + (size / 1024) + " KB";
        }

        public void OnDestroy()
        {
            // The same method group is passed as in the constructor; such delegates compare equal,
            // so the removal matches.
            StaticEngineEvents.UpdateRecordState_RemoveEvent(OnRecordState);
        }
    }
}

using System;
using System.Collections.Generic;
using BaseTypes;
using EPG;
using EPG.Data;
using PriroRel.VideoPanels;
using UIC.AppWindows;
using Xamarin.Forms;

namespace PriroRel.UIEpg
{
    /// <summary>
    /// The guide grid: a row a channel with its events from now on, in time order.
    /// </summary>
    class EpgGridPanel : ContentListPanel
    {
        /// <summary>
        /// The grid shows this many hours ahead.
        /// </summary>
        public const int HOURS = 6;

        public EpgGridPanel() : base(AppWindowsManager.CurrentWindow)
        {
        }

        public override string Caption
        {
            get { return "Guide"; }
        }

        protected override string EmptyText
        {
            get { return "No guide data"; }
        }

        /// <summary>
        /// The grid has the guide's menu, as the list has, in its grid form.
        /// </summary>
        public override View CreateView(UIC.LeftMenuPages.MyBundle instanceState)
        {
            View v = base.CreateView(instanceState);
            Code.FtvPopupMenus.SetGuideContextMenu(v, true, OwnerAppWindow.UIChListState.CurrentNode, OwnerAppWindow);
            return v;
        }

        protected override IEnumerable<KeyValuePair<string, Action>> GetLines()
        {
            DateTime now = DateTime.UtcNow, end = now.AddHours(HOURS);
            foreach (Channel ch in Channels)
            {
                EpgChannel ec = EpgInstance.MainStorage.FindGlobal(ch.m_ID);
                if (ec == null)
                    continue;
                var row = new List<string>();
                foreach (EpgEvent e in ec.Events)
                    if (e.UtcEndTime > now && e.UtcTime < end)
                        row.Add(e.UtcTime.ToLocalTime().ToString("HH:mm") + " " + e.Text.Name);
                yield return ChannelLine(ch, ch.Name + ": " + string.Join(" | ", row));
            }
        }
    }

    /// <summary>
    /// The landscape channel list of TV or radio, with the picture in a preview place beside it.
    /// </summary>
    class EpgGridPanelTV : ContentListPanel
    {
        /// <summary>
        /// Who can move the main picture into the preview place and back.
        /// </summary>
        public interface ITvPosition
        {
            void ITvPosition_Set(Grid parent);
            void ITvPosition_Reset();
        }

        readonly ITvPosition _TvPosition;
        Grid _Preview;

        public EpgGridPanelTV(ITvPosition tvPosition) : base(AppWindowsManager.CurrentWindow)
        {
            _TvPosition = tvPosition;
        }

        public override string Caption
        {
            get { return "Channels"; }
        }

        protected override IEnumerable<KeyValuePair<string, Action>> GetLines()
        {
            foreach (Channel ch in Channels)
            {
                string nn = NowAndNext(ch);
                yield return ChannelLine(ch, nn == null ? ch.Name : ch.Name + " (" + nn + ")");
            }
        }

        /// <summary>
        /// The list on the left, the picture's preview on the right.
        /// </summary>
        public override View CreateView(UIC.LeftMenuPages.MyBundle instanceState)
        {
            var root = new DefaultFrameworkGrid("EpgGridPanelTV");
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            FrameworkConverter.GridAdd(root, base.CreateView(instanceState), 0, 0);
            _Preview = new DefaultFrameworkGrid("TvPreview");
            FrameworkConverter.GridAdd(root, _Preview, 1, 0);
            if (_TvPosition != null)
                _TvPosition.ITvPosition_Set(_Preview);
            return root;
        }

        public override void OnBeforeDestroyView()
        {
            if (_TvPosition != null && _Preview != null)
                _TvPosition.ITvPosition_Reset();
            _Preview = null;
        }
    }
}

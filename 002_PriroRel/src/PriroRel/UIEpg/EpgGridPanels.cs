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
    /// The landscape channel list of TV or radio. The picture keeps its place: the layout's
    /// ITvPosition_Set hides the OSD panel, which holds this panel too.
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

        public EpgGridPanelTV(ITvPosition tvPosition) : base(AppWindowsManager.CurrentWindow)
        {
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
    }
}

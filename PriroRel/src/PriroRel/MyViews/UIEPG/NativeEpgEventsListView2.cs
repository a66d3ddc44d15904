/*
 * Shows a channel's guide events as rows in a scroll view and keeps a marker index on one row.
 * Fill builds one focusable row per event from the channel's current list. Later lookups by key or
 * by time read that list again through Events, so rows and events match by position. Clicks, focus
 * and Up and Down move the marker. SetEventsList and the Update calls rebuild the rows and put the
 * marker back.
 */
using System;
using System.Collections.Generic;
using CPC.Scheduler;
using EPG.Data;
using PriroRel.FtvAppWindows;
using PriroRel.MyViews.Helpers;
using PriroRel.UIEpg;
using ProgSharedRes;
using UIC;
using UIC.Actions;
using UIC.AppWindows;
using Xamarin.Forms;

namespace PriroRel.MyViews.UIEPG
{
    /// <summary>
    /// The guide list as rows in a scroll view: the start time and title, the description under
    /// it when shown, and a mark on events with a planned record. The marker row has the focus.
    /// </summary>
    class NativeEpgEventsListView2 : BaseEpgEventsListView
    {
        readonly StackLayout _Rows = new StackLayout() { Spacing = 0 };
        ScrollView _Scroll;
        readonly List<NativeStackLayout> _RowViews = new List<NativeStackLayout>();
        bool _bShowDescription;
        /// <summary>
        /// This is -1 when no row is marked. Fill resets it to -1, and Select sets it only to an
        /// index in the row range.
        /// </summary>
        int _Marker = -1;

        public override View OnCreate(bool fill, bool showDescription)
        {
            _bShowDescription = showDescription;
            _Scroll = new ScrollView() { Content = _Rows };
            if (fill)
                _Scroll.VerticalOptions = LayoutOptions.FillAndExpand;
            return _Scroll;
        }

        List<EpgEvent> Events
        {
            // The list is fetched again on each read. With no channel it is empty, so Fill shows
            // only the no-events text.
            get { return _Channel == null ? new List<EpgEvent>() : _Channel.GetEventsOrArchiveTimeline(); }
        }

        public override void SetEventsList(EpgChannel ch, bool searchMode)
        {
            // This is read before the channel changes, because it looks up the marker index in the
            // old channel's events.
            DateTime marker = GetMarkerUtcTimeOrMin();
            _Channel = ch;
            Fill();
            // Outside search mode the marker goes to the event that is on now. In search mode it
            // first tries the old start time, and falls back to now when the time is MinValue or
            // is not in the new list.
            if (!searchMode || !GotoUtcTime(marker, false, false))
                DoNow();
        }

        void Fill()
        {
            _Rows.Children.Clear();
            _RowViews.Clear();
            _Marker = -1;
            // The tasks are read once for the whole fill. A row is marked planned when a task on
            // the same channel name starts no later and ends no earlier than the event, both
            // compared in local time.
            List<SchedulerItem> tasks = CPCScheduler._m.GetItems();
            foreach (EpgEvent ev in Events)
            {
                EpgEvent e = ev;
                var row = new NativeStackLayout(false) { Padding = new Thickness(Dimentions.LeftRightBorder, Dimentions.ChannelsItemsBorder), Spacing = 0 };
                bool planned = _Channel != null && tasks.Exists(t => t.m_ChannelName == _Channel.OrigenalChannel.Name && t.m_StartTime <= e.UtcTime.ToLocalTime() && t.EndTime >= e.UtcEndTime.ToLocalTime());
                row.Children.Add(new CaptionLabel() { Text = e.UtcTime.ToLocalTime().ToString("HH:mm") + "  " + e.Text.Name + (planned ? "  [REC]" : "") });
                if (_bShowDescription && !string.IsNullOrEmpty(e.Text.Description))
                    row.Children.Add(new DescriptionLabel() { Text = e.Text.Description });
                row._FormsMyControlHelper.IsFocusable = true;
                // A click passes false as RaiseClick's second argument, and the context-menu key
                // passes true.
                row._FormsMyControlHelper.Click += () => { _Marker = _RowViews.IndexOf(row); RaiseClick(e, false); };
                row._FormsMyControlHelper.MyKeyPress += Row_MyKeyPress;
                row.Focused += (s, a) => _Marker = _RowViews.IndexOf(row);
                _RowViews.Add(row);
                _Rows.Children.Add(row);
            }
            // The message label is not added to _RowViews, so it can never be selected or focused.
            if (_RowViews.Count == 0)
                _Rows.Children.Add(new DescriptionLabel() { Text = CPC.Loc.g.GetString("No guide events") });
        }

        void Row_MyKeyPress(object sender, UIC.Helpers.UICKeyEventArgs args, ref bool handled)
        {
            int i = _RowViews.IndexOf((NativeStackLayout)sender);
            switch (args.UpdatedKey)
            {
                case MyKeycode.DirLeft:
                    if (args.bIsDown && _KeyEvent != null)
                        _KeyEvent.IUIKeyEvent_OnLeft();
                    handled = true;
                    break;
                case MyKeycode.DirRight:
                    if (args.bIsDown && _KeyEvent != null)
                        _KeyEvent.IUIKeyEvent_OnRight();
                    handled = true;
                    break;
                // On the first row, Up moves the focus to the toolbar on key down and is handled
                // on both down and up. On other rows, only key down is handled.
                case MyKeycode.DirUp:
                    if (i == 0)
                    {
                        if (args.bIsDown && _RequestFocusOnToolBar != null)
                            _RequestFocusOnToolBar();
                        handled = true;
                    }
                    else if (args.bIsDown)
                        handled = Select(i - 1, true);
                    break;
                case MyKeycode.DirDown:
                    // Down is handled even on the last row. There Select fails and the focus stays
                    // where it is.
                    if (args.bIsDown)
                        Select(i + 1, true);
                    handled = true;
                    break;
                case MyKeycode.ContextMenu:
                    if (args.bIsDown && i >= 0)
                        RaiseClick(Events[i], true);
                    handled = true;
                    break;
            }
        }

        /// <summary>
        /// For an index out of range it returns false and leaves the marker alone, such as -1 from
        /// a FindIndex that found nothing.
        /// </summary>
        bool Select(int index, bool focus)
        {
            if (index < 0 || index >= _RowViews.Count)
                return false;
            _Marker = index;
            if (focus)
                RequestFocus(_RowViews[index]);
            return true;
        }

        static void RequestFocus(View v)
        {
            var w = AppWindowsManager.CurrentWindow as AppWindowForms;
            if (w != null)
                w.FocusManager.DoRequestFocus(v);
        }

        public override void DoRequestFocus()
        {
            if (_Marker >= 0 && _Marker < _RowViews.Count)
                RequestFocus(_RowViews[_Marker]);
            else if (_RowViews.Count > 0)
                RequestFocus(_RowViews[0]);
        }

        public override bool DoNow()
        {
            DateTime now = DateTime.UtcNow;
            // The start is inclusive and the end exclusive. For events 10:00 to 11:00 and 11:00 to
            // 12:00, a now of 11:00 picks the second one.
            int i = Events.FindIndex(e => e.UtcTime <= now && now < e.UtcEndTime);
            return Select(i, false);
        }

        public override bool GotoUtcTime(DateTime utc, bool focus, bool animate)
        {
            if (utc == DateTime.MinValue)
                return false;
            return Select(Events.FindIndex(e => e.UtcTime == utc), focus);
        }

        public override DateTime GetMarkerUtcTimeOrMin()
        {
            List<EpgEvent> ev = Events;
            return _Marker >= 0 && _Marker < ev.Count ? ev[_Marker].UtcTime : DateTime.MinValue;
        }

        public override void UpdateShowDescription(bool show)
        {
            _bShowDescription = show;
            Refill();
        }

        public override void UpdateLanguageID()
        {
            Refill();
        }

        public override void UpdateSchedulerList()
        {
            Refill();
        }

        void Refill()
        {
            // The marker is put back by index, not by time. If the new list is shorter, Select
            // fails and the marker stays at the -1 that Fill set.
            int marker = _Marker;
            Fill();
            Select(marker, false);
        }

        /// <summary>
        /// The index of the marker row, or -1 when there is none.
        /// </summary>
        public int Marker { get { return _Marker; } }
    }
}

using System;
using System.Collections.Generic;
using EPG.Data;
using UIC;
using Xamarin.Forms;

namespace PriroRel.UIEpg
{
    /// <summary>
    /// A list of one channel's guide events with a marker on one of them. A click, and the
    /// context key, report the event.
    /// </summary>
    abstract class BaseEpgEventsListView
    {
        public event Action<EpgEvent> OnEventClick;
        public event Action<EpgEvent> OnRightMouseOrLongClick;
        public RecordInterval _RecordInterval = new RecordInterval();
        /// <summary>
        /// How many days back the channel's archive plays past events; 0: no archive.
        /// </summary>
        public int ArchiveDays;

        protected EpgChannel _Channel;
        protected IUIKeyEvent _KeyEvent;
        protected Action _RequestFocusOnToolBar;

        public EpgChannel CurrentEpgChannel { get { return _Channel; } }

        public abstract View OnCreate(bool fill, bool showDescription);
        public abstract void SetEventsList(EpgChannel ch, bool searchMode);
        public abstract void DoRequestFocus();
        /// <summary>
        /// Puts the marker on the event on now; false when there is none.
        /// </summary>
        public abstract bool DoNow();
        /// <summary>
        /// Puts the marker on the event that starts at the time; false when there is none.
        /// </summary>
        public abstract bool GotoUtcTime(DateTime utc, bool focus, bool animate);
        public abstract DateTime GetMarkerUtcTimeOrMin();
        public abstract void UpdateShowDescription(bool show);
        public abstract void UpdateLanguageID();
        public abstract void UpdateSchedulerList();

        public void SetUIKeyEvent(IUIKeyEvent k)
        {
            _KeyEvent = k;
        }

        public void SetRequestFocusOnToolBar(Action a)
        {
            _RequestFocusOnToolBar = a;
        }

        /// <summary>
        /// A past event that the channel's archive still holds.
        /// </summary>
        public bool IsArchive(EpgEvent ev)
        {
            DateTime now = DateTime.UtcNow;
            return ev.UtcEndTime < now && ev.UtcTime > now.AddDays(-ArchiveDays);
        }

        protected void RaiseClick(EpgEvent ev, bool right)
        {
            if (right)
                OnRightMouseOrLongClick?.Invoke(ev);
            else
                OnEventClick?.Invoke(ev);
        }

        public virtual void OnBeforeDestroyView()
        {
        }

        public virtual void OnAfterDestroyView()
        {
            OnEventClick = null;
            OnRightMouseOrLongClick = null;
            _KeyEvent = null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using BaseTypes;
using CPC.Epg;
using CPC.Scheduler;
using EPG.Data;
using UIC.AppWindows;

namespace UIC
{
    /// <summary>
    /// The margins a record from the guide takes before the event's start and after its end.
    /// </summary>
    public class RecordInterval
    {
        public TimeSpan Before = TimeSpan.FromMinutes(2);
        public TimeSpan After = TimeSpan.FromMinutes(5);
    }

    /// <summary>
    /// The guide's actions: record and reminder tasks of an event, its description, and the
    /// search through the events.
    /// </summary>
    public static class EpgFunctions
    {
        static readonly List<Timer> g_Reminders = new List<Timer>();

        /// <summary>
        /// A reminder's time came: (channel, event) on the UI thread.
        /// </summary>
        public static event Action<EpgChannel, EpgEvent> OnReminder;

        /// <summary>
        /// The local start and end time, the title and the description, one a line.
        /// </summary>
        public static string GetEventFullDesriptionForList(EpgEvent ev, EpgEventText text)
        {
            string s = ev.UtcTime.ToLocalTime().ToString("g") + " - " + ev.UtcEndTime.ToLocalTime().ToString("t");
            if (text != null)
            {
                if (!string.IsNullOrEmpty(text.Name))
                    s += "\n" + text.Name;
                if (!string.IsNullOrEmpty(text.Description))
                    s += "\n" + text.Description;
            }
            return s;
        }

        /// <summary>
        /// Adds a record task of the event, with the margins, to the scheduler's task file: the
        /// file the service records from.
        /// </summary>
        public static SchedulerItem AddRecordTask(RecordInterval interval, EpgChannel ch, EpgEvent ev, AppWindow w)
        {
            if (CPCScheduler._m.FileName == null)
                CPCScheduler._m.Init();
            string fname = CPCScheduler._m.FileName;
            List<SchedulerItem> list = SchedulerFile.Load(fname);
            int id = 1;
            foreach (SchedulerItem i in list)
                id = Math.Max(id, i.m_ID + 1);
            var item = new SchedulerItem()
            {
                m_ID = id,
                m_Name = ev.Text.Name,
                m_ChannelName = ch.OrigenalChannel.Name,
                m_StartTime = ev.UtcTime.ToLocalTime() - interval.Before,
                m_Duration = ev.Duration + interval.Before + interval.After,
                m_FinishCommand = ESchedulerCommand.Nothing,
                m_State = ESchedulerItemState.Waiting,
            };
            list.Add(item);
            SchedulerFile.Save(fname, list);
            CPCScheduler._m.GetItems();
            CPCScheduler._m.OnChanged();
            return item;
        }

        /// <summary>
        /// Reminds of the event the interval's margin before it starts, through OnReminder; at
        /// once when that time has passed.
        /// </summary>
        public static void AddReminder(RecordInterval interval, EpgChannel ch, EpgEvent ev, string language, AppWindow w)
        {
            TimeSpan due = ev.UtcTime - interval.Before - DateTime.UtcNow;
            if (due < TimeSpan.Zero)
                due = TimeSpan.Zero;
            Timer t = null;
            t = new Timer(_ =>
            {
                lock (g_Reminders)
                    g_Reminders.Remove(t);
                t.Dispose();
                CPC.PlatformDepended.Sync.UIRunAsync(() => OnReminder?.Invoke(ch, ev));
            });
            lock (g_Reminders)
                g_Reminders.Add(t);
            t.Change(due, Timeout.InfiniteTimeSpan);
        }

        public static int PendingReminders
        {
            get { lock (g_Reminders) return g_Reminders.Count; }
        }

        static bool IsMatch(EpgEvent e, string text)
        {
            EpgEventText t = e.Text;
            return t != null && ((t.Name ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                || (t.Description ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Finds the first event whose title or description holds the text: in the channel after
        /// the time given, then in the other channels of the list from their start. With
        /// onlyNext the event at the time given itself is skipped, so a repeated search gives the
        /// next match. No channel: the list's channels from their start.
        /// </summary>
        public static bool EpgFindText(string text, bool onlyNext, bool wrap, EpgChannel ch, DateTime utcFrom,
            out ChannelID outChannelId, out DateTime outUtc, string language, List<EpgChannel> channels, EpgStorage storage)
        {
            outChannelId = null;
            outUtc = DateTime.MinValue;
            if (string.IsNullOrEmpty(text))
                return false;
            var order = new List<EpgChannel>();
            int start = ch == null ? -1 : channels.FindIndex(c => c.OrigenalChannel.m_ID.Equals(ch.OrigenalChannel.m_ID));
            if (ch != null)
                order.Add(ch);
            for (int i = 1; i <= channels.Count; i++)
            {
                int k = start + i;
                if (k >= channels.Count)
                {
                    if (!wrap && ch != null)
                        break;
                    k -= channels.Count;
                }
                if (k < 0 || k == start)
                    continue;
                order.Add(channels[k]);
            }
            bool first = true;
            foreach (EpgChannel c in order)
            {
                foreach (EpgEvent e in c.Events)
                {
                    if (first && ch != null && (onlyNext ? e.UtcTime <= utcFrom : e.UtcTime < utcFrom))
                        continue;
                    if (IsMatch(e, text))
                    {
                        outChannelId = c.OrigenalChannel.m_ID;
                        outUtc = e.UtcTime;
                        return true;
                    }
                }
                first = false;
            }
            return false;
        }
    }
}

/*
 * Lists the scheduler's tasks as plain lines, one per task, and a tap on a task line does nothing.
 */
using System;
using System.Collections.Generic;
using CPC.Scheduler;
using PriroRel.VideoPanels;
using UIC.AppWindows;

namespace PriroRel.UIScheduler
{
    /// <summary>
    /// The scheduler's tasks, from the task file the service records from.
    /// </summary>
    class SchedulerTaskListPanel : ContentListPanel
    {
        public SchedulerTaskListPanel(AppWindow w) : base(w)
        {
        }

        public override string Caption
        {
            get { return "Scheduler"; }
        }

        protected override string EmptyText
        {
            get { return "No tasks"; }
        }

        protected override IEnumerable<KeyValuePair<string, Action>> GetLines()
        {
            // Each line shows the start date and time to the minute, the task's name, then its
            // channel and duration in parentheses, then its state.
            foreach (SchedulerItem i in CPCScheduler._m.GetItems())
                yield return new KeyValuePair<string, Action>(string.Format("{0:yyyy-MM-dd HH:mm} {1} ({2}, {3:hh\\:mm\\:ss}) {4}",
                    i.m_StartTime, i.m_Name, i.m_ChannelName, i.m_Duration, i.m_State), null);
        }
    }
}

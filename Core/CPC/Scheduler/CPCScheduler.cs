using System;
using System.Collections.Generic;

namespace CPC.Scheduler
{
    /// <summary>
    /// The desktop program's scheduler: the tasks of the task file the service also records from.
    /// </summary>
    public class CPCScheduler
    {
        public static readonly CPCScheduler _m = new CPCScheduler();

        public string FileName { get; private set; }

        /// <summary>
        /// Loads the tasks of the data folder's task file.
        /// </summary>
        public void Init()
        {
            FileName = SchedulerProcessor.GetDefaultTasksPath(global::Tools.MyFolders.GetDataPath());
            SchedulerProcessor.LoadIfChanged(FileName);
        }

        /// <summary>
        /// Raised after the desktop program changed the task file.
        /// </summary>
        public event EventHandler Changed;

        public void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public List<SchedulerItem> GetItems()
        {
            if (FileName != null)
                SchedulerProcessor.LoadIfChanged(FileName);
            return SchedulerProcessor.GetItems();
        }
    }
}

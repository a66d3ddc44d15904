using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace CPC.Scheduler
{
    /// <summary>
    /// What the machine does after a recording.
    /// </summary>
    public enum ESchedulerCommand { Nothing, Standby, WakeUp, Shutdown }
    public enum ESchedulerItemState { Waiting, Recording, Done, Error }

    /// <summary>
    /// A reminder of a scheduled event.
    /// </summary>
    public struct SReminderParams
    {
        public string m_Name;
        public DateTime m_Time;
    }

    /// <summary>
    /// One scheduled recording.
    /// </summary>
    public class SchedulerItem
    {
        public int m_ID;
        public string m_Name;
        public string m_ChannelName;
        /// <summary>
        /// Local time.
        /// </summary>
        public DateTime m_StartTime;
        public TimeSpan m_Duration;
        public ESchedulerCommand m_FinishCommand;
        public ESchedulerItemState m_State;

        public DateTime EndTime
        {
            get { return m_StartTime + m_Duration; }
        }
    }

    /// <summary>
    /// The scheduler's task file, shared by the desktop program and the service. UTF-8 text, one
    /// task a line, '#' starts a comment line; fields are separated by ';':
    /// id;name;channel name;start (local, yyyy-MM-dd HH:mm:ss);duration (hh:mm:ss);finish command;state
    /// </summary>
    public static class SchedulerFile
    {
        const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
        const string HEADER = "# id;name;channel;start (yyyy-MM-dd HH:mm:ss, local);duration (hh:mm:ss);finish command (Nothing, Standby, WakeUp, Shutdown);state (Waiting, Recording, Done, Error)";

        /// <summary>
        /// Reads the tasks; a line that does not parse is skipped. No file: no tasks.
        /// </summary>
        public static List<SchedulerItem> Load(string fname)
        {
            var list = new List<SchedulerItem>();
            if (!File.Exists(fname))
                return list;
            foreach (string line in File.ReadAllLines(fname, Encoding.UTF8))
            {
                string[] f = line.Split(';');
                if (line.TrimStart().StartsWith("#") || f.Length < 7)
                    continue;
                var item = new SchedulerItem();
                DateTime start;
                TimeSpan dur;
                if (!int.TryParse(f[0].Trim(), out item.m_ID)
                    || !DateTime.TryParseExact(f[3].Trim(), TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out start)
                    || !TimeSpan.TryParse(f[4].Trim(), CultureInfo.InvariantCulture, out dur)
                    || !Enum.TryParse(f[5].Trim(), true, out item.m_FinishCommand)
                    || !Enum.TryParse(f[6].Trim(), true, out item.m_State))
                    continue;
                item.m_Name = f[1].Trim();
                item.m_ChannelName = f[2].Trim();
                item.m_StartTime = start;
                item.m_Duration = dur;
                list.Add(item);
            }
            return list;
        }

        public static void Save(string fname, List<SchedulerItem> list)
        {
            var sb = new StringBuilder();
            sb.AppendLine(HEADER);
            foreach (var i in list)
                sb.AppendLine(string.Join(";", i.m_ID.ToString(), Clean(i.m_Name), Clean(i.m_ChannelName),
                    i.m_StartTime.ToString(TIME_FORMAT, CultureInfo.InvariantCulture), i.m_Duration.ToString("c"),
                    i.m_FinishCommand.ToString(), i.m_State.ToString()));
            File.WriteAllText(fname, sb.ToString(), new UTF8Encoding(false));
        }

        static string Clean(string s)
        {
            return (s ?? "").Replace(';', ',').Replace('\n', ' ').Replace('\r', ' ');
        }
    }
}

/*
 * Runs the service's background work on a one-shot timer that is armed again at the end of each
 * tick, with every tick and Stop2 holding one lock. The first tick pre-initialises the core and
 * starts the engine. After that, every tick runs the queued core actions, settles whether the
 * service or the desktop client holds the engine, and, while the engine runs, reloads the task
 * file if it changed and starts each task that is due. Stop2 disposes the timer, stops the engine
 * and the client link, and clears the flags, so a later Start initialises everything again.
 */
using System;
using System.IO;
using System.Threading;
using BaseEngine;
using BaseTypes;
using ChList;
using CPC.PlatformDepended;
using CPC.Scheduler;
using ProgDVBPlatformDependedCode;
using ProvidersEngine;

namespace NetSchedulerService
{
    /// <summary>
    /// The service's work: on a timer it runs the engine's queued events, hands the engine to the
    /// desktop client and back, and starts the recordings of the scheduler's tasks.
    /// </summary>
    class ServiceSchedulerManager
    {
        /// <summary>
        /// This is the pause between the end of one tick and the start of the next, not a fixed
        /// period, so a slow tick pushes all later ones back.
        /// </summary>
        const int TIMER_MS = 1000;

        readonly object m_Lock = new object();
        readonly RecordSessionsManager m_Sessions = new RecordSessionsManager();
        readonly EngineAndProvidersManager m_Engine = new EngineAndProvidersManager();
        readonly NetServiceCommunication m_Communication = new NetServiceCommunication();
        Timer m_Timer;
        bool m_bInited;
        bool m_bStopped;
        bool m_bControlAtUI;

        internal bool IsEngineStarted
        {
            get { return m_Engine.IsStarted; }
        }

        /// <summary>
        /// Returns at once; the first timer tick brings the engine up. With bWait the engine is up
        /// when it returns.
        /// </summary>
        internal void Start(bool bWait)
        {
            // The constructor makes this Log the global one, without console output, in the logs
            // folder under the program's name, so the next line is written there.
            new Tools.Log(null, "", false);
            ServiceTools.Log("Service start");
            m_bStopped = false;
            // The timer is created disarmed. With bWait, the first tick runs on the caller's
            // thread and arms the timer at its end. Otherwise the tick runs at once on a pool
            // thread.
            m_Timer = new Timer(o => OnTimer(), null, Timeout.Infinite, Timeout.Infinite);
            if (bWait)
                OnTimer();
            else
                m_Timer.Change(0, Timeout.Infinite);
        }

        internal void Stop2()
        {
            lock (m_Lock)
            {
                m_bStopped = true;
                if (m_Timer != null)
                    m_Timer.Dispose();
                m_Timer = null;
                m_Engine.StopProgDvbEngine();
                m_Communication.Server_Stop();
                // Clearing m_bInited makes the next tick after a new Start pre-initialise and
                // start the engine again.
                m_bInited = m_bControlAtUI = false;
            }
            ServiceTools.Log("Service stop");
        }

        internal void OnTimer()
        {
            lock (m_Lock)
            {
                // A tick that was waiting for the lock while Stop2 ran returns here and does not
                // arm the timer.
                if (m_bStopped)
                    return;
                try
                {
                    if (!m_bInited)
                    {
                        // The flag is set before the start, so a start that throws is not tried
                        // again on later ticks; the exception is only logged below.
                        m_bInited = true;
                        EngineAndProvidersManager.PreinitCPC();
                        m_Engine.StartProgDvbEngine(m_Sessions);
                    }
                    // Queued core actions run on this thread, under the lock, before the control
                    // check.
                    NetServiceSync.DoEvents();
                    CheckControl();
                    // While the client holds the engine, the engine is stopped, so due tasks are
                    // not started.
                    if (m_Engine.IsStarted)
                    {
                        m_Engine.OnTimer();
                        SchedulerProcessor.LoadIfChanged(SchedulerProcessor.GetDefaultTasksPath(ServiceTools.GetApplicationDataPathFolder()));
                        foreach (SchedulerItem item in SchedulerProcessor.GetItemsToStart(DateTime.Now))
                            StartTask(item);
                    }
                }
                catch (Exception e)
                {
                    ServiceTools.Log("OnTimer: " + e);
                }
                // The timer is armed again even after an exception. After Stop2 it is null, so no
                // further tick is scheduled.
                if (m_Timer != null)
                    m_Timer.Change(TIMER_MS, Timeout.Infinite);
            }
        }

        /// <summary>
        /// The client gets the engine when nothing records; the engine starts again when the client
        /// gives it back.
        /// </summary>
        void CheckControl()
        {
            // A take request is refused with CANCEL while any recording session is open. Otherwise
            // the engine is stopped before CONTROL UI is sent.
            if (!m_bControlAtUI)
            {
                if (!m_Communication.Server_CheckClient())
                    return;
                if (!m_Sessions.IsEmpty)
                {
                    m_Communication.Server_CancelTakeControl();
                    return;
                }
                ServiceTools.Log("Control to UI");
                m_Engine.StopProgDvbEngine();
                m_bControlAtUI = true;
                m_Communication.Server_ControlToUI();
            }
            else if (m_Communication.Server_ControlToService())
            {
                ServiceTools.Log("Control to service");
                m_bControlAtUI = false;
                // The same sessions manager is passed on every start.
                m_Engine.StartProgDvbEngine(m_Sessions);
            }
        }

        /// <summary>
        /// Tunes the task's channel (a new graph while another records), opens its session and
        /// records until the task's end into the record folder.
        /// </summary>
        void StartTask(SchedulerItem item)
        {
            ServiceTools.Log("Task start: " + item.m_Name);
            Channel ch = ChannelList._m == null ? null : ChannelList._m.FindChannelByName(item.m_ChannelName);
            // While any recording runs, the channel is set in a new graph and the running graph is
            // left alone; otherwise the current graph is reused. A missing channel list or an
            // unknown channel name gives an invalid graph.
            GraphID gr = ch == null ? GraphID.Invalid()
                : EngineAndProvidersManager.SetCurrentChannel(RecordProcessID.IsAnyRecording() ? GraphID.New() : GraphID.Current(), ch.m_ID, ESetChildChannelMode.Auto);
            if (!gr.IsValid())
            {
                ServiceTools.Log("Task " + item.m_Name + ": channel " + item.m_ChannelName + " cannot be set");
                // The scheduler is still told about the task, with a null recording.
                SchedulerProcessor.AfterStartRecord(item, null);
                return;
            }
            m_Sessions.OpenSession(item, DateTime.UtcNow, ch, gr);
            Graph g = CPC.Engines.Main.GetGraph(gr);
            // The length is the time left until the task's end, counted from local now. For
            // example, a task ending at 21:00 that starts at 20:30 records for 30 minutes.
            RecordProcessID rec = g.StartRecord(GetRecordFileName(item), item.EndTime - DateTime.Now, item.m_FinishCommand);
            // A graph that failed to start this recording is closed, unless it holds another
            // recording.
            if (rec == null && !g.IsAnyRecordingInGraph())
                g.Close();
            m_Sessions.OnAfterStartRecord(item, rec);
            SchedulerProcessor.AfterStartRecord(item, rec);
        }

        static string GetRecordFileName(SchedulerItem item)
        {
            string dir = ProvidersEngineInterface.BackApi.GetRecordDirectoryAndAsk().GetPath();
            // An empty record directory falls back to "Records" under the data folder.
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(ServiceTools.GetApplicationDataPath(), "Records");
            // The local start time is appended with hyphens, so runs of one task in different
            // seconds get different names. Characters forbidden in file names are replaced.
            string name = PlatformDepended.FileSystem.MakeValidFileName(item.m_Name + " " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
            return Path.Combine(dir, name + ".ts");
        }

        /// <summary>
        /// Standby, wake-up or shutdown of the machine after a recording.
        /// </summary>
        internal static void DoSystemCommands(ESchedulerCommand cmd)
        {
            ServiceTools.Log("System command " + cmd);
            PlatformDepended.SystemFunctions.DoPowerCommand(cmd);
        }
    }
}

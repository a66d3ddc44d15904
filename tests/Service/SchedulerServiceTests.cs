/*
 * Tests of the scheduler service. They run the service executable under mono for install and
 * uninstall, and for everything else drive `ServiceSchedulerManager` inside the test process.
 * `ServiceData` gives each test a sample data folder and a free loopback port, and
 * `ServiceData.Until` steps the manager's timer while a condition is polled. Results are read from
 * the task lines in `SchedulerTasks.txt`, the recordings folder, `power.log` and the hand-over
 * socket. Tests that start the manager end with `Stop2`.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using BaseEngine;
using BaseTypes;
using CommonWin32;
using CPC.Engines;
using CPC.Engines.ProgEngine;
using CPC.Engines.Settings;
using CPC.Scheduler;
using EngineWrapper.ProgEngine;
using NetSchedulerService;
using Xunit;

namespace Tests.Service
{
    public class SchedulerServiceTests
    {
        static string RunService(string dataDir, string arg)
        {
            // The service executable is expected next to the test assembly.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NetSchedulerService.exe");
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + arg) { UseShellExecute = false, RedirectStandardOutput = true };
            // The data folder is passed through the environment variable the service reads its
            // folders from.
            psi.EnvironmentVariables[Tools.MyFolders.DATA_DIR_VARIABLE] = dataDir;
            using (var p = Process.Start(psi))
            {
                // Standard output is read to the end before waiting, so the child cannot block on
                // a full pipe while the test waits for it to exit.
                string output = p.StandardOutput.ReadToEnd();
                // The test fails if the process runs longer than 60 seconds.
                Assert.True(p.WaitForExit(60000));
                return output;
            }
        }

        [Fact]
        public void InstallRegistersTheInstallerValuesAndUninstallRemovesThem()
        {
            using (var d = new TestData())
            {
                string services = Path.Combine(d.Dir, "Services.txt");
                RunService(d.Dir, "install");
                // Install writes the service's registration line into `Services.txt`, starting
                // with its name, display name, description, account and start mode.
                Assert.StartsWith("ProgDVBService;ProgDVB Scheduler Service;Recording without login and some other functions.;LocalService;Automatic;",
                    File.ReadAllText(services));
                // The uppercase argument is still accepted, and the output reports the removal.
                Assert.Contains("removed", RunService(d.Dir, "UNINSTALL"));
                Assert.Equal("", File.ReadAllText(services).Trim());
            }
        }

        [Fact]
        public void ServiceRecordsTaskThenClosesGraphAndRunsFinishCommand()
        {
            using (var d = new ServiceData())
            {
                // One task on News 24, lasting 5 seconds, that finishes with a Shutdown command.
                d.Data.Write("SchedulerTasks.txt", ServiceData.Task(1, "News 24", 5, "Shutdown"));
                var m = new ServiceSchedulerManager();
                m.Start(true);
                // If the engine did not start, the log file's text becomes the failure message.
                Assert.True(m.IsEngineStarted, File.ReadAllText(Tools.Log.g_Log.FileName));
                Assert.True(ServiceData.Until(m, () => d.Tasks.Contains(";Done")));
                // `[0]` throws if no recording named after task 1 was written.
                string rec = Directory.GetFiles(Path.Combine(d.Data.Dir, "Records"), "Task 1 *.ts")[0];
                // The recording equals the source media byte for byte, so the whole file was
                // recorded.
                Assert.Equal(File.ReadAllBytes(Path.Combine(d.Data.Dir, "Media", "news24.ts")), File.ReadAllBytes(rec));
                // After a good end the current graph has been closed.
                Assert.Null(Main.GetGraph(GraphID.Current()));
                Assert.Contains("Shutdown", d.PowerLog);
                m.Stop2();
                Assert.False(m.IsEngineStarted);
                Assert.Contains("Service stop", File.ReadAllText(Tools.Log.g_Log.FileName));
            }
        }

        [Fact]
        public void ErrorEndKeepsGraphAndRunsNoFinishCommand()
        {
            using (var d = new ServiceData())
            {
                // The channel list is replaced by one channel whose media file is absent, so the
                // recording ends in error.
                d.Data.Write("channels.m3u", "#EXTINF:-1,Gone\nMedia/missing.ts\n");
                d.Data.Write("SchedulerTasks.txt", ServiceData.Task(1, "Gone", 30, "Shutdown"));
                var m = new ServiceSchedulerManager();
                m.Start(true);
                Assert.True(ServiceData.Until(m, () => d.Tasks.Contains(";Done")));
                // An error end keeps the graph open and writes nothing to the power log.
                Assert.NotNull(Main.GetGraph(GraphID.Current()));
                Assert.Equal("", d.PowerLog);
                m.Stop2();
            }
        }

        [Fact]
        public void NoPowerCommandWhileAnotherRecordingRuns()
        {
            using (var d = new ServiceData())
            {
                // Task 1 lasts 5 seconds and ends with Standby; task 2 lasts 40 seconds, so it is
                // still recording when task 1 finishes.
                d.Data.Write("SchedulerTasks.txt", ServiceData.Task(1, "News 24", 5, "Standby") + ServiceData.Task(2, "Music Radio", 40, "Nothing"));
                var m = new ServiceSchedulerManager();
                m.Start(true);
                // The condition waits until task 1's line is present and marked Standby and Done.
                Assert.True(ServiceData.Until(m, () => d.Tasks.Contains("1;Task 1") && d.Tasks.Contains(";Standby;Done")));
                // A recording is still running, so the Standby command is not carried out.
                Assert.True(RecordProcessID.IsAnyRecording());
                Assert.Equal("", d.PowerLog);
                m.Stop2();
            }
        }

        [Fact]
        public void TaskAddedWhileOneRecordsAndBothEndDone()
        {
            using (var d = new ServiceData())
            {
                d.Data.Write("SchedulerTasks.txt", ServiceData.Task(1, "News 24", 10, "Nothing"));
                var m = new ServiceSchedulerManager();
                m.Start(true);
                Assert.True(ServiceData.Until(m, () => d.Tasks.Contains(";Recording")));
                // The second task is appended to the file while the first is recording; the
                // manager reads it on a later timer step.
                File.AppendAllText(Path.Combine(d.Data.Dir, "SchedulerTasks.txt"), ServiceData.Task(2, "Music Radio", 5, "Nothing"));
                // The task text is the failure message, showing which lines never finished.
                Assert.True(ServiceData.Until(m, () => !d.Tasks.Contains(";Waiting") && !d.Tasks.Contains(";Recording")), d.Tasks);
                // Exactly two lines end in Done, one for each task.
                Assert.Equal(2, Array.FindAll(d.Tasks.Split('\n'), l => l.Trim().EndsWith(";Done")).Length);
                m.Stop2();
            }
        }

        [Fact]
        public void SessionsSkipUnstartedOnesAndDropFailedStarts()
        {
            using (var d = new ServiceData())
            {
                // This test builds sessions by hand, so the port and the engine API are set
                // directly instead of through the manager.
                CpcEnginesOptions.SchedulerServicePort = d.Port;
                EnginePlatformApiCPCImp.g_DefaultEnginePlatformApi = new EnginePlatformApiCPCImp(new DirectEngineAPI(new DirectEngineApiBackApiOwner(), "", false));
                var ch = new Channel() { Name = "News 24", Url = Path.Combine(d.Data.Dir, "Media", "news24.ts") };
                GraphID gr = new ProgEnginePlaybackEngine().Engine_SetChannel(GraphID.New(), ch, null, DateTime.MinValue, ESetChildChannelMode.Auto, EPlayerWay.Playback);
                // Starts a one-minute recording on the graph opened for News 24.
                RecordProcessID rec = Main.GetGraph(gr).StartRecord(Path.Combine(d.Data.Dir, "Records", "b.ts"), TimeSpan.FromMinutes(1), ESchedulerCommand.Nothing);
                SchedulerItem starting = new SchedulerItem(), started = new SchedulerItem(), failed = new SchedulerItem();
                var s = new RecordSessionsManager();
                // Three sessions: one gets its failed start only at the end, one starts and stops
                // normally, one fails to start at once.
                s.OpenSession(starting, DateTime.UtcNow, ch, gr);
                s.OpenSession(started, DateTime.UtcNow, ch, gr);
                s.OnAfterStartRecord(started, rec);
                s.OnAfterStopRecord(rec);
                s.OpenSession(failed, DateTime.UtcNow, ch, gr);
                s.OnAfterStartRecord(failed, null);
                s.OnAfterStartRecord(starting, null);
                // Completed sessions and failed starts are dropped, and the empty session manager
                // reports `IsEmpty`.
                Assert.True(s.IsEmpty);
                // The engine and the service server are stopped by hand because no manager started
                // them.
                StaticEngine.Stop();
                CommonWin32.ProgService.ProgSchedulerWrapper.Server_Stop();
            }
        }

        [Fact]
        public void ClientTakesControlGetsStatusAndIsRefusedWhileRecording()
        {
            using (var d = new ServiceData())
            {
                var m = new ServiceSchedulerManager();
                m.Start(true);
                using (var c = new TcpClient("127.0.0.1", d.Port))
                {
                    var r = new StreamReader(c.GetStream());
                    var w = new StreamWriter(c.GetStream()) { AutoFlush = true };
                    // A 20-second timeout keeps `ReadLine` from hanging when no reply comes.
                    c.ReceiveTimeout = 20000;
                    // TAKE asks the service to hand over control: it stops its engine and answers
                    // `"CONTROL UI"`.
                    w.WriteLine("TAKE");
                    Assert.True(ServiceData.Until(m, () => !m.IsEngineStarted));
                    Assert.Equal("CONTROL UI", r.ReadLine());
                    // RELEASE gives control back: the engine restarts and the answer is `"CONTROL
                    // SERVICE"`.
                    w.WriteLine("RELEASE");
                    Assert.True(ServiceData.Until(m, () => m.IsEngineStarted));
                    Assert.Equal("CONTROL SERVICE", r.ReadLine());
                    // A new task makes the service push a `"STATUS 1"` line followed by the task's
                    // own line.
                    d.Data.Write("SchedulerTasks.txt", ServiceData.Task(7, "News 24", 30, "Nothing"));
                    // Data waiting on the socket shows the service has sent its reply.
                    Assert.True(ServiceData.Until(m, () => c.Available > 0));
                    Assert.Equal("STATUS 1", r.ReadLine());
                    Assert.StartsWith("7;Task 7;News 24;", r.ReadLine());
                    // TAKE while a task is recording is refused with `"CANCEL"`, and the engine
                    // keeps running.
                    w.WriteLine("TAKE");
                    Assert.True(ServiceData.Until(m, () => c.Available > 0));
                    Assert.Equal("CANCEL", r.ReadLine());
                    Assert.True(m.IsEngineStarted);
                }
                m.Stop2();
            }
        }

        [Fact]
        public void CommandLineSenderParsesAndLetsTheFirstInstanceStart()
        {
            var l = CommandLineSender.ParseCommandLine("x /a:1 /b /c:d:e");
            // The leading `"x"` is not in the result, `"/b"` has an empty value, and `"/c:d:e"`
            // splits only at its first colon.
            Assert.Equal(new[] { "a=1", "b=", "c=d:e" }, l.ConvertAll(kv => kv.Key + "=" + kv.Value).ToArray());
            // The first instance is allowed to start; `OnExit` then ends it.
            Assert.True(CommandLineSender.TryOnStartApp());
            CommandLineSender.OnExit();
        }
    }
}

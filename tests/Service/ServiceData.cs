using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests.Service
{
    /// <summary>
    /// A data folder holding the sample data, the hand-over on a free loopback port, and tasks
    /// written by the test.
    /// </summary>
    sealed class ServiceData : IDisposable
    {
        public readonly TestData Data = new TestData();
        public readonly int Port;

        public ServiceData()
        {
            NoPCLImp.NoPLCImpementation.Init(null);
            Data.CopySampleData();
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Data.Write("ProgTV.ini", "[Service]\nAddress=127.0.0.1\nPort=" + Port + "\n");
            Data.Write("SchedulerTasks.txt", "");
        }

        /// <summary>
        /// A task line that starts now.
        /// </summary>
        public static string Task(int id, string channel, int seconds, string finish)
        {
            return id + ";Task " + id + ";" + channel + ";" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ";00:00:" + seconds.ToString("00") + ";" + finish + ";Waiting\n";
        }

        public string PowerLog
        {
            get
            {
                string f = Path.Combine(Data.Dir, "Logs", "power.log");
                return File.Exists(f) ? File.ReadAllText(f) : "";
            }
        }

        public string Tasks
        {
            get { return File.ReadAllText(Path.Combine(Data.Dir, "SchedulerTasks.txt")); }
        }

        /// <summary>
        /// Runs the service's timer until the condition holds, for at most 20 seconds.
        /// </summary>
        public static bool Until(NetSchedulerService.ServiceSchedulerManager m, Func<bool> cond)
        {
            for (var sw = Stopwatch.StartNew(); sw.ElapsedMilliseconds < 20000; Thread.Sleep(100))
            {
                m.OnTimer();
                if (cond())
                    return true;
            }
            return false;
        }

        public void Dispose()
        {
            Data.Dispose();
        }
    }
}

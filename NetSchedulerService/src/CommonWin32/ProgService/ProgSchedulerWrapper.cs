using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using BaseEngine;
using BaseTypes;
using CPC.Engines.Settings;

namespace CommonWin32.ProgService
{
    /// <summary>
    /// A recording of the service, as the desktop client sees it.
    /// </summary>
    public class RecordServiceStatus
    {
        public int m_SchedulerID;
        public DateTime m_UtcStartTime;
        public TimeSpan m_Duration;
        public string m_Name;
        public Channel m_Channel;
        public ERecordStatus m_RecordStatus;

        /// <summary>
        /// "scheduler id;name;channel;UTC start (ISO 8601);duration;status".
        /// </summary>
        public override string ToString()
        {
            return string.Join(";", m_SchedulerID.ToString(), m_Name, m_Channel == null ? "" : m_Channel.Name,
                m_UtcStartTime.ToString("s", CultureInfo.InvariantCulture), m_Duration.ToString("c"), m_RecordStatus.ToString());
        }
    }

    /// <summary>
    /// The hand-over between the service and the desktop client: one client at a time over TCP on
    /// this machine, at the address and port of the settings ([Service] Address, Port). UTF-8 lines.
    /// Client: "TAKE" asks for the engine, "RELEASE" gives it back (so does hanging up).
    /// Service: "CONTROL UI" (the client has it), "CANCEL" (refused), "CONTROL SERVICE" (taken
    /// back), "STATUS n" followed by n RecordServiceStatus lines.
    /// </summary>
    public static class ProgSchedulerWrapper
    {
        static readonly object g_Lock = new object();
        static TcpListener g_Listener;
        static TcpClient g_Client;
        static readonly StringBuilder g_Input = new StringBuilder();
        static bool g_bTakeRequest, g_bReleased;

        public static IPEndPoint Server_EndPoint
        {
            get { lock (g_Lock) return g_Listener == null ? null : (IPEndPoint)g_Listener.LocalEndpoint; }
        }

        /// <summary>
        /// False while the port is taken; the next call tries again.
        /// </summary>
        static bool StartIfNeed()
        {
            if (g_Listener != null)
                return true;
            IPAddress addr;
            if (!IPAddress.TryParse(CpcEnginesOptions.SchedulerServiceAddress, out addr) || !IPAddress.IsLoopback(addr))
                addr = IPAddress.Loopback;
            var l = new TcpListener(addr, CpcEnginesOptions.SchedulerServicePort);
            try
            {
                l.Start();
            }
            catch (SocketException)
            {
                return false;
            }
            g_Listener = l;
            return true;
        }

        public static void Server_Stop()
        {
            lock (g_Lock)
            {
                DropClient();
                if (g_Listener != null)
                    g_Listener.Stop();
                g_Listener = null;
                g_bTakeRequest = g_bReleased = false;
            }
        }

        static void DropClient()
        {
            if (g_Client != null)
                g_Client.Close();
            g_Client = null;
            g_Input.Clear();
        }

        /// <summary>
        /// Takes a new client (it replaces the old one) and reads what the client has sent.
        /// </summary>
        static void Poll()
        {
            if (!StartIfNeed())
                return;
            if (g_Listener.Pending())
            {
                if (g_Client != null)
                    g_bReleased = true;
                DropClient();
                g_Client = g_Listener.AcceptTcpClient();
            }
            if (g_Client == null)
                return;
            Socket s = g_Client.Client;
            try
            {
                if (s.Poll(0, SelectMode.SelectRead) && s.Available == 0)
                {
                    DropClient();
                    g_bReleased = true;
                    g_bTakeRequest = false;
                    return;
                }
                while (s.Available > 0)
                {
                    byte[] buf = new byte[s.Available];
                    int n = s.Receive(buf);
                    g_Input.Append(Encoding.UTF8.GetString(buf, 0, n));
                }
            }
            catch (SocketException)
            {
                DropClient();
                g_bReleased = true;
                return;
            }
            string text = g_Input.ToString();
            int end;
            while ((end = text.IndexOf('\n')) >= 0)
            {
                string cmd = text.Substring(0, end).Trim().ToUpperInvariant();
                text = text.Substring(end + 1);
                if (cmd == "TAKE")
                    g_bTakeRequest = true;
                else if (cmd == "RELEASE")
                    g_bReleased = true;
            }
            g_Input.Clear().Append(text);
        }

        static bool Send(string text)
        {
            if (g_Client == null)
                return false;
            try
            {
                byte[] b = Encoding.UTF8.GetBytes(text + "\n");
                g_Client.GetStream().Write(b, 0, b.Length);
                return true;
            }
            catch (IOException)
            {
                DropClient();
                return false;
            }
        }

        /// <summary>
        /// True when the client asks to take the engine.
        /// </summary>
        public static bool Server_CheckClient()
        {
            lock (g_Lock)
            {
                Poll();
                return g_bTakeRequest;
            }
        }

        public static void Server_ControlToUI()
        {
            lock (g_Lock)
            {
                g_bTakeRequest = g_bReleased = false;
                Send("CONTROL UI");
            }
        }

        public static void Server_CancelTakeControl()
        {
            lock (g_Lock)
            {
                g_bTakeRequest = false;
                Send("CANCEL");
            }
        }

        /// <summary>
        /// True when the client has given the engine back.
        /// </summary>
        public static bool Server_ControlToService()
        {
            lock (g_Lock)
            {
                Poll();
                if (!g_bReleased)
                    return false;
                g_bReleased = false;
                Send("CONTROL SERVICE");
                return true;
            }
        }

        /// <summary>
        /// Sends the recordings to the client; true when sent or no client listens.
        /// </summary>
        public static bool Server_SendStatus(List<RecordServiceStatus> list)
        {
            lock (g_Lock)
            {
                Poll();
                if (g_Client == null)
                    return true;
                var sb = new StringBuilder("STATUS " + list.Count);
                foreach (var s in list)
                    sb.Append('\n').Append(s.ToString());
                return Send(sb.ToString());
            }
        }
    }
}

/*
 * Tracks the scheduled recordings the service runs and pushes their status list to a connected UI.
 * A session is opened with its scheduler item and channel before recording starts, receives its
 * RecordProcessID in OnAfterStartRecord or is dropped when that ID is null, and is removed in
 * OnAfterStopRecord when the engine reports the matching record finished. Each of these changes
 * calls SendStatusToUI, which refreshes the live status of started recordings and sends all
 * sessions in one list.
 */
using BaseEngine;
using BaseTypes;
using CommonWin32.ProgService;
using CPC.Scheduler;
using System;
using System.Collections.Generic;

namespace NetSchedulerService
{
    class RecordSessionsManager
    {
        /// <summary>
        /// Pairs one scheduler item with its record process; m_RecordID stays null until recording
        /// starts.
        /// </summary>
        class Session
        {
            internal SchedulerItem m_Item;
            internal RecordProcessID m_RecordID = null;
            internal GraphID m_GraphID;
            internal Session(SchedulerItem item, DateTime start_Utctime, BaseTypes.Channel channel, GraphID gr)
            {
                m_Item = item;
                m_GraphID = gr;

                m_RecordServiceStatus.m_SchedulerID = item.m_ID;
                m_RecordServiceStatus.m_UtcStartTime = start_Utctime;
                m_RecordServiceStatus.m_Duration = item.m_Duration;
                m_RecordServiceStatus.m_Name = item.m_Name;
                m_RecordServiceStatus.m_Channel = channel;
            }

            /// <summary>
            /// Field initializers run before the constructor body, so this object already exists
            /// when the constructor fills it from the item, start time and channel.
            /// </summary>
            internal RecordServiceStatus m_RecordServiceStatus = new RecordServiceStatus();
        }
        private List<Session> m_List = new List<Session>();

        internal bool IsEmpty
        {
            get
            {
                return m_List.Count == 0;
            }
        }


        internal void OpenSession(SchedulerItem item, DateTime start_Utctime, Channel channel, GraphID gr)
        {
            m_List.Add(new Session(item, start_Utctime, channel, gr));
        }
        /// <summary>
        /// Matches the scheduler item by reference and acts only on the first match; a null recID
        /// removes the session, otherwise the ID and its current status are stored. Nothing is sent
        /// when no session matches.
        /// </summary>
        internal void OnAfterStartRecord(SchedulerItem item, RecordProcessID recID)
        {
            for (int c = 0; c < m_List.Count; c++)
            {
                if (m_List[c].m_Item == item)
                {
                    if (recID == null)
                    {
                        m_List.RemoveAt(c);
                    }
                    else
                    {
                        m_List[c].m_RecordID = recID;
                        m_List[c].m_RecordServiceStatus.m_RecordStatus = recID.GetStatus();
                    }
                    SendStatusToUI();
                    return;
                }
            }
        }

        /// <summary>
        /// Sessions whose recording has not started yet have no record ID and are skipped.
        /// </summary>
        internal void OnAfterStopRecord(RecordProcessID id)
        {
            for (int c = 0; c < m_List.Count; c++)
            {
                // The first session whose record ID matches is removed; with no match nothing
                // changes and nothing is sent.
                if (m_List[c].m_RecordID != null && m_List[c].m_RecordID.IsSame(id))
                {
                    m_List.RemoveAt(c);
                    SendStatusToUI();
                    return;
                }
            }
        }

        /// <summary>
        /// Sends every session, including ones still waiting to start, and an empty list when none
        /// exist. Returns Server_SendStatus's result, or true after logging an exception.
        /// </summary>
        internal bool SendStatusToUI()
        {
            try
            {

                List<RecordServiceStatus> servicesStatuses = new List<RecordServiceStatus>();
                foreach (var s in m_List)
                {
                    if (s.m_RecordID != null)
                    {
                        s.m_RecordServiceStatus.m_RecordStatus = s.m_RecordID.GetStatus();
                    }
                    servicesStatuses.Add(s.m_RecordServiceStatus);
                }
                return ProgSchedulerWrapper.Server_SendStatus(servicesStatuses);

            }
            catch (Exception e)
            {
                ServiceTools.Log(e.ToString());
            }
            return true;
        }
    }
}

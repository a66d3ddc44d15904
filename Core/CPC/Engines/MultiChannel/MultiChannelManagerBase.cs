/*
 * Declares the page interfaces and an abstract manager whose subclass builds the
 * background-record, video and PiP pages and handles the loss of the last playback graph.
 * InitEvents ties the manager to the record-state event so that one instance at a time listens,
 * with the listening instance kept in a static field.
 */
using BaseEngine;
using CPC.Engines.ProgEngine;

namespace CPC.Engines.MultiChannel
{
    public interface IBackgroundRecordPage { }
    public interface IVideoPage { }
    public interface IPipPanelsPage { }
    public class BackgroundPageStatic { }
    public class PipPanelsPageStatic { }

    /// <summary>
    /// Keeps the pages that show the graphs; the program's subclass creates them.
    /// </summary>
    public abstract class MultiChannelManagerBase
    {
        public static MultiChannelManagerBase g_MultiChannelManagerBase;

        public abstract IBackgroundRecordPage IMultiChannelCreater_CreateBackgroundRecordPage(MultiChannelManagerBase m, BackgroundPageStatic recStatci);
        public abstract IVideoPage IMultiChannelCreater_ChannelVideoPage(MultiChannelManagerBase m, GraphID id, string caption);
        public abstract void RemoveEmptyBlackPanel();
        public abstract IPipPanelsPage IMultiChannelCreater_CreatePipPanelsPage(MultiChannelManagerBase m, PipPanelsPageStatic pipStatic);
        protected abstract void OnRemoveOfLastPlaybackGraph();
        protected abstract void ChangeCurrentGraphForOSD(GraphID currentGraphID);

        /// <summary>
        /// Follows the record events: when a recording ends and no graph is left, the last playback
        /// graph is gone.
        /// </summary>
        public void InitEvents()
        {
            // Unhooking the earlier owner's handler first means each record update reaches a
            // single manager, even when InitEvents runs again on the same instance or on a new
            // one.
            if (g_EventsOwner != null)
                StaticEngineEvents.UpdateRecordState_RemoveEvent(g_EventsOwner.OnRecordState);
            g_EventsOwner = this;
            StaticEngineEvents.UpdateRecordState_AddEvent(OnRecordState);
        }
        static MultiChannelManagerBase g_EventsOwner;

        void OnRecordState(RecordProcessID id, ERecordUpdateType t, string fname, Scheduler.ESchedulerCommand cmd)
        {
            // Any update other than Started, so an end with success or with error, calls
            // OnRemoveOfLastPlaybackGraph, but only if no graph is current at that moment.
            if (t != ERecordUpdateType.Started && Main.GetGraph(GraphID.Current()) == null)
                OnRemoveOfLastPlaybackGraph();
        }
    }
}

/*
 * Multi-channel manager for the headless service: each factory for background record, video and
 * PiP pages returns null, and the panel and graph notifications do nothing, so the base manager
 * runs without any display.
 */
using BaseEngine;
using BaseTypes;
using CPC;
using CPC.Engines.MultiChannel;

namespace NetSchedulerService
{
    class ServiceMultiChannelManager : MultiChannelManagerBase
    {
        public override IBackgroundRecordPage IMultiChannelCreater_CreateBackgroundRecordPage(MultiChannelManagerBase m, BackgroundPageStatic recStatci)
        {
            return null;
        }

        public override
            IVideoPage IMultiChannelCreater_ChannelVideoPage(MultiChannelManagerBase m,
                GraphID id, string caption)
        {
            return null;
        }


        public override void RemoveEmptyBlackPanel()
        {
        }

        public override IPipPanelsPage IMultiChannelCreater_CreatePipPanelsPage(MultiChannelManagerBase m, PipPanelsPageStatic pipStatic)
        {
            return null;

        }

        override protected void OnRemoveOfLastPlaybackGraph()
        {
        }


        override protected void ChangeCurrentGraphForOSD(GraphID currentGraphID)
        {
        }
    }
}

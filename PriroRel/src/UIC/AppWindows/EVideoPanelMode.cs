namespace UIC.AppWindows
{
    /// <summary>
    /// What the video area of a window shows: the picture in one of its sizes, or a content
    /// panel (lists, guide, scheduler, teletext, scan) beside or instead of it.
    /// </summary>
    public enum EVideoPanelMode
    {
        None,
        TVNormal, Fullscreen, Small, Miniature, TopmostWindow, Live,
        RadioTop, RadioTop2, RadioList, RadioAndTvList, FullTvList,
        ChannelList, ChannelRelList,
        EpgList, EpgListVideoMixMode, EpgGrid, EpgGridVideoMixMode, OverEpgPanel,
        SchedulerTasks, Teletext, SatelliteScan, RcContentList, ExtWidthAddition,
        Vod,
    }
}

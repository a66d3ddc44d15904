namespace BaseTypes
{
    /// <summary>
    /// The icon of a channel-list entry.
    /// </summary>
    public enum EImageIndex { imgTv, imgRadio, imgFolder }
}

namespace UIC
{
    /// <summary>
    /// The kind of screen the layout is made for. Desktop windows use the TV layout.
    /// </summary>
    public enum EDisplayFormat { Mobile, Tablet, TV, TV_Full, FullScreen }
}

namespace UIC.Layouts
{
    /// <summary>
    /// The left menu that a caption bar belongs to.
    /// </summary>
    public interface IMenuCaptionPanelOwner
    {
    }
}

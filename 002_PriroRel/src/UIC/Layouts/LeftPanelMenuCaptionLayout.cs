namespace UIC.Layouts
{
    /// <summary>
    /// The caption bar over the menu: the page title and its toolbar.
    /// </summary>
    public abstract class LeftPanelMenuCaptionLayout
    {
        /// <summary>
        /// The user starts dragging the menu's edge.
        /// </summary>
        public abstract void OnResizeBegin(bool fromTouch);
        public abstract void OnResizeEnd();
    }
}

namespace UIC.AppWindows
{
    /// <summary>
    /// How a menu page or content panel is opened.
    /// </summary>
    public class MenuPanelInitParams
    {
        public MenuPanelInitParams()
        {
        }
    }
}

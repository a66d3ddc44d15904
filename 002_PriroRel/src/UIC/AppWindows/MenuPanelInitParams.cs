namespace UIC.AppWindows
{
    /// <summary>
    /// How a menu page or content panel is opened.
    /// </summary>
    public class MenuPanelInitParams
    {
        /// <summary>
        /// How the page or panel comes in.
        /// </summary>
        public UIC.Managers.AnimationManager.EEffect AnimationEffect = UIC.Managers.AnimationManager.EEffect.Slide;
        /// <summary>
        /// The video the page is about; the current one unless set.
        /// </summary>
        public BaseEngine.GraphID GraphID = BaseEngine.GraphID.Current();

        public MenuPanelInitParams()
        {
        }
    }
}

namespace UIC.AppWindows
{
    /// <summary>
    /// Which menu a menu page or context menu shows.
    /// </summary>
    public enum EMenuMode { FullMenu, GuideMenu, GuideGridMenu }

    /// <summary>
    /// How a menu page or content panel is opened.
    /// </summary>
    public class MenuPanelInitParams
    {
        public EMenuMode MenuMode = EMenuMode.FullMenu;
        /// <summary>
        /// The channel the page is about; null: the one playing.
        /// </summary>
        public CPC.Engines.SetChannelParams _SetChannelParams;

        /// <summary>
        /// How the page or panel comes in.
        /// </summary>
        public UIC.Managers.AnimationManager.EEffect AnimationEffect = UIC.Managers.AnimationManager.EEffect.Slide;
        /// <summary>
        /// The video the page is about; the current one unless set.
        /// </summary>
        public BaseEngine.GraphID GraphID = BaseEngine.GraphID.Current();
        /// <summary>
        /// The file the panel shows: a VOD catalogue.
        /// </summary>
        public string Url;

        public MenuPanelInitParams()
        {
        }

        public MenuPanelInitParams(EMenuMode mode)
        {
            MenuMode = mode;
        }
    }
}

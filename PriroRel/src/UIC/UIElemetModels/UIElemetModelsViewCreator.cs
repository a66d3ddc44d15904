using UIC.UIElemetModels.TopButtons;

namespace UIC.UIElemetModels
{
    /// <summary>
    /// Makes the platform's views of the UI core's element models, in its root group unless
    /// another group is given.
    /// </summary>
    public abstract class UIElemetModelsViewCreator
    {
        public readonly IGroup RootGroup;

        protected UIElemetModelsViewCreator(IGroup root)
        {
            RootGroup = root;
        }

        public abstract ITopButtonView CreateTopButtonView(IGroup parent, TopButtonBase model);
        public abstract ISearchTextPanelView CreateSearchTextPanelView(IGroup parent, SearchTextPanelModel model);
        /// <summary>
        /// A row of a menu page that clicks through its item.
        /// </summary>
        public abstract void CreateMenuItemView(IGroup parent, LeftMenuPages.LeftMenuItem item);
        public abstract Layouts.ICaptionTextView CreateCaptionTextView(IGroup parent, Layouts.CaptionTextModel model);
    }
}

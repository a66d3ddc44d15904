namespace UIC.UIElemetModels
{
    /// <summary>
    /// A place views are added to; the platform's layouts implement it.
    /// </summary>
    public interface IGroup
    {
        void AddChild(object view);
        /// <summary>
        /// Adds a view that takes the space the others leave; expand: it also grows with its
        /// parent.
        /// </summary>
        void AddStarChild(object view, bool expand);
        void ClearChilds();
        int GetChildCount();
        object IGroup_GetChild(int index);
        /// <summary>
        /// The platform's layout that holds the children.
        /// </summary>
        object IGroup_GetParent();
    }

    /// <summary>
    /// An item of a toolbar that takes its width from the toolbar's width budget.
    /// </summary>
    public interface ITopPanelItem
    {
        /// <summary>
        /// Takes the item's width from parentWidth; false, and the item hides, when the width left
        /// is too short.
        /// </summary>
        bool ITopPanelItem_UpdateWidthPull(ref double parentWidth);
    }
}

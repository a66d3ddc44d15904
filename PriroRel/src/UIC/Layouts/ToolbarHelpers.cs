using System.Collections.Generic;
using UIC.AppWindows;
using UIC.UIElemetModels;
using UIC.UIElemetModels.TopButtons;

namespace UIC.Layouts
{
    /// <summary>
    /// The search box of a content panel's toolbar and its button. The box shows in search mode
    /// and takes the width the other items leave.
    /// </summary>
    public class SearchEpgPanelHelper : ITopPanelItem
    {
        public SearchTextPanelModel SearchTextPanelModel;
        ISearchTextPanelView _View;

        public void Create(List<TopButtonBase> buttons, UIElemetModelsViewCreator creator, IGroup group, TopButtonsParams p, ISearchTextPanelOwner owner)
        {
            SearchTextPanelModel = new SearchTextPanelModel(p.OwnerAppWindow, false);
            _View = creator.CreateSearchTextPanelView(group, SearchTextPanelModel);
            _View.ISearchTextPanelView_SetOwner(owner);
            buttons.Add(new TopButtonSearch(creator, group, p, SearchTextPanelModel, false));
        }

        /// <summary>
        /// The box takes part in the width only in search mode.
        /// </summary>
        public void AddTopPanelItems(List<ITopPanelItem> list)
        {
            if (SearchTextPanelModel != null && SearchTextPanelModel.bSearchMode)
                list.Add(this);
        }

        public bool ITopPanelItem_UpdateWidthPull(ref double parentWidth)
        {
            return _View != null && SearchTextPanelModel.bSearchMode && _View.ITopPanelItem_UpdateWidthPull(ref parentWidth);
        }

        public bool ApplyWidth(double parentWidth)
        {
            return _View != null && _View.ApplyWidth(parentWidth);
        }
    }

    /// <summary>
    /// Shrinks the window's picture to its miniature.
    /// </summary>
    public class TopButtonWindowMinimization : TopButtonBase
    {
        public TopButtonWindowMinimization(UIElemetModelsViewCreator c, IGroup parent, TopButtonsParams p) : base(c, parent, p)
        {
        }

        public override string GetImageName()
        {
            return "toolbar_minimize";
        }

        public override void OnClick()
        {
            OwnerAppWindow.VideoPanelManager.SetMode(EVideoPanelMode.Miniature, new MenuPanelInitParams());
        }

        protected override bool IsVisibleInMode(ELeftPanelMode lp, EVideoPanelMode vp)
        {
            return vp != EVideoPanelMode.Miniature;
        }
    }

    /// <summary>
    /// Closes the window through its own close path.
    /// </summary>
    public class TopButtonWindowClose : TopButtonBase
    {
        public TopButtonWindowClose(UIElemetModelsViewCreator c, IGroup parent, TopButtonsParams p) : base(c, parent, p)
        {
        }

        public override string GetImageName()
        {
            return "toolbar_close";
        }

        public override void OnClick()
        {
            OwnerAppWindow.AsyncClose();
        }
    }

    /// <summary>
    /// The window's own buttons at the end of a toolbar: minimize and close. The picture-in-picture
    /// button is Android's, so it is not made here.
    /// </summary>
    public class WindowButtonsHelper
    {
        public TopButtonWindowMinimization TopButtonWindowMinimization;
        public TopButtonWindowClose TopButtonWindowClose;
        public TopButtonBase TopButtonAndroidPIP;

        public void Create(List<TopButtonBase> buttons, UIElemetModelsViewCreator creator, IGroup group, TopButtonsParams p, bool bMainToolbar)
        {
            if (!bMainToolbar)
                return;
            buttons.Add(TopButtonWindowMinimization = new TopButtonWindowMinimization(creator, group, p));
            buttons.Add(TopButtonWindowClose = new TopButtonWindowClose(creator, group, p));
        }

        /// <summary>
        /// The gap before the window buttons while they show.
        /// </summary>
        public double CurrentHorizontalDivModelWidth
        {
            get
            {
                bool any = (TopButtonWindowMinimization != null && TopButtonWindowMinimization.IsVisibleByMode)
                    || (TopButtonWindowClose != null && TopButtonWindowClose.IsVisibleByMode);
                return any ? Dimentions.ToolBarButtonDiv : 0;
            }
        }

        public void AddTopPanelItems(List<ITopPanelItem> list)
        {
            if (TopButtonWindowMinimization != null)
                list.Add(TopButtonWindowMinimization);
            if (TopButtonWindowClose != null)
                list.Add(TopButtonWindowClose);
        }
    }

    /// <summary>
    /// The place in the OSD toolbar where the menu caption's buttons go while the menu is hidden.
    /// </summary>
    public static class ExpandedButtonPanelForLeftCaptionMenu
    {
        public static double g_LastToolbarHeight;
        public static readonly List<ITopPanelItem> g_TopExpandedItems = new List<ITopPanelItem>();
        public static IGroup g_Place;

        public static void InitLayout2(IGroup place)
        {
            g_Place = place;
        }

        public static void DoneLayout()
        {
            g_Place = null;
            g_TopExpandedItems.Clear();
        }
    }
}

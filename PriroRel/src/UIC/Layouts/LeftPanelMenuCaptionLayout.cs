using System.Collections.Generic;
using UIC.AppWindows;
using UIC.Helpers;
using UIC.UIElemetModels;
using UIC.UIElemetModels.TopButtons;

namespace UIC.Layouts
{
    /// <summary>
    /// The platform's view of a caption text.
    /// </summary>
    public interface ICaptionTextView
    {
        void ICaptionTextView_SetText(string text);
        void ICaptionTextView_SetVisible(bool v);
    }

    /// <summary>
    /// The title of a caption bar.
    /// </summary>
    public class CaptionTextModel
    {
        readonly ICaptionTextView _View;
        bool _bVisible = true;

        public CaptionTextModel(UIElemetModelsViewCreator creator, IGroup parent)
        {
            _View = creator.CreateCaptionTextView(parent, this);
        }

        public bool IsVisible { get { return _bVisible; } }

        public void SetText(string text)
        {
            _View.ICaptionTextView_SetText(text);
        }

        public void SetVisible(bool v)
        {
            _bVisible = v;
            _View.ICaptionTextView_SetVisible(v);
        }
    }

    /// <summary>
    /// The caption bar over the menu: the page title, the search box of the channel list and the
    /// search button. Typing in the box filters the channel list as it is typed.
    /// </summary>
    public abstract class LeftPanelMenuCaptionLayout : ISearchTextPanelOwner
    {
        protected readonly IMenuCaptionPanelOwner _Owner;
        protected AppWindow OwnerAppWindow;
        protected TopButtonsParams _ButtonBaseParams;
        protected CaptionTextModel _CaptionModel;
        protected SearchTextPanelModel _SearchTextPanelModel;
        protected IEpgPanelCommands _EpgOwner;
        protected readonly List<TopButtonBase> _Buttons = new List<TopButtonBase>();
        bool _bResizing;

        protected LeftPanelMenuCaptionLayout(IMenuCaptionPanelOwner own)
        {
            _Owner = own;
        }

        protected void Create(UIElemetModelsViewCreator c, IMenuCaptionPanelOwner own, bool smallheader, IEpgPanelCommands epgOwner, AppWindow wnd)
        {
            OwnerAppWindow = wnd;
            _EpgOwner = epgOwner;
            _ButtonBaseParams = new TopButtonsParams(own, smallheader, wnd);
            _CaptionModel = new CaptionTextModel(c, c.RootGroup);
            _SearchTextPanelModel = new SearchTextPanelModel(wnd, true);
            c.CreateSearchTextPanelView(c.RootGroup, _SearchTextPanelModel).ISearchTextPanelView_SetOwner(this);
            _Buttons.Add(new TopButtonSearch(c, c.RootGroup, _ButtonBaseParams, _SearchTextPanelModel, true));
            if (wnd.ChannelSearchManager.IsSeachModeVisible())
                _SearchTextPanelModel.EnableSearchMode(true);
            _SearchTextPanelModel.OnSeachModeChange += (s, e) => OwnerAppWindow.ChannelSearchManager.SetSearchModeVisible(_SearchTextPanelModel.bSearchMode);
            if (wnd.LeftMenuPanelManager != null)
                wnd.LeftMenuPanelManager.OnMenuCaptionChanged += _CaptionModel.SetText;
        }

        /// <summary>
        /// The caption shows the page's title and the buttons of the menu mode.
        /// </summary>
        public void UpdateState2(ELeftPanelMode mode, EVideoPanelMode videoMode)
        {
            BeforeUpdate();
            _CaptionModel.SetText(OwnerAppWindow.LeftMenuPanelManager == null ? "" : OwnerAppWindow.LeftMenuPanelManager.MenuCaption);
            foreach (TopButtonBase b in _Buttons)
                b.OnUpdateVisible(mode, videoMode);
            if (!TopButtonSearch.IsChannelListMode(mode))
                _SearchTextPanelModel.EnableSearchMode(false);
            ComitUpdate(!LeftPanelMode.IsNone(mode));
            UpdateWidthOrMode();
        }

        /// <summary>
        /// The menu is shown again: the caption follows its page.
        /// </summary>
        public void OnResume()
        {
            if (OwnerAppWindow.LeftMenuPanelManager != null)
                UpdateState2(OwnerAppWindow.LeftMenuPanelManager.LeftPanelMode, OwnerAppWindow.IUIMainApi_VideoPanel_GetMode());
        }

        /// <summary>
        /// Shares the width: the buttons first, the rest to the search box.
        /// </summary>
        public void UpdateWidthOrMode()
        {
            double w = GetWidth();
            if (w <= 0 || _bResizing)
                return;
            foreach (TopButtonBase b in _Buttons)
                if (b.ITopPanelItem_UpdateWidthPull(ref w))
                    w -= _ButtonBaseParams._LocalToolBarButtonDiv;
            if (_SearchTextPanelModel.View != null && _SearchTextPanelModel.bSearchMode)
                _SearchTextPanelModel.View.ApplyWidth(w);
        }

        protected abstract double GetWidth();

        public virtual void BeforeUpdate()
        {
        }

        public virtual void ComitUpdate(bool visible)
        {
        }

        public virtual void UpdateAfterScale()
        {
            _ButtonBaseParams = new TopButtonsParams(_Owner, _ButtonBaseParams.bSmallHeader, OwnerAppWindow);
            UpdateWidthOrMode();
        }

        public virtual void OnDestroy()
        {
            if (OwnerAppWindow.LeftMenuPanelManager != null)
                OwnerAppWindow.LeftMenuPanelManager.OnMenuCaptionChanged -= _CaptionModel.SetText;
            foreach (TopButtonBase b in _Buttons)
                b.OnDestroy();
            _Buttons.Clear();
        }

        /// <summary>
        /// While the menu's edge is dragged the caption keeps its layout; it is shared again at
        /// the end.
        /// </summary>
        public virtual void OnResizeBegin(bool fromTouch)
        {
            _bResizing = true;
        }

        public virtual void OnResizeEnd()
        {
            _bResizing = false;
            UpdateWidthOrMode();
        }

        #region ISearchTextPanelOwner
        public void ISearchTextPanelOwner_OnTextChanged(string text)
        {
            OwnerAppWindow.ChannelSearchManager.SetFilter(text);
            if (OwnerAppWindow.LeftMenuPanelManager != null)
                OwnerAppWindow.LeftMenuPanelManager.UpdateMenuPanelView();
            // The new page focuses its first row; typing goes on in the box.
            if (_SearchTextPanelModel.bSearchMode && _SearchTextPanelModel.View != null)
                _SearchTextPanelModel.View.ISearchTextPanelView_DoRequestFocus();
        }

        /// <summary>
        /// Enter goes to the list of the found channels.
        /// </summary>
        public void ISearchTextPanelOwner_OnEnterKey(string text)
        {
            OwnerAppWindow.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.MoveUp);
        }

        public void ISearchTextPanelOwner_OnMenu()
        {
            _SearchTextPanelModel.EnableSearchMode(false);
            if (_EpgOwner != null)
                _EpgOwner.IEpgPanelCommands_Menu();
        }

        /// <summary>
        /// Down and Up leave the box for the list.
        /// </summary>
        public void ISearchTextPanelOwner_OnKeyPress(UICKeyEventArgs args, ref bool handled)
        {
            if (args.UpdatedKey == Actions.MyKeycode.DirDown && args.bIsDown)
                handled = OwnerAppWindow.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.MoveUp);
            else if (args.UpdatedKey == Actions.MyKeycode.DirUp && args.bIsDown)
                handled = OwnerAppWindow.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.MoveDown);
        }

        public void ISearchTextPanelOwner_OnTextBoxPanelFocus()
        {
        }
        #endregion
    }

    /// <summary>
    /// Turns a search box on and off: in the menu caption, the channel list's, shown on the
    /// channel-list pages; in a content panel's toolbar, the panel's, shown in every menu mode.
    /// </summary>
    public class TopButtonSearch : TopButtonBase
    {
        readonly SearchTextPanelModel _Search;
        readonly bool _bMenuCaption;

        public TopButtonSearch(UIElemetModelsViewCreator c, IGroup parent, TopButtonsParams p, SearchTextPanelModel search, bool menuCaption)
            : base(c, parent, p)
        {
            _Search = search;
            _bMenuCaption = menuCaption;
        }

        public static bool IsChannelListMode(ELeftPanelMode mode)
        {
            return mode == ELeftPanelMode.TV || mode == ELeftPanelMode.Guide;
        }

        public override string GetImageName()
        {
            return "toolbar_search";
        }

        public override void OnClick()
        {
            _Search.EnableSearchMode(!_Search.bSearchMode);
        }

        protected override bool IsVisibleInMode(ELeftPanelMode lp, EVideoPanelMode vp)
        {
            return !_bMenuCaption || IsChannelListMode(lp);
        }
    }
}

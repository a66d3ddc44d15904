/*
 * Models a toolbar image button and declares the platform view it drives. The view is made in the
 * constructor, and the model sends it every change. OnUpdateVisible stores whether the subclass's
 * mode rule allows the button. Focus requests and the width pull both read that flag. In the width
 * pull, a toolbar passes one width budget by ref through its items in turn, and each shown button
 * takes its width from it.
 */
using UIC.AppWindows;

namespace UIC.UIElemetModels.TopButtons
{
    /// <summary>
    /// The platform's view of a toolbar button.
    /// </summary>
    public interface ITopButtonView
    {
        void ITopButtonView_UpdateImage(bool needAnimation);
        void ITopButtonView_SetVisible(bool v);
        void ITopButtonView_SetFocusable(bool v);
        void ITopButtonView_RequestFocus();
        void ITopButtonView_SetSizeAndMargin();
        double ITopButtonView_GetWidth();
    }

    /// <summary>
    /// An image button of a toolbar. It shows in the menu and video modes its kind allows and
    /// while the toolbar's width lets it.
    /// </summary>
    public abstract class TopButtonBase : ITopPanelItem
    {
        public readonly TopButtonsParams _ButtonBaseParams;
        protected readonly ITopButtonView _View;
        bool _bVisibleByMode = true;

        protected TopButtonBase(UIElemetModelsViewCreator creator, IGroup parent, TopButtonsParams p)
        {
            _ButtonBaseParams = p;
            // This runs before a subclass constructor body, so the creator gets a model whose
            // subclass fields are still unset.
            _View = creator.CreateTopButtonView(parent, this);
        }

        protected AppWindow OwnerAppWindow { get { return _ButtonBaseParams.OwnerAppWindow; } }

        public abstract string GetImageName();
        public abstract void OnClick();

        protected virtual bool IsVisibleInMode(ELeftPanelMode lp, EVideoPanelMode vp)
        {
            return true;
        }

        public bool IsVisibleByMode { get { return _bVisibleByMode; } }

        /// <summary>
        /// The view shows or hides.
        /// </summary>
        public virtual void OnViewVisibleChange(bool v)
        {
        }

        public void SetFocusable(bool v)
        {
            _View.ITopButtonView_SetFocusable(v);
        }

        public void OnUpdateVisible(ELeftPanelMode lp, EVideoPanelMode vp)
        {
            // The flag is kept because later width pulls can only hide a button, never show one
            // its mode forbids.
            _bVisibleByMode = IsVisibleInMode(lp, vp);
            _View.ITopButtonView_SetVisible(_bVisibleByMode);
        }

        /// <summary>
        /// The image follows the button's state.
        /// </summary>
        public void UpdateImage()
        {
            _View.ITopButtonView_UpdateImage(true);
        }

        public bool RequestFocusIfVisible()
        {
            if (!_bVisibleByMode)
                return false;
            _View.ITopButtonView_RequestFocus();
            return true;
        }

        public bool ITopPanelItem_UpdateWidthPull(ref double parentWidth)
        {
            double myWidth = _View.ITopButtonView_GetWidth();
            // The budget must be strictly larger. With 100 and a width of 40, the button shows and
            // 60 is left. With 60 and a width of 60, it hides and the budget stays 60.
            bool visible = _bVisibleByMode && parentWidth > myWidth;
            _View.ITopButtonView_SetVisible(visible);
            if (!visible)
                return false;
            parentWidth -= myWidth;
            return true;
        }

        public virtual void OnDestroy()
        {
        }
    }
}

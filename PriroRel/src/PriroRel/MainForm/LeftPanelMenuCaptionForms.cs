/*
 * Builds the left-panel caption bar inside a Xamarin.Forms grid passed in by the caller, and keeps
 * that grid in step with the caption logic of the base layout. The constructor wraps the grid in a
 * horizontal group, empties it and lets the base create the elements. It then hooks search-mode
 * changes so the caption hides while searching. BeforeUpdate opens a layout batch on the grid and
 * ComitUpdate commits it, so the two calls must come in pairs.
 */
using System;

namespace PriroRel.MainForm
{
    using UIC.Layouts;
    using UIC.UIElemetModels.TopButtons;
    using H = PriroRel.UIElements;
    using L = UIC.Layouts;
    using M = UIC.LeftMenuPages;
    using N = Xamarin.Forms;
    using PriroRel.UIElements;
    using UIC.Helpers;
    using UIC.AppWindows;


    class LeftPanelMenuCaptionForms : UIC.Layouts.LeftPanelMenuCaptionLayout
    {
        Xamarin.Forms.Grid _MainLayout;

        public Xamarin.Forms.Grid MainLayout
        {
            get { return _MainLayout; }
        }

        public LeftPanelMenuCaptionForms(L.IMenuCaptionPanelOwner own,
            bool smallheader, IEpgPanelCommands epgOwner,
            Xamarin.Forms.Grid mainLayout, UIC.AppWindows.AppWindow wnd) : base(own)
        {
            _MainLayout = mainLayout;
            var c = new UIElements.UIElementCreatorForms(new H.MyGridGroupHor(_MainLayout), null, null);
            c.RootGroup.ClearChilds();
            base.Create(c, own, smallheader, epgOwner, wnd);

            this._SearchTextPanelModel.OnSeachModeChange += _SearchTextPanelModel_OnSeachModeChange;
            // If search mode is already on, the handler runs now, so the caption starts hidden
            // without waiting for a change event.
            if (_SearchTextPanelModel.bSearchMode)
                this._SearchTextPanelModel_OnSeachModeChange(this, EventArgs.Empty);
            _MainLayout.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
            _MainLayout.ColumnSpacing = _ButtonBaseParams._LocalToolBarButtonDiv;
            FrameworkConverter.SetDelayedSizeChangedIfNeed(_MainLayout, base.UpdateWidthOrMode);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _MainLayout.Children.Clear();
        }

        private void _SearchTextPanelModel_OnSeachModeChange(object sender, EventArgs e)
        {
            _CaptionModel.SetVisible(!_SearchTextPanelModel.bSearchMode);
            FrameworkConverter.ForceLayout(_MainLayout);
        }

        public override void UpdateAfterScale()
        {
            base.UpdateAfterScale();
            FrameworkConverter.ForceLayout(_MainLayout);
        }

        protected override double GetWidth()
        {
            // Usable width leaves out horizontal padding. For example, a grid 300 wide with
            // padding 10 on each side gives 280.
            return _MainLayout.Width - _MainLayout.Padding.Left - _MainLayout.Padding.Right; ;
        }

        public override void BeforeUpdate()
        {
            _MainLayout.BatchBegin();
        }
        public override void ComitUpdate(bool visible)
        {
                base.ComitUpdate(visible);
                _MainLayout.IsVisible = visible;
            _MainLayout.BatchCommit();
        }
    }
}

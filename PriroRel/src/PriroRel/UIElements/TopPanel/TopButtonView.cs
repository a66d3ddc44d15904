/*
 * Shows one top-panel button as an image button driven by a TopButtonBase model. The constructor
 * wires the button's click to the model, adds the button to the parent group, loads the model's
 * image and makes it square at the shared button size. The model hears about visibility only when
 * it actually changes, and the reported width includes the button's horizontal padding.
 */
using System;
using UIC.Managers;
using Xamarin.Forms;
using UIC.AppWindows;
using UIC.UIElemetModels;
using UIC.UIElemetModels.TopButtons;
using UIC.Helpers;
using PriroRel.MyViews;
using PriroRel.FtvAppWindows;

namespace PriroRel.UIElements.TopPanel
{
    class TopButtonView : ITopButtonView
    {
		protected ImageButtonView _ImageButton;
		TopButtonBase _Model;

		public TopButtonView(IGroup parent, TopButtonBase model)
		{
			_Model = model;
			_ImageButton = new ImageButtonView(true);
			_ImageButton.VerticalOptions = LayoutOptions.Center;
			_ImageButton._FormsMyControlHelper.Click += _Model.OnClick;
			parent.AddChild(_ImageButton);
			ITopButtonView_UpdateImage(false);
			ITopButtonView_SetSizeAndMargin();
		}

		void OnImageSkinUpdate(object sender, EventArgs e)
		{
			ITopButtonView_UpdateImage(false);
			_ImageButton.AfterScale2();
			ITopButtonView_SetSizeAndMargin();
		}
		#region ITopButtonView

		public void ITopButtonView_UpdateImage(bool needAnimation)
		{
			string ToolBarBackImageName = (_Model.GetImageName());
			// Animates only when asked and an image is already shown; otherwise the image is
			// loaded from resources directly, as on the constructor's first call.
			if (_ImageButton.Source!=null && needAnimation)
				_ImageButton.SwitchTo(ToolBarBackImageName);
			else
				_ImageButton.Source = ProgSharedRes.UIImagesManager.MyImageFromResource(ToolBarBackImageName);
		}

		public void ITopButtonView_SetVisible(bool v)
		{
			// A repeat call with the same value returns early, so OnViewVisibleChange fires only
			// on real changes.
			if (_ImageButton.IsVisible == v)
				return;
			_ImageButton.IsVisible = v;
			_Model.OnViewVisibleChange(v);
		}
		public void ITopButtonView_SetFocusable(bool v)
		{
			_ImageButton.SetFocusable(v);
		}
		public void ITopButtonView_RequestFocus()
		{
			((AppWindowForms)_Model._ButtonBaseParams.OwnerAppWindow).FocusManager.DoRequestFocus(_ImageButton);
		}
		public void ITopButtonView_SetSizeAndMargin()
		{
			_ImageButton.HeightRequest = _Model._ButtonBaseParams._LocalToolBarButtonSize;
			_ImageButton.WidthRequest = _Model._ButtonBaseParams._LocalToolBarButtonSize;
		}

		public static double GetToolBarHeight(TopButtonsParams p)
		{
			return p._LocalToolBarButtonSize;
		}

		public double ITopButtonView_GetWidth()
		{
			return _Model._ButtonBaseParams._LocalToolBarButtonSize + _ImageButton.Padding.HorizontalThickness;
		}
		#endregion ITopButtonView

	}
}

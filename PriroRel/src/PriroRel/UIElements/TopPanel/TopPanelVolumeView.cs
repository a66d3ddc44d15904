/*
 * Places a horizontal volume panel in the top panel and hands its contents and lifecycle to
 * VolumeControlHelper. Width is settled in two passes: UpdateWidthPull reserves the minimum width
 * or hides the panel. ApplyWidth then grows the panel toward the maximum from the space still
 * free. AfterCreate and OnDestroy go straight to the helper.
 */
using System;
using UIC.Actions;
using UIC.Managers;
using Xamarin.Forms;
using UIC;
using UIC.UIElemetModels;
using UIC.UIElemetModels.TopButtons;
using UIC.Helpers;
using UIC.Actions.Items;
using CPC.Engines;
using PriroRel.MyViews;
using PriroRel.MyViews.Helpers;
using PriroRel.OSD.ChannelInfo;
using UIC.AppWindows;

namespace PriroRel.UIElements.TopPanel
{
	class TopPanelVolumeView : ITopPanelItem
	{
		VolumeControlHelper _VolumeControlHelper;
		StackLayout _VolumePanel;
		bool _bVisible = true;

		/// <summary>
		/// Both limits add one toolbar button and one spacing to the volume bar's own width.
		/// </summary>
		public static double MinWidthConst { get { return Dimentions.ToolBarVolumeMinWidth + Dimentions.ToolBarButtonSize + Dimentions.ToolBarButtonDiv; } }
		public static double MaxWidthConst { get { return Dimentions.ToolBarVolumeMaxWidth + Dimentions.ToolBarButtonSize  + Dimentions.ToolBarButtonDiv; } }

        public TopPanelVolumeView(AppWindow wnd, IGroup parent)
        {
            _VolumePanel = new StackLayout() { Orientation = StackOrientation.Horizontal, WidthRequest = MinWidthConst, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Fill, Spacing = Dimentions.ToolBarButtonDiv };

			_VolumeControlHelper = new VolumeControlHelper(wnd, _VolumePanel);

			parent.AddChild(_VolumePanel);
        }

		public void AfterCreate()
		{
			_VolumeControlHelper.AfterCreate();
		}

		public void OnDestroy()
		{
			_VolumeControlHelper.OnDestroy();
		}
		#region ITopPanelItem
		public bool ITopPanelItem_UpdateWidthPull(ref double parentWidth)
		{
			double myWidth = MinWidthConst;
			// _bVisible keeps this result so ApplyWidth can tell a hidden panel.
			_bVisible = parentWidth > myWidth;
			_VolumePanel.IsVisible = _bVisible;
			if (!_bVisible)
				return false;
			parentWidth -= myWidth;
			return true;
		}
		public bool ApplyWidth(double parentWidth)
		{
			// A hidden panel gets zero width and reports false.
			if (!_bVisible)
				{_VolumePanel.WidthRequest = 0; return false;}

			// Adds the reserved minimum back to the width left; with 40 left and a minimum of 150,
			// it requests 190, capped at MaxWidthConst.
			_VolumePanel.WidthRequest = Math.Min(MaxWidthConst, parentWidth + MinWidthConst);
			return _bVisible;
		}
		#endregion ITopPanelItem
	}
}

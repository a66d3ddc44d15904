/*
 * Holds two bottom OSD panels. OSDVolume hosts the volume controls that VolumeControlHelper
 * builds. OSDZoom shows the zoom level as a percentage with a touch slider and, on touch devices,
 * a 100% reset button. Both handle keys only when the left menu mode is none: the volume keys
 * change volume or zoom, Escape closes the OSD, and Enter toggles mute or resets zoom to 100. They
 * act on key-down but report the key as handled on both press and release.
 */
using CPC.Customization;
using CPC.PlatformDepended;
using PriroRel.MyViews;
using System;
using UIC;
using UIC.Actions;
using UIC.AppWindows;
using UIC.Helpers;
using Xamarin.Forms;

namespace PriroRel.OSD
{
	class OSDVolume : BaseUIBottomPanel
	{
		StackLayout _MainLayout = new StackLayout();
		PriroRel.OSD.ChannelInfo.VolumeControlHelper _VolumeHelper;

		StackLayout _VolemeLayout = new StackLayout();

		public OSDVolume(AppWindow o) : base(o)
		{
		}

		public override View CreateView()
		{
			_MainLayout.Padding = new Thickness(Dimentions.LeftRightBorder);
			_MainLayout.Orientation = StackOrientation.Horizontal;

			// The volume row never asks for more than ToolBarVolumeMaxWidth.
			_VolemeLayout.WidthRequest = Dimentions.ToolBarVolumeMaxWidth;
			_VolemeLayout.Orientation = StackOrientation.Horizontal;
			_VolemeLayout.VerticalOptions = LayoutOptions.Center;
			_VolemeLayout.Spacing = Dimentions.ToolBarButtonDiv;

			// The helper builds the volume controls inside _VolemeLayout; AfterCreate and
			// OnDestroy forward to it.
			_VolumeHelper = new OSD.ChannelInfo.VolumeControlHelper(OwnerAppWindow, _VolemeLayout);

			_MainLayout.Children.Add(_VolemeLayout);

			// Centering is a customization setting; without it the row keeps the default layout
			// options.
			if (Manager.Current.GetDefault_BoolValue(CPC.Customization.BaseCustom.EBool.Setting_OSDVolumeCentered))
				_VolemeLayout.HorizontalOptions = LayoutOptions.CenterAndExpand;

			return _MainLayout;
		}

		public override void AfterCreate()
		{
			base.AfterCreate();
			// Requires CreateView to have run, since the helper is created there.
			_VolumeHelper.AfterCreate();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			// The helper is cleared after it is destroyed, so a repeated OnDestroy skips it.
			if (_VolumeHelper != null)
			{
				_VolumeHelper.OnDestroy();
				_VolumeHelper = null;
			}
		}

		public override void UpdateInformation()
		{
		}

		/// <returns>true если обработал</returns>
		public override bool OsdOnKeypress(UICKeyEventArgs args, ref bool ProcessByGui)
		{
			// While a menu is open, keys are left unhandled for other handlers.
			if (!LeftPanelMode.IsNone(OwnerAppWindow.IUIMainApi_GetMenuMode()))
				return false;

			switch (args.UpdatedKey)
			{
				case MyKeycode.VolumeDown:
					if (args.bIsDown)
					{
						ActionsManager._m.Execute(EAction.VolumeDown);
					}

					// Returns true on release as well, so the key-up is not passed on either.
					return true;
				case MyKeycode.VolumeUp:
					if (args.bIsDown)
					{
						ActionsManager._m.Execute(EAction.VolumeUp);
					}

					return true;
				case MyKeycode.Escape:
					if (args.bIsDown)
					{
						OwnerAppWindow.OSD.IOSDPanelOwner_Close();
					}

					return true;
				case MyKeycode.Enter:
					if (args.bIsDown)
					{
						ActionsManager._m.Execute(EAction.SwitchAudioMute);
					}

					return true;
				default:
					return false;
			}
		}
	}

	class OSDZoom : BaseUIBottomPanel
	{
		StackLayout _MainLayout = new StackLayout();

		DescriptionLabel _Percent = new DescriptionLabel();
		ZoomCustomView _ZoomView = new ZoomCustomView();

		TextButtonView _Zoom100Button = new TextButtonView();

		/// <summary>
		/// Cached by _View_SizeChanged; 0 means the reset button has not been measured yet.
		/// </summary>
		double _ButtonWidthAndSpace;
		double _Div;

		public OSDZoom(AppWindow o) : base(o)
		{
		}

		public override View CreateView()
		{
			_MainLayout.Padding = new Thickness(Dimentions.LeftRightBorder);
			_MainLayout.Orientation = StackOrientation.Horizontal;
			_MainLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
			_MainLayout.Spacing = 0;

			_Percent.Margin = new Thickness(0, 0, Dimentions.ToolBarButtonDiv, 0);
			_Percent.MinimumWidthRequest = Dimentions.TextBoxShortWidth;
			_Percent.HorizontalTextAlignment = TextAlignment.Center;
			_Percent.VerticalOptions = LayoutOptions.Center;

			_MainLayout.Children.Add(_Percent);

			_ZoomView.VerticalOptions = LayoutOptions.Center;
			_ZoomView.HeightRequest = Dimentions.ToolBarVolumeHeight;
			_MainLayout.Children.Add(_ZoomView);

			_ZoomView.TouchChanging += OnZoomTouch;

			// The reset button is built only when touch input is present.
			if (UIC.Managers.InputTypeManager.bTouchPressent)
			{
				StackLayout Zoom100 = new StackLayout();
				Zoom100.Orientation = StackOrientation.Horizontal;
				Zoom100.HorizontalOptions = new LayoutOptions(LayoutAlignment.End, true);
				_Zoom100Button.Text = "100%";
				_Zoom100Button._FormsMyControlHelper.Click += new Action(zoom100_Click);
				_Zoom100Button.FontSize = Dimentions.Font_Medium;
				Zoom100.Children.Add(_Zoom100Button);
				_MainLayout.Children.Add(Zoom100);
			}

			_MainLayout.SizeChanged += _View_SizeChanged;

			return _MainLayout;
		}

		public override void AfterCreate()
		{
			base.AfterCreate();

			UpdateValue();
		}

		private void OnZoomTouch(float v)
		{
			// Maps the slider fraction v linearly onto ZoomMin..ZoomMax, truncated by the int
			// cast. v = 0 gives ZoomMin, v = 1 gives ZoomMax, and v = 0.5 gives the midpoint.
			int newV = (int)((UIC.Actions.Items.ZoomIn.ZoomMax - UIC.Actions.Items.ZoomIn.ZoomMin) * v + UIC.Actions.Items.ZoomIn.ZoomMin);
			if (_ZoomView == null)
				return;

			if (_ZoomView.Value != newV)
			{
				// The UI-thread callback checks _ZoomView again under the lock, because OnDestroy
				// may have cleared it after the post.
				Sync.UIRunAsync(() =>
				{
					lock (this)
					{
						if (_ZoomView != null)
						{
							_ZoomView.Value = newV;
							UIC.Actions.Items.ZoomIn.SetZoom(newV);
							UpdateValue();
						}
					}
				});
			}
		}

		private void _View_SizeChanged(object sender, System.EventArgs e)
		{
			if (_ZoomView == null)
				return;

			int maxSize = Dimentions.ToolBarVolumeMaxWidth;

			// The button width is read on the first resize after the button is laid out and then
			// cached. Before that (width -1) it is read again on each resize.
			if (_ButtonWidthAndSpace == 0)
			{
				_Div = Dimentions.ToolBarButtonDiv;
				// Resolves to 0 while the button has no positive width, so the next resize
				// measures it again.
				_ButtonWidthAndSpace = _Zoom100Button != null && _Zoom100Button.Width > 0 ?
					_Zoom100Button.Width + _Zoom100Button.Margin.HorizontalThickness : 0;
			}

			// Width left for the slider after its X offset, the button and the right padding.
			// Example: 800 - 120 - 90 - 10 = 580, then capped at maxSize.
			double Left = _MainLayout.Width - _ZoomView.X - _ButtonWidthAndSpace - _MainLayout.Padding.Right;
			if (Left > maxSize)
				Left = maxSize;

			_ZoomView.WidthRequest = Left;
		}

		public override void OnDestroy()
		{
			// Clears _ZoomView under the same lock that UpdateValue and the touch callback take,
			// so those stop touching the slider.
			lock (this)
			{
				_MainLayout.SizeChanged -= _View_SizeChanged;

				_ZoomView = null;
				base.OnDestroy();
			}
		}

		public void UpdateValue()
		{
			lock (this)
			{
				if (_ZoomView != null)
				{
					// Reads the current zoom and shows it both as text and on the slider.
					int zoom = UIC.Actions.Items.ZoomIn.GetZoom();

					if (_Percent != null)
						_Percent.Text = zoom.ToString() + "%";

					_ZoomView.Value = zoom;
				}
			}
		}

		public override void UpdateInformation()
		{
			UpdateValue();
		}


		/// <returns>true если обработал</returns>
		public override bool OsdOnKeypress(UICKeyEventArgs args, ref bool ProcessByGui)
		{
			if (!LeftPanelMode.IsNone(OwnerAppWindow.IUIMainApi_GetMenuMode()))
				return false;

			switch (args.UpdatedKey)
			{
				case MyKeycode.VolumeDown:
					if (args.bIsDown)
					{
						ActionsManager._m.Execute(EAction.ZoomOut);
					}

					return true;
				case MyKeycode.VolumeUp:
					if (args.bIsDown)
					{
						ActionsManager._m.Execute(EAction.ZoomIn);
					}

					return true;
				case MyKeycode.Escape:
					if (args.bIsDown)
					{
						OwnerAppWindow.OSD.IOSDPanelOwner_Close();
					}

					return true;
				case MyKeycode.Enter:
					if (args.bIsDown)
					{
						// Enter resets zoom to 100% and refreshes the text and slider, just as the
						// touch button does.
						UIC.Actions.Items.ZoomIn.SetZoom(100);
						UpdateValue();
					}

					return true;
				default:
					return false;
			}
		}

		void zoom100_Click()
		{
			UIC.Actions.Items.ZoomIn.SetZoom(100);
			UpdateValue();
		}
	}
}

/*
 * Shows battery level as an icon in the top panel and, after a tap, as a percentage on the
 * window's clock view for about three seconds. OnTimer reads the platform battery level and keeps
 * the percentage shown while the tap is recent. Once three seconds have passed, it clears the
 * percentage with -1. The tap handler and OnDestroy share a lock on this object and the
 * _bTerminated flag, so taps after destroy do nothing.
 */
using System;
using UIC;
using UIC.Actions.Items;
using UIC.AppWindows;
using UIC.Helpers;
using UIC.Managers;
using UIC.UIElemetModels;
using UIC.UIElemetModels.TopButtons;
using Xamarin.Forms;
using PriroRel.MyViews;
using PriroRel.MyViews.Helpers;

namespace PriroRel.UIElements.TopPanel
{
	class TopPanelBattaryLevelView : ITopPanelItem
	{
		BattaryLevelView _BattaryLevelView;
		/// <summary>
		/// Starting at -1 means a first reading from 0 to 1 always differs by more than 0.02 and is
		/// shown.
		/// </summary>
		float _lastValue = -1;
		bool _bTerminated;

		double _FixedWidth;

		DateTime _TouchTime = DateTime.MinValue;

		UIC.AppWindows.AppWindow OwnerAppWindow;
		public TopPanelBattaryLevelView(IGroup parent, AppWindow o)
		{
			OwnerAppWindow = o;

			FtvPlatformDepended.BatteryLevel.OnCreate();

			_BattaryLevelView = new BattaryLevelView();
			_BattaryLevelView.WidthRequest = _FixedWidth = Dimentions.ToolBarButtonSize;
			_BattaryLevelView.HeightRequest = Dimentions.ToolBarButtonSize;
			_BattaryLevelView.VerticalOptions = LayoutOptions.Center;
			_BattaryLevelView.HorizontalOptions = LayoutOptions.Center;
			parent.AddChild(_BattaryLevelView);

			_BattaryLevelView.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(OnTouch) });
		}
		void OnTouch()
		{
			lock (this)
			{
				if (_bTerminated)
					return;
				_TouchTime = DateTime.UtcNow;
				// Value is a fraction and the cast truncates: 0.57 shows 57, 0.999 shows 99.
				OwnerAppWindow.OSD.DoClockViewSetPercent((int)(_BattaryLevelView.Value * 100));
			}
		}
		public void OnTimer()
		{
			try
			{
				if (!FtvPlatformDepended.BatteryLevel.IsNeedBattery())
					return;
				float value = FtvPlatformDepended.BatteryLevel.GetBatteryLevelF();

				if (_TouchTime != DateTime.MinValue)
				{
					// A tap at 10.0 s keeps the percentage updated on ticks before 13.0 s; the
					// first tick at or after 13.0 s clears it.
					if (DateTime.UtcNow - _TouchTime >= TimeSpan.FromSeconds(3))
					{
						_TouchTime = DateTime.MinValue;
						OwnerAppWindow.OSD.DoClockViewSetPercent(-1);
					}
					else
					{
						OwnerAppWindow.OSD.DoClockViewSetPercent((int)(value * 100));
					}
				}
				// Changes under 0.02 are ignored: from 0.50, a reading of 0.51 is skipped but 0.53
				// is applied.
				if (Math.Abs(_lastValue - value) < 0.02)
					return;
				_lastValue = value;
				_BattaryLevelView.Value = value;
			}
			catch { }
		}
		#region ITopPanelItem
		public bool ITopPanelItem_UpdateWidthPull(ref double parentWidth)
		{
			double myWidth = _FixedWidth;
			// Same pull rule as the other top-panel items, using the fixed width set in the
			// constructor.
			bool isVisible = parentWidth > myWidth;
			_BattaryLevelView.IsVisible = isVisible;
			if (!isVisible)
				return false;
			parentWidth -= myWidth;
			return true;
		}
		#endregion ITopPanelItem

		public void OnDestroy()
		{
			lock (this)
			{
				_bTerminated = true;
				FtvPlatformDepended.BatteryLevel.OnDestroy();
			}
		}
	}
}

/*
 * Puts the clock in the top panel and passes timer ticks and destruction on to it. Clicking the
 * clock takes a screenshot in screenshot mode; otherwise it opens the guide only when the current
 * channel has EPG events. Its layout width is the clock's laid-out width plus its margins.
 */
using UIC;
using UIC.Actions.Items;
using UIC.AppWindows;
using UIC.Helpers;
using UIC.Managers;
using UIC.UIElemetModels;
using UIC.UIElemetModels.TopButtons;
using Xamarin.Forms;
using BaseEngine;
using BaseTypes;
using CPC;
using CPC.Customization;
using CPC.Engines;
using CPC.PlatformDepended;
using ProvidersEngine;
using NoPCL;
using PriroRel.MyViews;
using ProgSharedRes;
using ChList;
using EPG;
using EPG.Data;
using PriroRel.MyViews.Helpers;

namespace PriroRel.UIElements.TopPanel
{
	class TopPanelClockView : ITopPanelItem
	{
		public PriroRel.MyViews.ClockView _Clock;

		public TopPanelClockView(IGroup parent, AppWindow o)
		{
			_Clock = new PriroRel.MyViews.ClockView(o);
			_Clock.VerticalOptions = LayoutOptions.Center;
			_Clock.HorizontalOptions = LayoutOptions.Center;
			_Clock.Margin = new Thickness(Dimentions.LeftRightBorder, 0, 0, 0);
			_Clock._FormsMyControlHelper.Click += Clock_Click;
			parent.AddChild(_Clock);
		}
		public void OnDestroy()
		{
			_Clock.OnDestroy();
		}
		public void OnTimer()
		{
			_Clock.OnTimer();
		}
		public bool ITopPanelItem_UpdateWidthPull(ref double parentWidth)
		{
			// Uses the clock's current laid-out Width, which Xamarin.Forms keeps at -1 before the
			// first layout.
			double myWidth = _Clock.Width + _Clock.Margin.HorizontalThickness;
			bool isVisible = parentWidth > myWidth;
			_Clock.IsVisible = isVisible;
			if (!isVisible)
				return false;
			parentWidth -= myWidth;
			return true;
		}

		private void Clock_Click()
		{
			if (GlobalCPC.bScreenShortMode)
			{
				CPC.PlatformDepended.PlatformDepended.Application.ScreenShot(null);
				return;
			}
			if (IsEpgEventsInCurrentNode)
			{
				UIC.Actions.Items.SwitchToGuide.ShowGuide();
			}
		}

		/// <summary>
		/// False when there is no current channel ID, no global EPG channel for it, or that channel
		/// has no events.
		/// </summary>
		bool IsEpgEventsInCurrentNode
		{
			get
			{
				ChannelID id = CurrentChannelStore.UI_GetCurrent_ChannelID(GraphID.Current());
				if (id.IsEmpty())
					return false;
				EpgChannel channel = EpgInstance.MainStorage.FindGlobal(id);
				if (channel == null)
					return false;
				if (channel.Events.Count > 0)
					return true;
				return false;
			}
		}
	}
}

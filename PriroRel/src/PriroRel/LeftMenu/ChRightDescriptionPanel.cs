/*
 * Shows a channel's EPG event list in the window's right description area and passes event clicks
 * to EpgListPanel.OnEpgEventClick. The constructor builds the list and wraps it in a vertically
 * filling layout. It hands that layout to the window's PanelsLayoutManagerForms, and Hide clears
 * it there again. Update fills the list and stores the node that every later click passes along.
 */
using UIC.AppWindows;
using CPC.Engines;
using BaseEngine;
using EPG;
using EPG.Data;
using PriroRel.UIEpg;
using CPC.PlatformDepended;
using BaseTypes;
using PriroRel.MainForm;
using Xamarin.Forms;

namespace PriroRel.LeftMenu
{
	class ChRightDescriptionPanel : ChRightDescriptionPanelBase
	{
		BaseEpgEventsListView _EpgEventsListView;
		UIC.AppWindows.AppWindow OwnerAppWindow;
		/// <summary>
		/// Node from the most recent Update call; until Update runs, clicks pass null here.
		/// </summary>
		ChList.Node _LastChNode;

		StackLayout _MainLayout = new StackLayout();
		public ChRightDescriptionPanel(UIC.AppWindows.AppWindow wnd)
		{
			_EpgEventsListView = new MyViews.UIEPG.NativeEpgEventsListView2();
			OwnerAppWindow = wnd;
			_EpgEventsListView.OnRightMouseOrLongClick += ItemRightClick;
			_EpgEventsListView.OnEventClick += ItemClick;
			View view = _EpgEventsListView.OnCreate(true, false);
			_MainLayout.Children.Add(view);
			view.VerticalOptions = LayoutOptions.FillAndExpand;
			_MainLayout.VerticalOptions = LayoutOptions.FillAndExpand;
			((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout).SetRightDesctiptionView(_MainLayout);
			_EpgEventsListView.DoRequestFocus();
		}
		/// <summary>
		/// Plain clicks and right-click or long-press (ItemRightClick) go to the same handler and
		/// differ only in the bool flag, false here and true there.
		/// </summary>
		void ItemClick(EpgEvent ev)
		{
			EpgListPanel.OnEpgEventClick(ev, false, _EpgEventsListView, _EpgEventsListView.CurrentEpgChannel, _LastChNode, OwnerAppWindow);
		}
		void ItemRightClick(EpgEvent ev)
		{
			EpgListPanel.OnEpgEventClick(ev, true, _EpgEventsListView, _EpgEventsListView.CurrentEpgChannel, _LastChNode, OwnerAppWindow);
		}
		public override bool IsVisible()
		{
			return _MainLayout != null && _MainLayout.IsVisible;
		}
		/// <summary>
		/// This detaches the layout from the window and hides it, so IsVisible reads false.
		/// </summary>
		public override void Hide()
		{
			((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout).SetRightDesctiptionView(null);
			_MainLayout.IsVisible = false;
		}

		public override void Update(Channel ch, EpgChannel epgChannel, ChList.Node node)
		{
			_LastChNode = node;
			// The Channel argument is not used here; only the EPG channel fills the list.
			_EpgEventsListView.SetEventsList(epgChannel, false);
		}
		public override void RequestFocus()
		{
			_EpgEventsListView.DoRequestFocus();
		}
	}
}

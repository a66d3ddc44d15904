/*
 * Builds the on-screen toolbar row as a Xamarin.Forms grid and keeps its buttons and info views in
 * step with the menu and video panel modes. CreateView fills the grid in a fixed order and places
 * the caption-menu panel first or last depending on Options.RightMenuMode. It also registers
 * UpdateVisibleOfButtons for size changes, and AfterCreate then subscribes to menu mode changes.
 * Each mode change pushes focusability and visibility to every button in _Buttons, and each resize
 * hands the free width to items in priority order, with the remainder going to the volume view. A
 * lock on the instance and the _bTerminated flag stop resize and timer work once OnDestroy has
 * run.
 */
using System.Collections.Generic;
using CPC.PlatformDepended;
using UIC;
using UIC.AppWindows;
using UIC.Layouts;
using UIC.PlatformDepended;
using UIC.UIElemetModels;
using UIC.UIElemetModels.TopButtons;
using Xamarin.Forms;

namespace PriroRel.OSD
{
	class OSDToolbar : BaseUITopPanel
	{
		/// <summary>
		/// Grid returned by InitLayout. UpdateVisibleOfButtons subtracts its width and margin from
		/// the free width, and CreateView sets it in both menu modes.
		/// </summary>
		Grid _LeftMenuExpendedPanelStackLayout;
		Grid _MainLayout = new DefaultFrameworkGrid("OSDToolbar");

		/// <summary>
		/// Shared by every button that CreateView creates, so all buttons get the same owner window
		/// and settings.
		/// </summary>
		TopButtonsParams _ButtonBaseParams;
		/// <summary>
		/// Every button added here gets focus and visibility updates on mode changes and is
		/// destroyed in OnDestroy.
		/// </summary>
		List<TopButtonBase> _Buttons = new List<TopButtonBase>();

		TopButtonChannelContextMenu _TopButtonChannelContextMenu;
		TopButtonCast _TopButtonCast;
		VodOsdToolbarTopButtonBackButton _BackButtonForVod;
		TopButtonLock _TopButtonLock;
		TopButtonRightDescription _TopButtonRightDescription;

		PriroRel.UIElements.TopPanel.TopPanelClockView _TopPanelClockView;
		PriroRel.UIElements.TopPanel.TopPanelBattaryLevelView _TopPanelBattaryLevelView;
		PriroRel.UIElements.TopPanel.TopPanelVolumeView _TopPanelVolumeView;
		SearchEpgPanelHelper _SearchEpgPanelHelper;
		WindowButtonsHelper _WindowButtonsHelper;

		/// <summary>
		/// Set under the instance lock in OnDestroy; the resize and timer callbacks check it under
		/// the same lock before touching views.
		/// </summary>
		bool _bTerminated = false;

		/// <summary>
		/// The margin goes on the side that faces the rest of the toolbar: right when the menu is
		/// on the left, left in right-menu mode. The grid is added to parent and also handed,
		/// wrapped as a horizontal group, to ExpandedButtonPanelForLeftCaptionMenu.InitLayout2.
		/// </summary>
		public static Grid InitLayout(IGroup parent)
		{
			DefaultFrameworkGrid StatusPanelStackLayout = new DefaultFrameworkGrid("InitLayout");
			StatusPanelStackLayout.ColumnSpacing = Dimentions.ToolBarButtonDiv;
			if (!Options.RightMenuMode)
			{
				StatusPanelStackLayout.Margin = new Thickness(0, 0, Dimentions.VerticalGroupsDiv, 0);
			}
			else
			{
				StatusPanelStackLayout.Margin = new Thickness(Dimentions.VerticalGroupsDiv, 0, 0, 0);
			}
			parent.AddChild(StatusPanelStackLayout);

			ExpandedButtonPanelForLeftCaptionMenu.InitLayout2(
				new UIElements.MyGridGroupHor(StatusPanelStackLayout)
			);

			return StatusPanelStackLayout;
		}

		public OSDToolbar(AppWindow o) : base(o) 
		{ 
			_ButtonBaseParams = new TopButtonsParams(
				null,
				false,
				OwnerAppWindow
			);
		}

		public override View CreateView()
		{
			// The volume view is built only when audio control is not external and the main engine
			// is not an external player; otherwise _TopPanelVolumeView stays null.
			bool bShowVolume = CPC.Engines.Audio.ControlType != CPC.Engines.Audio.EControlType.External && !CPC.Engines.Main.IsExternalPlayer;

			_MainLayout.ColumnSpacing = Dimentions.ToolBarButtonDiv;
			_MainLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

			var FormsPanelGroup = new UIElements.MyGridGroupHor(_MainLayout);
			var MyElementCreator = new UIElements.UIElementCreatorForms(FormsPanelGroup);

			_MainLayout.RowDefinitions.Add(new RowDefinition()
			{
				Height = GridLength.Auto,
			});

			// In left-menu mode the caption panel is created before any other child, so it sits at
			// the start of the row.
			_MainLayout.ColumnDefinitions.Clear();
			if (!Options.RightMenuMode)
				_LeftMenuExpendedPanelStackLayout = InitLayout(FormsPanelGroup);

			// The VOD back button exists only when a second tap does not open the channel list;
			// otherwise _BackButtonForVod stays null.
			if (!OwnerAppWindow.VideoTapMode.bOpenChannelListBySecondTap)
			{
				var FormsPanelGroupToLeftToBackButton = new UIElements.UIElementCreatorForms(FormsPanelGroup);
				_Buttons.Add(_BackButtonForVod = new VodOsdToolbarTopButtonBackButton(FormsPanelGroupToLeftToBackButton, FormsPanelGroupToLeftToBackButton.RootGroup, _ButtonBaseParams));
			}

			_TopPanelClockView = new UIElements.TopPanel.TopPanelClockView(FormsPanelGroup, OwnerAppWindow);

			if (FtvPlatformDepended.BatteryLevel.IsNeedBattery())
				_TopPanelBattaryLevelView = new UIElements.TopPanel.TopPanelBattaryLevelView(FormsPanelGroup, OwnerAppWindow);

			_MainLayout.ColumnDefinitions.Add(new ColumnDefinition()
			{
				Width = GridLength.Star,
			});

			if (bShowVolume)
			{
				_TopPanelVolumeView = new UIElements.TopPanel.TopPanelVolumeView(OwnerAppWindow, FormsPanelGroup);
			}

			if (_SearchEpgPanelHelper != null)
				_SearchEpgPanelHelper.Create(_Buttons, MyElementCreator, FormsPanelGroup, _ButtonBaseParams, null);

			_Buttons.Add(_TopButtonLock = new TopButtonLock(MyElementCreator, FormsPanelGroup, _ButtonBaseParams));
			_Buttons.Add(_TopButtonRightDescription = new TopButtonRightDescription(MyElementCreator, FormsPanelGroup, _ButtonBaseParams, _TopButtonLock));

			// The channel context menu goes before the window buttons without PIP support and
			// after them with it, so exactly one instance is created.
			if (!MultiWindow.IsAndroidPIPSupported())
			{
				_Buttons.Add(_TopButtonChannelContextMenu = new TopButtonChannelContextMenu(MyElementCreator, FormsPanelGroup, _ButtonBaseParams));
			}

			_WindowButtonsHelper = new WindowButtonsHelper();
			_WindowButtonsHelper.Create(_Buttons, MyElementCreator, FormsPanelGroup, _ButtonBaseParams, true);

			if (MultiWindow.IsAndroidPIPSupported())
			{
				_Buttons.Add(_TopButtonChannelContextMenu = new TopButtonChannelContextMenu(MyElementCreator, FormsPanelGroup, _ButtonBaseParams));
			}

			// From here on, layout size changes run UpdateVisibleOfButtons, which needs
			// _WindowButtonsHelper and the caption panel grid to be set by then.
			FrameworkConverter.SetDelayedSizeChangedIfNeed(_MainLayout, UpdateVisibleOfButtons);

			// In right-menu mode the caption panel is created last, so it sits at the end of the
			// row.
			if (Options.RightMenuMode)
				_LeftMenuExpendedPanelStackLayout = InitLayout(FormsPanelGroup);

			// Applies the current menu mode at once, so the buttons start with the right focus and
			// visibility before any change event arrives.
			LeftMenuPanelManager_OnChangeMeniMode(
				OwnerAppWindow.LeftMenuPanelManager.LeftPanelMode
			);

			OwnerAppWindow.ChRightDescriptionPanelManager.OnVisibleChanged += ChRightDescriptionPanelManager_OnVisibleChanged;

			return _MainLayout;
		}

		/// <summary>
		/// Ignores HideFromBack and re-reads the current menu mode from the window.
		/// </summary>
		private void ChRightDescriptionPanelManager_OnVisibleChanged(bool HideFromBack)
		{
			LeftMenuPanelManager_OnChangeMeniMode(
				OwnerAppWindow.IUIMainApi_GetMenuMode()
			);
		}

		void LeftMenuPanelManager_OnChangeMeniMode(ELeftPanelMode mode)
		{
			EVideoPanelMode videoPanelMode = OwnerAppWindow.IUIMainApi_VideoPanel_GetMode();

			// Buttons lose focus in the NoneWithRecInfo and NoneInFocus modes and keep it in every
			// other mode.
			bool bButtonsFocusable = mode != ELeftPanelMode.NoneWithRecInfo && mode != ELeftPanelMode.NoneInFocus;
			foreach (var Button in _Buttons)
			{
				Button.SetFocusable(bButtonsFocusable);
				Button.OnUpdateVisible(mode, videoPanelMode);
			}

			if (_BackButtonForVod != null)
				_BackButtonForVod.OnUpdateVisible(mode, OwnerAppWindow.IUIMainApi_VideoPanel_GetMode());
		}

		public override void AfterCreate()
		{
			if (_TopPanelVolumeView != null)
				_TopPanelVolumeView.AfterCreate();

			// Unsubscribed in OnDestroy.
			OwnerAppWindow.LeftMenuPanelManager.OnChangeMenuMode += LeftMenuPanelManager_OnChangeMeniMode;
		}

		/// <summary>
		/// Splits the toolbar width among the items in _listByPriority order. Each item takes what
		/// it needs from FreeWidth, and whatever remains goes to the volume view and the
		/// search panel.
		/// </summary>
		void UpdateVisibleOfButtons()
		{
			// Recorded before the lock and the termination check, so it is updated even after
			// OnDestroy.
			ExpandedButtonPanelForLeftCaptionMenu.g_LastToolbarHeight = _MainLayout.Height;

			lock (this)
			{
				if (_bTerminated)
					return;
				// Skips passes made before the grid has a real width.
				if (_MainLayout.Width <= 0)
					return;

				int RightAdd = 0;

				var Div = _MainLayout.ColumnSpacing;

				// Example: a width of 1000 with padding 10 on each side leaves 1000 - 20 = 980
				// before the fixed parts are subtracted.
				double FreeWidth = _MainLayout.Width - _MainLayout.Padding.HorizontalThickness;

				// После этого _HorizontalDivModel посчитан
				FreeWidth -= _WindowButtonsHelper.CurrentHorizontalDivModelWidth;

				// Всегда
				FreeWidth -= Div * 3;

				FreeWidth -=
					_LeftMenuExpendedPanelStackLayout.Width
					+ _LeftMenuExpendedPanelStackLayout.Margin.HorizontalThickness;

				FreeWidth -= RightAdd; // Иначе в правой части наложатся элементы

				EVideoPanelMode mode = OwnerAppWindow.IUIMainApi_VideoPanel_GetMode();
				bool isInSmallPlayer =
					mode == EVideoPanelMode.Small ||
					mode == EVideoPanelMode.OverEpgPanel;

				// List order is priority, and earlier items take width first. In the small player
				// the clock moves near the end and the volume view moves ahead of the search
				// items.
				List<ITopPanelItem> _listByPriority = new List<ITopPanelItem>();

				_listByPriority.Add(_TopButtonChannelContextMenu);
				_listByPriority.Add(_BackButtonForVod);

				if (!isInSmallPlayer)
					_listByPriority.Add(_TopPanelClockView);

				_listByPriority.Add(_WindowButtonsHelper.TopButtonWindowMinimization);
				_listByPriority.Add(_WindowButtonsHelper.TopButtonWindowClose);

				_listByPriority.AddRange(ExpandedButtonPanelForLeftCaptionMenu.g_TopExpandedItems);

				_listByPriority.Add(_TopButtonRightDescription);
				if (isInSmallPlayer)
					_listByPriority.Add(_TopPanelVolumeView);

				if (_SearchEpgPanelHelper != null)
					_SearchEpgPanelHelper.AddTopPanelItems(_listByPriority);

				if (!isInSmallPlayer)
					_listByPriority.Add(_TopPanelVolumeView);

				if (isInSmallPlayer)
					_listByPriority.Add(_TopPanelClockView);

				_listByPriority.Add(_TopPanelBattaryLevelView);

				_listByPriority.Add(_WindowButtonsHelper.TopButtonAndroidPIP);

				_listByPriority.Add(_TopButtonLock);
				_listByPriority.Add(_TopButtonCast);

				// Each non-null item lowers FreeWidth by what it takes. When it reports true, one
				// column spacing is also deducted. Example: with 690 free, Div 10 and three items
				// of 100 that each return true, 690 - 3 × 110 = 360 remains.
				foreach (var t in _listByPriority)
				
					if (t != null)
						if (t.ITopPanelItem_UpdateWidthPull(ref FreeWidth))
							FreeWidth -= Div;

				// The volume view gets whatever the prioritized items left.
				if (_TopPanelVolumeView != null)
					_TopPanelVolumeView.ApplyWidth(FreeWidth + RightAdd);

				if (_SearchEpgPanelHelper != null)
				{
					// The search panel takes its own share first and then receives the remaining
					// width.
					_SearchEpgPanelHelper.ITopPanelItem_UpdateWidthPull(ref FreeWidth);

					_SearchEpgPanelHelper.ApplyWidth(FreeWidth + RightAdd);
				}
			}
		}

		public override void OnTimer()
		{
			// Posts the clock and battery refresh to the UI thread. Any exception raised there is
			// caught and discarded.
			Sync.UIRunAsync(
			() =>
			{
				try
				{
					lock (this)
					{
						if (!_bTerminated)
						{
							if (_TopPanelClockView != null)
								_TopPanelClockView.OnTimer();
							if (_TopPanelBattaryLevelView != null)
								_TopPanelBattaryLevelView.OnTimer();
						}
					}
				}
				catch
				{
				}
			});
		}

		/// <summary>
		/// The flag is set under the lock, so a resize or timer callback that takes the lock
		/// afterwards does nothing.
		/// </summary>
		public override void OnDestroy()
		{
			OwnerAppWindow.ChRightDescriptionPanelManager.OnVisibleChanged -= ChRightDescriptionPanelManager_OnVisibleChanged;
			base.OnDestroy();

			lock (this)
			{
				_bTerminated = true;

				ExpandedButtonPanelForLeftCaptionMenu.DoneLayout();

				OwnerAppWindow.LeftMenuPanelManager.OnChangeMenuMode -= LeftMenuPanelManager_OnChangeMeniMode;

				foreach (var Button in _Buttons)
					Button.OnDestroy();

				if (_TopPanelVolumeView != null)
					_TopPanelVolumeView.OnDestroy();

				if (_TopPanelClockView != null)
					_TopPanelClockView.OnDestroy();
				if (_TopPanelBattaryLevelView != null)
					_TopPanelBattaryLevelView.OnDestroy();
			}
		}
	}
}

/*
 * Builds and runs an equalizer panel as a Xamarin.Forms grid. It holds a row of controls
 * (equalizer button, preset name, timeshift button, spectrum button) and, on demand, a spectrum
 * view and an equalizer bands panel, arranged according to the layout mode. CreateView4 builds the
 * grid and starts a System.Timers.Timer. On each tick the panel moves to the UI thread and asks
 * the engine for its equalizer: a change in whether one exists triggers a full refresh of buttons,
 * preset text and spectrum, and otherwise the spectrum values and button states are refreshed.
 * Which parts are shown is kept in Options flags per layout mode, and the first PLAY status shows
 * the bands once. OnDestroy stops the timer and sets a flag that makes UI callbacks queued earlier
 * do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using UIC;
using System.Timers;

namespace PriroRel.VideoPanels.Equalizer
{
	// Equalizer on videoPanel
	internal class EqualizerPanel : UIC.UicApi.IEqualizerIternalApi
	{
		public enum EEqLayoutMode
		{
			/// <summary>
			/// канал идёт TV, на видео накладывается OSD, там части Equalizer и видео
			/// </summary>
			OsdVideo,
			/// <summary>
			/// Portret. Канал радио. На видео накладывается OSD. Отображается спектр сверху, а Equalizer снизу OSD
			/// </summary>
			PortretRadio,
			/// <summary>
			/// Landscape. Канал радио. На видео накладывается OSD. Отображается равномерно спектр и экализер OSD
			/// </summary>
			LandscapeRadio
		}
		/// <summary>
		/// Fixed at construction; it selects the grid shape, the cells of spectrum and bands, which
		/// Options flag stores spectrum visibility, and whether OK/Back closes the OSD or hides
		/// parts.
		/// </summary>
		EEqLayoutMode _EqLayoutMode;

		/// <summary>
		/// Timer intervals in milliseconds: 50 while a spectrum view exists, 300 otherwise;
		/// EnableSpectrumView switches between them.
		/// </summary>
		const int TIMER_WITH_STECTRUM = 50;
		const int TIMER_WITHOUT_STECTRUM = 300;

		/// <summary>
		/// Returned by CreateView4; the spectrum view and bands panel are added to and removed from
		/// its children at run time.
		/// </summary>
		Grid _RootLayout = new DefaultFrameworkGrid("EqualizerPanel");

		// buttons layout
		StackLayout _EqualizerButtonsLayout = new StackLayout();
		MyViews.CaptionLabel _EqualizerModeText = new MyViews.CaptionLabel();
		MyViews.ImageButtonView _EqualizarButton = new MyViews.ImageButtonView(true);
		MyViews.ImageButtonView _TimeshiftSwitcherImageButton = new MyViews.ImageButtonView(true);
		MyViews.ImageButtonView _SpectrumButton = new MyViews.ImageButtonView(true);

		/// <summary>
		/// Null while hidden; EnableSpectrumView creates and drops it, and the sizing, key and
		/// timer code test for null to know whether a spectrum is on screen.
		/// </summary>
		MyViews.SpectrumView _SpectrumView;
		/// <summary>
		/// Null while hidden; EnableEqBands creates and drops it, and most key handlers route
		/// Right/Up into it only when it exists.
		/// </summary>
		EqualizerBandsPanel _EqualizerBandsPanel;

		/// <summary>
		/// Created once in CreateView4 and set to null in OnDestroy; Elapsed fires off the UI
		/// thread, so OnTimer posts its work to the UI thread.
		/// </summary>
		System.Timers.Timer _Timer;

		double _EqMaxHeightDip;		// max height in dip.Less 0 if no limit. in PortretRadio, this is height of Spectrum
		double _EqMaxHeightKoof;	// max height in koof from screen. Less 0 if no limit
		/// <summary>
		/// Height left for spectrum and bands after the button row, set by OnSizeChanged; -1 until
		/// that is called.
		/// </summary>
		double _MaxHeightForEqPanel = -1;

		/// <summary>
		/// Set by OnDestroy; checked by posted UI callbacks and by Select, because timer ticks and
		/// playback events can still arrive after teardown.
		/// </summary>
		bool _bIsDestroyd;

		/// <summary>
		/// True until bands are first enabled or disabled by any path; the playback handler acts
		/// only while it is true, so the automatic band display happens at most once.
		/// </summary>
		bool _WaitState = true;

		public UIC.AppWindows.AppWindow OwnerAppWindow;

		public EqualizerPanel(UIC.AppWindows.AppWindow w, EEqLayoutMode lm)
		{
			OwnerAppWindow = w;
			_EqLayoutMode = lm;
		}

		/// <summary>
		/// Turns the screen fraction into a dip cap: a screen of 800 dip with fraction 0.3 gives
		/// min(300, 240) = 240, while fraction 0.5 gives 400, capped to 300. A negative fraction
		/// gives -1, meaning no cap.
		/// </summary>
		void UpdateMaxHeight()
		{
			if (_EqMaxHeightKoof < 0)
			{
				_EqMaxHeightDip = -1;
				return;
			}

			_EqMaxHeightDip = Math.Min(300, OwnerAppWindow.DisplayState.ScreenHeightDip * _EqMaxHeightKoof);
		}

			
		/// <summary>
		/// Must run before AfterCreate, Show and OnSizeChanged, which use the grid and button row
		/// it fills. A negative maxHeightKoof removes the dip cap. The timer start and the playback
		/// subscription made here are undone in OnDestroy.
		/// </summary>
		public View CreateView4(double maxHeightKoof)
		{
			// Grid
			_RootLayout.HorizontalOptions = LayoutOptions.FillAndExpand;

			if (CPC.Customization.GlobalCPC.IsAnyWindowsCpcPlatform)
			{
				// fix command problem https://forums.xamarin.com/discussion/53677/windows-platform-commands-does-not-fire-when-a-gridbox-is-empty
				_RootLayout.GestureRecognizers.Add(new TapGestureRecognizer());
			}

			_EqMaxHeightKoof = maxHeightKoof;
			UpdateMaxHeight();
			
			// OsdVideo uses two star columns in a 1:2 ratio and two auto rows, with the button row
			// in the second row spanning both columns; radio modes stack spectrum, bands and
			// buttons in three auto rows of one column.
			if (_EqLayoutMode == EEqLayoutMode.OsdVideo)
			{
				_RootLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				_RootLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

				_RootLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				_RootLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			}
			else
			{
				_RootLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				_RootLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				_RootLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			}


			_RootLayout.Padding = new Thickness(Dimentions.LeftRightBorder, Dimentions.LeftRightBorder + Dimentions.VerticalGroupsDiv, Dimentions.LeftRightBorder, Dimentions.LeftRightBorder);
			_RootLayout.ColumnSpacing = Dimentions.LeftRightBorder;

			// EqualizerButtonsLayout
			_EqualizerButtonsLayout.Orientation = StackOrientation.Horizontal;
			_EqualizerButtonsLayout.VerticalOptions = LayoutOptions.Center;
			_EqualizerButtonsLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
			_EqualizerButtonsLayout.Margin = new Thickness(0, Dimentions.LeftRightBorder, 0, 0);

			// Equalizer imagebutton
			_EqualizarButton.Margin = new Thickness(0, Dimentions.ToolBarButtonDiv, Dimentions.ToolBarButtonDiv, Dimentions.ToolBarButtonDiv);
			_EqualizarButton.HeightRequest = _EqualizarButton.WidthRequest = Dimentions.Font_ExtraLarge;
			_EqualizarButton.Source = ProgSharedRes.UIImagesManager.MyImageFromResource("equalizer");

			_EqualizarButton._FormsMyControlHelper.Click += ShowEqBands_Click;
			// Hidden until UpdateButtons decides from the engine state; the same holds for the
			// timeshift and spectrum buttons below.
			_EqualizarButton.IsVisible = false;
			_EqualizerButtonsLayout.Children.Add(_EqualizarButton);


			// equalizer mode text
			_EqualizerModeText.VerticalOptions = LayoutOptions.Center;
			if (UIC.DisplayState.DisplayFormat2 < UIC.EDisplayFormat.TV_Full)
				_EqualizerModeText.FontSize = Dimentions.Font_Medium;
			_EqualizerModeText.HorizontalOptions = LayoutOptions.FillAndExpand;
			_EqualizerModeText.Margin = new Thickness(Dimentions.VerticalDivForElements);
			_EqualizerModeText.MaxLines = 1;
			// Tapping the preset name opens the preset list; its key handler moves focus between
			// the row's controls and the bands.
			_EqualizerModeText._FormsMyControlHelper.IsPressEffect = true;
			_EqualizerModeText.VerticalOptions = LayoutOptions.Center;
			_EqualizerModeText._FormsMyControlHelper.Click += EqualizerPresset_Click;
			_EqualizerModeText._FormsMyControlHelper.MyKeyPress += EqualizerModeTextKeyPress;
			_EqualizerButtonsLayout.Children.Add(_EqualizerModeText);


			// timeshift button
			_TimeshiftSwitcherImageButton.Margin = new Thickness(Dimentions.ToolBarButtonDiv);
			_TimeshiftSwitcherImageButton.Source = ProgSharedRes.UIImagesManager.MyImageFromResource("toolbar_now");
			_TimeshiftSwitcherImageButton.HeightRequest = _TimeshiftSwitcherImageButton.WidthRequest = Dimentions.Font_ExtraLarge;
			_TimeshiftSwitcherImageButton._FormsMyControlHelper.Click += TimeshiftImage_Click;
			_TimeshiftSwitcherImageButton.IsVisible = false;
			_TimeshiftSwitcherImageButton._FormsMyControlHelper.MyKeyPress += TimeshiftImage_KeyPress;
			_EqualizerButtonsLayout.Children.Add(_TimeshiftSwitcherImageButton);

			// spectrum button
			_SpectrumButton.Margin = new Thickness(Dimentions.ToolBarButtonDiv);
			_SpectrumButton.Source = ProgSharedRes.UIImagesManager.MyImageFromResource("equalizer_spectrum");
			_SpectrumButton.HeightRequest = _SpectrumButton.WidthRequest = Dimentions.Font_ExtraLarge;
			_SpectrumButton._FormsMyControlHelper.Click += Spectrum_Click;
			_SpectrumButton.IsVisible = false;
			_SpectrumButton._FormsMyControlHelper.MyKeyPress += SpectrumImage_KeyPress;
			_EqualizerButtonsLayout.Children.Add(_SpectrumButton);


			if (_EqLayoutMode == EEqLayoutMode.OsdVideo)
			{
				FrameworkConverter.GridAdd(_RootLayout, _EqualizerButtonsLayout, 0, 1);
				Grid.SetColumnSpan(_EqualizerButtonsLayout, 2);
			}
			else
				FrameworkConverter.GridAdd(_RootLayout, _EqualizerButtonsLayout, 0, 2);

			// Reset so that the update below and later timer ticks create them according to engine
			// state and Options.
			_EqualizerBandsPanel = null;
			_SpectrumView = null;

			// Keeps one timer per panel even if CreateView4 runs again.
			if (_Timer == null)
			{
				_Timer = new System.Timers.Timer();
				// это было 50, для спектра и бегущей строки на медленных телевизорах тормозит в перемотке
				_Timer.Interval = TIMER_WITHOUT_STECTRUM;
				_Timer.Elapsed += OnTimer;
			}

			BaseEngine.IEqualizerImplementation eq = CPC.Engines.Main.GetEqualizer(true, out bool eqpossible);
			// Seeding the last-seen flag with the opposite of the current presence makes
			// UpdateAllIfNeed always see a change and do its full refresh this first time, whether
			// or not an equalizer exists.
			_LastTimeAllAPI = eq == null;
			UpdateAllIfNeed(eq, eqpossible);

			// With a remote control present, the preset name must take focus so keys can reach the
			// handler set above.
			if (UIC.Managers.InputTypeManager.bRcPressent)
			{
				_EqualizerModeText._FormsMyControlHelper.IsFocusable = true;
				_EqualizerModeText._FormsMyControlHelper.IsFocusEffect = true;
			}

			if (_Timer != null)
				_Timer.Start();
			CPC.Engines.GraphStatus.OnPlaybackStatusChanged += GraphStatus_OnPlaybackStatusChanged;

			_RootLayout.SizeChanged += _MainLayout_SizeChanged;

			return _RootLayout;
		}

		/// <summary>
		/// Passes the touch action to the window's drag-move handler and returns false.
		/// </summary>
		bool MyTouchEventProc(float x, float y, UIC.Actions.EMyTouchAction act)
		{
			OwnerAppWindow.PlatformDependedWindowApi.IAppMainWindow_DragMove_Action(act, this);
			return false;
		}

		/// <summary>
		/// Recomputes the dip cap, since screen height may have changed, then resizes the parts;
		/// any exception from resizing is swallowed so it does not leave the layout event.
		/// </summary>
		void _MainLayout_SizeChanged(object sender, EventArgs e)
		{
			UpdateMaxHeight();
			try
			{
				SetPositionsForSpectrumAndEqualizerBandsPanel();
			}
			catch { }
		}

		/// <summary>
		/// Subtracts the button row's height, its vertical padding and 1 dip from the height the
		/// host allots: 260 with a 44-high row and no padding leaves 215 for spectrum and bands.
		/// </summary>
		public void OnSizeChanged(double heightForEqPanel)
		{
			_MaxHeightForEqPanel = heightForEqPanel
				- _EqualizerButtonsLayout.Height
				- 1
				- _EqualizerButtonsLayout.Padding.Bottom
				- _EqualizerButtonsLayout.Padding.Top;

			SetPositionsForSpectrumAndEqualizerBandsPanel();
		}

		/// <summary>
		/// Divides the available height between spectrum and bands and does nothing while neither
		/// limit is known. The base is the OnSizeChanged height capped at 300. Portrait also caps
		/// it at screen height. Landscape OsdVideo uses the dip cap alone. Landscape radio modes
		/// take the dip cap when it is smaller and stop when the result is not positive.
		/// </summary>
		void SetPositionsForSpectrumAndEqualizerBandsPanel()
		{
			if (_MaxHeightForEqPanel < 0 && _EqMaxHeightDip < 0)
				return;

			double availHeightDip = Math.Min(300, _MaxHeightForEqPanel);

			if (OwnerAppWindow.DisplayState.IsPortret)
			{
				double h = OwnerAppWindow.DisplayState.ScreenHeightDip;
				availHeightDip = Math.Min(availHeightDip, h);
			}
			else
			{
				if (_EqLayoutMode == EEqLayoutMode.OsdVideo)
					availHeightDip = _EqMaxHeightDip;
				else
				{
					// in PortretRadio, Landscape
					if (_EqMaxHeightDip > 0 && _EqMaxHeightDip < availHeightDip)
						availHeightDip = _EqMaxHeightDip;

					if (availHeightDip <= 0)
						return;
				}
			}
			double div = Dimentions.LeftRightBorder;
			// A single part shown alone gets the whole height.
			if (_SpectrumView == null &&_EqualizerBandsPanel != null)
			{
				_EqualizerBandsPanel.HeightRequest = availHeightDip;
					
			}
			else if (_SpectrumView != null && _EqualizerBandsPanel == null)
			{
				_SpectrumView.HeightRequest = availHeightDip;
			}
			else if (_SpectrumView != null && _EqualizerBandsPanel != null)
			{

				// Over video the two sit side by side, so the spectrum gets the full height less a
				// border on each side (200 with a border of 10 gives 180), and the bands keep
				// their current request.
				if (_EqLayoutMode == EEqLayoutMode.OsdVideo)
				{
					_SpectrumView.HeightRequest = availHeightDip - 2 * div;
				}
				else
				{
					// grid2Rows
					availHeightDip /= 2;

					_EqualizerBandsPanel.HeightRequest = availHeightDip;
					_SpectrumView.HeightRequest = availHeightDip - 2 * div;
				}
			}
		}

		/// <summary>
		/// Bands are always wanted over video; in radio modes they follow the saved option, which
		/// EnableEqBands keeps in step.
		/// </summary>
		bool IsNeedEqBand()
		{
			return _EqLayoutMode == EEqLayoutMode.OsdVideo || Options.bShowRadioEqualizer;
		}

		void GraphStatus_OnPlaybackStatusChanged(BaseEngine.ENetworkConnectionStatus status)
		{
			// Acts only on the first PLAY after creation, and only if nothing has enabled or
			// disabled the bands yet; clearing _WaitState before posting makes later PLAY events
			// do nothing.
			if (status == BaseEngine.ENetworkConnectionStatus.PLAYBACK_PLAY && !_bIsDestroyd && _WaitState)
			{
				_WaitState = false;

				// GraphStatus_OnPlaybackStatusChanged идёт из таймера
				CPC.PlatformDepended.Sync.UIRunAsync(() =>
				{
					try
					{
						if (!_bIsDestroyd)
							EnableEqBands(IsNeedEqBand(), false);
					}
					catch { }
					// В дальнейшем идёт проверка на каждом такте таймера
				});
			}
		}

		/// <summary>
		/// Call after CreateView4. It shows the bands if an equalizer exists, and on TV_Full
		/// displays it puts focus on the preset name, which both branches end up focusing.
		/// </summary>
		public void AfterCreate()
		{
			Show();

			if (UIC.DisplayState.DisplayFormat2 == UIC.EDisplayFormat.TV_Full)
			{
				if (_EqualizerBandsPanel != null)
					IEqualizerIternalApi_FocusFromBands(false);
				else
					((OwnerAppWindow as PriroRel.FtvAppWindows.AppWindowForms).FocusManager).DoRequestFocus(_EqualizerModeText);
			}
		}
		 
		/// <summary>
		/// Last-seen values for change detection: presence for UpdateAllIfNeed, spectrum
		/// possibility for UpdateSpectrumViewState, and the last three for UpdateButtons, so ticks
		/// with unchanged state touch no controls.
		/// </summary>
		bool _LastTimeAllAPI;
		bool _bLastSpectrumPossible;
		bool _LastButtonsSpectrumPossible;
		bool _LastButtonsIsPossible;
		bool _LastEngineUsed;
		// вернёт true, если наличие eq обновилось
		bool UpdateAllIfNeed(BaseEngine.IEqualizerImplementation api, bool isPossible)
		{
			// Only a change in whether the engine returns an equalizer triggers the full refresh;
			// a change in the possible flag alone is handled by UpdateButtons on later ticks.
			if (_LastTimeAllAPI != (api != null))
			{
				_LastTimeAllAPI = api != null;
				UpdateButtons(api, isPossible);
				// надо обновить пресет
				UpdateEqImageAndPresetText(api);
				UpdateSpectrumViewState(api);
				return true;
			}
			return false;
		}


		/// <summary>
		/// Flips the saved timeshift-for-radio option and asks the timeshift model to apply it.
		/// </summary>
		void TimeshiftImage_Click()
		{
			Options.bShowTimeshiftForRadio = !Options.bShowTimeshiftForRadio;
			PriroRel.OSD.ChannelInfoTimeShiftModel.DoChangeTimeShiftVisible(true);
		}

		/// <summary>
		/// Right moves focus to the spectrum button when it is visible, or else into the bands. The
		/// key counts as handled in every case, on key-up too and with nowhere to go.
		/// </summary>
		void TimeshiftImage_KeyPress(object sender, UIC.Helpers.UICKeyEventArgs args, ref bool handled)
		{
			if (args.UpdatedKey == UIC.Actions.MyKeycode.Right)
			{
				if (_SpectrumButton.IsVisible)
				{
					if (args.bIsDown)
						(OwnerAppWindow as PriroRel.FtvAppWindows.AppWindowForms).FocusManager.DoRequestFocus(_SpectrumButton);
				}
				else if (_EqualizerBandsPanel != null && args.bIsDown)
					_EqualizerBandsPanel.DoRightKey();
				handled = true;
			}
		}

		/// <summary>
		/// With bands, Right moves into them; without, it sends CyclicLeft to the menu panel if
		/// cyclic moving is on. Right is consumed in every case.
		/// </summary>
		void SpectrumImage_KeyPress(object sender, UIC.Helpers.UICKeyEventArgs args, ref bool handled)
		{
			if (args.UpdatedKey == UIC.Actions.MyKeycode.Right)
			{
				if (_EqualizerBandsPanel != null)
				{
					if (args.bIsDown)
					{
						UIC.PlatformDepended.UiSounds.PlayRight();
						_EqualizerBandsPanel.DoRightKey();
					}
					handled = true;
				}
				else
				{
					if (Options.bCyclicMoving && args.bIsDown)
					{
						UIC.PlatformDepended.UiSounds.PlayRight();
						OwnerAppWindow.IUIMainApi_SendMenuPanelCommand(UIC.AppWindows.EMenuPanelCommands.CyclicLeft);
					}
					handled = true;
				}
			}
		}

		/// <summary>
		/// Builds preset names in engine order and records the position whose ID matches the
		/// current preset, or -1 if none: IDs 0, 3, 5 with 3 selected give index 1. The chosen
		/// index maps back through the same list to an ID, which goes through
		/// IEqualizerIternalApi_Select.
		/// </summary>
		void EqualizerPresset_Click()
		{
			var eq = CPC.Engines.Main.GetEqualizer(false, out bool eqpossible);
			if (eq == null)
				return;

			short selected_preset;
			var Presets = eq.GetPressets(out selected_preset);
			if (Presets == null)
				return;
			int selIndex = -1;
			List<string> Items = new List<string>();
			foreach(var v in Presets)
			{
				if (v.ID == selected_preset)
					selIndex = Items.Count;
				Items.Add(v.Name);
			}
			new PriroRel.PopupDialogs.PopupCustomListMenu(OwnerAppWindow, Items, selIndex, CPC.Loc.g.GetString("Eq_Presets"), "Eq_Presets",
				(int index) =>
				{
					IEqualizerIternalApi_Select(Presets[index].ID);
				}, false);
		}

		/// <summary>
		/// Left focuses the equalizer button when visible, Up enters the first band, Right goes to
		/// the row's buttons and the bands, and Back acts as OK in a band.
		/// </summary>
		void EqualizerModeTextKeyPress(object sender, UIC.Helpers.UICKeyEventArgs args, ref bool handled)
		{
			switch (args.UpdatedKey)
			{
				case UIC.Actions.MyKeycode.Left:
					if (_EqualizarButton.IsVisible)
					{
						if (args.bIsDown)
						{
							UIC.PlatformDepended.UiSounds.PlayLeft();

							(OwnerAppWindow as PriroRel.FtvAppWindows.AppWindowForms).FocusManager.DoRequestFocus(_EqualizarButton);
						}
						handled = true;
					}
					break;

				case UIC.Actions.MyKeycode.Up:
					if (_EqualizerBandsPanel != null)
					{
						if (args.bIsDown)
						{
							UIC.PlatformDepended.UiSounds.PlayUp();
							_EqualizerBandsPanel.FocusOnFirstBand();
						}
						handled = true;
					}
					break;

				case UIC.Actions.MyKeycode.Right:
					{
						// нет spectrum view, сразу на кнопки
						var b = _TimeshiftSwitcherImageButton;
						// Both button fields are set at construction and never reassigned, so b is
						// never null; focus goes to the timeshift button, or to the spectrum
						// button when timeshift is hidden.
						if (b == null || !b.IsVisible)
							b = _SpectrumButton;
							

						if (b != null)
						{
							if (args.bIsDown)
								(OwnerAppWindow as PriroRel.FtvAppWindows.AppWindowForms).FocusManager.DoRequestFocus(b);
							handled = true;
						}

						// если есть панель отображения эквалайзера - перейдём на первый бэнд
						if (_EqualizerBandsPanel != null)
						{
							if (args.bIsDown)
							{
								UIC.PlatformDepended.UiSounds.PlayRight();
								_EqualizerBandsPanel.DoRightKey();
							}
							handled = true;
						}
					}
					break;

				case UIC.Actions.MyKeycode.Back:
					// Back on key-down closes the OSD over video, and in radio modes hides bands
					// or spectrum; it is handled on key-up too.
					if (args.bIsDown)
					{
						UIC.PlatformDepended.UiSounds.PlayClick();
						IEqualizerIternalApi_OnOkInBand();
					}
					handled = true;
					break;
			}
		}

		/// <summary>
		/// Returns when the view's existence already matches. Creating puts it in the grid's first
		/// cell, speeds the timer to 50 ms and turns on engine spectrum output when the program's
		/// own engine is loaded. Removing turns engine output off, drops the view and sets the
		/// timer back to 300 ms. Heights are redone either way.
		/// </summary>
		void EnableSpectrumView(bool en)
		{
			if (en == (_SpectrumView != null))
				return;

			if (_SpectrumView == null)
			{
				_SpectrumView = new MyViews.SpectrumView();
				_SpectrumView.HorizontalOptions = LayoutOptions.FillAndExpand;

				if (_EqLayoutMode == EEqLayoutMode.OsdVideo)
					FrameworkConverter.GridAdd(_RootLayout, _SpectrumView, 0, 0);
				else
					FrameworkConverter.GridAdd(_RootLayout, _SpectrumView, 0, 0);

				if (_Timer != null)
					_Timer.Interval = TIMER_WITH_STECTRUM;
				// если движок свой
				if (CPC.PlatformDepended.EnginesCreater.IsProgEngineLoaded())
					BaseEngine.Graph.ApSpecterEnable(true);
				
			}
			else
			{
				DisableSpectrInEngine();
				_RootLayout.Children.Remove(_SpectrumView);
				_SpectrumView = null;
				if (_Timer != null)
					_Timer.Interval = TIMER_WITHOUT_STECTRUM;
			}

			SetPositionsForSpectrumAndEqualizerBandsPanel();
		}

		void EnableEqBands(bool en, bool save)
		{
			// Cleared even when nothing changes below, so any call ends the one-time automatic
			// display.
			_WaitState = false;

			if (en == (_EqualizerBandsPanel != null))
				return;

			// This comes after the early return, so the option changes only when the bands
			// actually appear or go.
			if (_EqLayoutMode != EEqLayoutMode.OsdVideo)
				Options.bShowRadioEqualizer = en;

			if (en)
			{
				_EqualizerBandsPanel = new EqualizerBandsPanel(OwnerAppWindow);
				// Starting height until SetPositionsForSpectrumAndEqualizerBandsPanel sizes it;
				// Init binds the bands to this panel through the internal equalizer interface.
				_EqualizerBandsPanel.HeightRequest = 40;
				if (_EqLayoutMode == EEqLayoutMode.OsdVideo)
					FrameworkConverter.GridAdd(_RootLayout, _EqualizerBandsPanel, 1, 0);
				else
					FrameworkConverter.GridAdd(_RootLayout, _EqualizerBandsPanel, 0, 1);
				_EqualizerBandsPanel.Init(this);
			}
			else
			{
				if (_EqualizerBandsPanel != null)
					_EqualizerBandsPanel.OnDestroy();
				_RootLayout.Children.Remove(_EqualizerBandsPanel);
				 _EqualizerBandsPanel = null;
			}

			SetPositionsForSpectrumAndEqualizerBandsPanel();
		}

		/// <summary>
		/// Flips the view and stores the new state in the current mode's Options flag, so each mode
		/// keeps its own choice; UpdateSpectrumViewState reads the same flags.
		/// </summary>
		void Spectrum_Click()
		{
			switch (_EqLayoutMode)
			{
				case EEqLayoutMode.OsdVideo:
					Options.bTvSpectrumVisible = _SpectrumView == null;
					EnableSpectrumView(Options.bTvSpectrumVisible);
					break;

				case EEqLayoutMode.LandscapeRadio:
					Options.bRadioLendscapeSpectrumVisible = _SpectrumView == null;
					EnableSpectrumView(Options.bRadioLendscapeSpectrumVisible);
					break;

				case EEqLayoutMode.PortretRadio:
					Options.bRadioPortretSpectrumVisible = _SpectrumView == null;
					EnableSpectrumView(Options.bRadioPortretSpectrumVisible);
					break;
			}
		}

		/// <summary>
		/// With a remote present, focus goes to the first band of newly shown bands.
		/// </summary>
		void ShowEqBands_Click()
		{
			var enabled = _EqualizerBandsPanel != null;
			EnableEqBands(!enabled, true);
			if (_EqualizerBandsPanel != null && UIC.Managers.InputTypeManager.bRcPressent)
				_EqualizerBandsPanel.FocusOnFirstBand();
		}


		/// <summary>
		/// Acts only when equalizer presence changes; it then applies the mode's saved flag, and
		/// with no equalizer the view is removed whatever the flag says.
		/// </summary>
		void UpdateSpectrumViewState(BaseEngine.IEqualizerImplementation api)
		{
			bool spectrumPossible = api != null;
			if (spectrumPossible != _bLastSpectrumPossible)
			{
				_bLastSpectrumPossible = spectrumPossible;
					
				switch (_EqLayoutMode)
				{
					case EEqLayoutMode.OsdVideo:
						EnableSpectrumView(Options.bTvSpectrumVisible && spectrumPossible);
						break;

					case EEqLayoutMode.LandscapeRadio:
						EnableSpectrumView(Options.bRadioLendscapeSpectrumVisible && spectrumPossible);
						break;

					case EEqLayoutMode.PortretRadio:
						EnableSpectrumView(Options.bRadioPortretSpectrumVisible && spectrumPossible);
						break;
				}
			}
		}

		/// <summary>
		/// Runs every tick and returns early unless presence, the possible flag or the ProgTv7
		/// selection changed. The row is hidden without an equalizer and at half opacity when not
		/// possible now. The spectrum button needs ProgTv7. The timeshift button appears only in
		/// radio modes when pause is possible, the file is not old and timeshift is enabled. These
		/// other conditions are read only when one of the three tracked values changes.
		/// </summary>
		void UpdateButtons(BaseEngine.IEqualizerImplementation api, bool isPossibleNow)
		{
			var pos = api != null;
			var isProgTv7 = CPC.Engines.Settings.EnginesSettings.UsedEngine == CPC.Engines.Settings.EnginesSettings.EEngine.ProgTv7;

			if (_LastButtonsSpectrumPossible == pos && isPossibleNow == _LastButtonsIsPossible && _LastEngineUsed == isProgTv7)
				return;

			_LastButtonsSpectrumPossible = pos;
			_LastButtonsIsPossible = isPossibleNow;
			_LastEngineUsed = isProgTv7;

			_EqualizerButtonsLayout.IsVisible = pos;
			_EqualizerButtonsLayout.Opacity = isPossibleNow ? 1.0f : 0.5f;

			if (isProgTv7)
			{
				_SpectrumButton.IsVisible = pos;
				_SpectrumButton.Opacity = isPossibleNow ? 1.0f : 0.5f;
			}
			else
				_SpectrumButton.IsVisible = false;

			if (CPC.Engines.Main.IsEqualizerPossible)
			{
				_EqualizarButton.IsVisible = true;
			}
			else
			{
				_EqualizarButton.IsVisible = false;
			}


			if (CPC.Engines.HybridTimeShift._m.IsPausePossible && _EqLayoutMode != EEqLayoutMode.OsdVideo && !CPC.Engines.HybridTimeShift._m.IsFileOld)
			{
				_TimeshiftSwitcherImageButton.IsVisible = pos && CPC.Engines.Settings.EnginesSettings.TimeShift.IsTimeshiftEnabled;
				_TimeshiftSwitcherImageButton.Opacity = isPossibleNow ? 1.0f : 0.5f;
			}
			else
				_TimeshiftSwitcherImageButton.IsVisible = false;
		}

		public void Show()
		{
			// Shows the bands per IsNeedEqBand only when the engine returns an equalizer.
			var eq = CPC.Engines.Main.GetEqualizer(false, out bool eqpossible);
			if (eq != null)
				EnableEqBands(IsNeedEqBand(), false);
		}

		public void DisableSpectrInEngine()
		{
			BaseEngine.Graph.ApSpecterEnable(false);
		}

		public void OnDestroy()
		{
			// Set first, so callbacks already posted by the timer or the playback event do
			// nothing; then the subscription, timer, engine spectrum and bands are released.
			_bIsDestroyd = true;

			CPC.Engines.GraphStatus.OnPlaybackStatusChanged -= GraphStatus_OnPlaybackStatusChanged;

			if (_Timer != null)
			{
				_Timer.Stop();
				_Timer.Dispose();
				_Timer = null;
			}

			DisableSpectrInEngine();

			if (_EqualizerBandsPanel != null)
				_EqualizerBandsPanel.OnDestroy();
		}

		/// <summary>
		/// Called on a timer thread, so all work is posted to the UI thread; when no full refresh
		/// ran, a shown spectrum pulls new values and the buttons re-check their state.
		/// </summary>
		internal void OnTimer(object source, EventArgs e)
		{ 
			CPC.PlatformDepended.Sync.UIRunAsync(() =>
			{
				if (!_bIsDestroyd)
				{

					var engineEqualizer = CPC.Engines.Main.GetEqualizer(true, out bool eqpossible);
					if (!UpdateAllIfNeed(engineEqualizer, eqpossible))
					{
						if (_SpectrumView != null)
						{
							_SpectrumView.UpdateValuesAndCheck();
							UpdateButtons(engineEqualizer, eqpossible);
						}
						else
							UpdateButtons(engineEqualizer, eqpossible);
					}
				}

			});
		}

		/// <summary>
		/// Stores the preset ID in Options, applies it to the engine and refreshes icon and name.
		/// Unless the preset is none, the bands are shown when needed, and an existing bands panel
		/// is then asked to update its values with this panel passed in.
		/// </summary>
		public void IEqualizerIternalApi_Select(short id)
		{
			if (_bIsDestroyd)
				return;

			Options.EqualizerPreset = id;

			var engineEqualizer = CPC.Engines.Main.GetEqualizer(false, out bool eqpossible);
			if (engineEqualizer != null)
				engineEqualizer.SetPreset(id);

			UpdateEqImageAndPresetText(engineEqualizer);

			if (engineEqualizer != null && !engineEqualizer.IsEqualizerNone())
				EnableEqBands(IsNeedEqBand(), false);
			if (_EqualizerBandsPanel != null)
				_EqualizerBandsPanel.UpdateValues(this);
		}

		/// <summary>
		/// Does nothing without an equalizer; it passes the localised user-preset label to
		/// GetCurrentPreset and shows the returned name with the on or off icon.
		/// </summary>
		void UpdateEqImageAndPresetText(BaseEngine.IEqualizerImplementation eq)
		{
			if (eq == null)
				return;

			string currentPresetName = "";
			short NUser;
			currentPresetName = eq.GetCurrentPreset(out NUser, CPC.Loc.g.GetString("Eq_UserPreset"));
			SetEqState(currentPresetName, !eq.IsEqualizerNone());
		}

		/// <summary>
		/// Over video it closes the OSD if there is one and reports handled. In radio modes each
		/// call hides one part, bands before spectrum, and it returns false when neither was shown.
		/// </summary>
		public bool IEqualizerIternalApi_OnOkInBand()
		{
			if (_EqLayoutMode == EEqLayoutMode.OsdVideo)
			{
				if (OwnerAppWindow.OSD != null)
					OwnerAppWindow.OSD.IOSDPanelOwner_Close();
				return true;
			}
			else
			{
				bool ret = _EqualizerBandsPanel != null;
				if (ret)
					EnableEqBands(false, true);
				else
				{
					ret = _SpectrumView != null;
					if (ret)
						EnableSpectrumView(false);
				}

				return ret;
			}
		}

		/// <summary>
		/// Localised user-preset label, read on the first band change and reused.
		/// </summary>
		string _Eq_UserPreset;
		/// <summary>
		/// After a band moves, the bands panel saves its user values, then the name changes to the
		/// user-preset label and the icon to on.
		/// </summary>
		public void IEqualizerIternalApi_OnBandValueChange(short index)
		{
			// обновим состояние eq на User
			_EqualizerBandsPanel.SaveUserValues();
			if (_Eq_UserPreset == null)
				_Eq_UserPreset = CPC.Loc.g.GetString("Eq_UserPreset");
			SetEqState(_Eq_UserPreset, true);
		}
			
		/// <summary>
		/// Forwards one band value to the engine when it returns an equalizer; otherwise the value
		/// is dropped.
		/// </summary>
		public void IEqualizerIternalApi_SetEqualizervalue(short index, short value)
		{
			var engineEqualizer = CPC.Engines.Main.GetEqualizer(false, out bool eqpossible);
			if (engineEqualizer != null)
				engineEqualizer.SetBand(index, value);
		}

		public void IEqualizerIternalApi_FocusFromBands(bool isLast)
		{
			(OwnerAppWindow as PriroRel.FtvAppWindows.AppWindowForms).FocusManager.DoRequestFocus(_EqualizerModeText);
		}


		/// <summary>
		/// Last icon state and name shown, so SetEqState reassigns image or text only on a change;
		/// the not-inited flag forces both on the first call even when they equal the field
		/// defaults.
		/// </summary>
		string _SetEqState_Name;
		bool _SetEqState_Enabled;
		bool _SetEqStateNotInited = true;
		void SetEqState(string presetName, bool enabled)
		{
			if (enabled != _SetEqState_Enabled || _SetEqStateNotInited)
			{
				_SetEqState_Enabled = enabled;
				if (enabled)
					_EqualizarButton.Source = ProgSharedRes.UIImagesManager.MyImageFromResource("equalizer");
				else
					_EqualizarButton.Source = ProgSharedRes.UIImagesManager.MyImageFromResource("equalizer_off");
			}

			if (presetName != _SetEqState_Name || _SetEqStateNotInited)
			{
				_SetEqState_Name = presetName;
				_EqualizerModeText.Text = presetName;
			}
			_SetEqStateNotInited = false;
		}
	}
}

/*
 * Drives the channel info on-screen panel from playback status, EPG changes, timeshift position,
 * media properties, screen size and left menu visibility, writing the results into the views. The
 * constructor wires tap gestures and event subscriptions, builds the logo, record, timeshift and
 * indicator sub-models, and queues a first status update on the UI thread; OnDestroy clears
 * _bWorking and removes the subscriptions. ChannelInfoModelState is shared with the record model
 * and holds the error flag, the display mode and the one/two-line layout, which decide whether
 * status text lands on the format line or on the separate hint line. Callbacks from other threads
 * go through Sync.UIRunAsync, and most queued actions recheck _bWorking so that work queued before
 * OnDestroy does nothing after it. UpdateGuide fills the EPG captions and also recomputes the line
 * mode and the right panel.
 */
using System;
using System.Linq;
using CPC;
using CPC.Engines;
using CPC.PlatformDepended;
using BaseEngine;
using BaseTypes;
using Tools;
using EPG;
using EPG.Data;
using UIC.Actions;
using UIC.Actions.Items;
using UIC.OSD;
using UIC.AppWindows;
using UIC.Helpers;
using UIC.OSD.ChannelInfo;

namespace PriroRel.OSD.ChannelInfo
{
	class ChannelInfoModel {
		ChannelInfoViews _Views;
		ChannelInfoLogoModel _LogoModel;
		IndicatorsManager _IndicatorsManager;
		ChannelInfoTimeShiftModel _TimeShiftModel;
		ChannelInfoRecordInfoModel _RecordInfoModel;
		ChannelInfoModelState _State = new ChannelInfoModelState();
		UIC.OSD.ChannelInfo.MediaPropertiesState _MediaPropertiesState;
		/// <summary>
		/// Cleared under lock(this) in OnDestroy; OnTimer and queued UI actions test it before
		/// touching views.
		/// </summary>
		public bool _bWorking = true;
		string _LastChannelFormatTextOrError = "";
		/// <summary>
		/// When this is non-empty in one-line mode, SetChannelFormatTextOrError leaves the shared
		/// format line alone so the status text stays visible.
		/// </summary>
		string _LastNetworkStateOrHintText = "";
		/// <summary>
		/// The last next and after-next events are kept so that left menu and size changes can
		/// recompute the right panel without new EPG data.
		/// </summary>
		UICurrentEventEx _LastUpdateNextEpgFrameNext = null;
		UICurrentEventEx _LastUpdateNextEpgFrameAfterNext = null;
		/// <summary>
		/// Holds the requested right panel visibility before error masking, so OnError can bring
		/// the panel back once the error clears.
		/// </summary>
		bool _bNeedNextEpgFrame = false;

		public ChannelInfoModel(ChannelInfoViews v, bool isManualChannelInfo) {
			// Built first because IndicatorsManager takes it and the record model is given this
			// instance.
			_MediaPropertiesState = new UIC.OSD.ChannelInfo.MediaPropertiesState(this);
			_Views = v;
			_LogoModel = new ChannelInfoLogoModel(v.Zones.LogoView);
			_RecordInfoModel = new ChannelInfoRecordInfoModel(_Views, _State, this);

			// Taps on the EPG captions open the guide; taps on the progress bar or the duration
			// frame open timeshift.
			_Views._CurrentEpgCaption.GestureRecognizers.Add(new Xamarin.Forms.TapGestureRecognizer() { Command = new Xamarin.Forms.Command(ShowEpgClick) });
			_Views._CurrentEpgDescription.GestureRecognizers.Add(new Xamarin.Forms.TapGestureRecognizer() { Command = new Xamarin.Forms.Command(ShowEpgClick) });

			_Views._NextEpgCaption.GestureRecognizers.Add(new Xamarin.Forms.TapGestureRecognizer() { Command = new Xamarin.Forms.Command(ShowEpgClick) });
			_Views._NextAfterNextEpgCaption.GestureRecognizers.Add(new Xamarin.Forms.TapGestureRecognizer() { Command = new Xamarin.Forms.Command(ShowEpgClick) });

			_Views._CurrentEpgProgressBar.GestureRecognizers.Add(new Xamarin.Forms.TapGestureRecognizer() { Command = new Xamarin.Forms.Command(ShowTimeshiftClick) });
			_Views._EpgDurationFrame.GestureRecognizers.Add(new Xamarin.Forms.TapGestureRecognizer() { Command = new Xamarin.Forms.Command(ShowTimeshiftClick) });

			_Views.OwnerAppWindow.OSD.LeftMenuVisibleChanged += OnLeftMenuVisibleChange;

			EpgInstance.MainStorage.ActiveTelecastChanged += OnActiveTelecastChanged;
			// The timeshift model must exist before IndicatorsManager is built and before its
			// handler is attached to UpdateTimeshiftVisibleAfterErrorChange.
			_TimeShiftModel = new ChannelInfoTimeShiftModel(_Views.Zones.TimeshiftPanelZone, OnChangedCurrentEpgEventByTimeshift, CPC.Engines.Main.IsProgEngineWorking, isManualChannelInfo, _Views.OwnerAppWindow);
			_IndicatorsManager = new IndicatorsManager(_Views.Zones.IndicatorsZone, _TimeShiftModel, ChannelInfoModelState.IsPhoneIndicatorMode(_Views.OwnerAppWindow), _MediaPropertiesState);
			_MediaPropertiesState.MediaPropertiesChanged += _MediaPropertiesState_MediaPropertiesChanged;

			UpdateTimeshiftVisibleAfterErrorChange += _TimeShiftModel._StateManager_UpdateTimeshiftVisibleAfterErrorChange;

			GraphStatus.OnPlaybackStatusChanged += PlaybackStatusChanged;
			_Views.OwnerAppWindow.DisplayState.OnScreenSizeChanged += RootView_SizeChanged;
			// View work is deferred to the UI thread; in one-line mode the separate hint line
			// starts hidden because status text shares the format line.
			Sync.UIRunAsync(
				() => {
					if (!_bWorking) {
						return;
					}
					if (_State._2LinesMode == ChannelInfoModelState.E2LinesMode.OneLine) {
						_Views._NetworkStateOrHintText.IsVisible = false;
					}
					_Views._TrafficChart.AdditionCreateInUiThread();
					UpdateStatus();
				}
				);
		}

		/// <summary>
		/// A screen size change can alter the size mode, the description line limits and whether
		/// the right next-event panel fits.
		/// </summary>
		void RootView_SizeChanged() {
			_State.UpdateSizeMode(_Views.OwnerAppWindow);
			UpdateSizeMode();
			UpdateVisibleOfNextAndNextAfterNextPanel();
		}

		/// <summary>
		/// Taking the same lock as OnTimer means a tick already running finishes before the flag
		/// drops, and any later tick returns at once.
		/// </summary>
		public void OnDestroy() {
			lock (this) {
				_bWorking = false;
			}
			_Views.OwnerAppWindow.DisplayState.OnScreenSizeChanged -= RootView_SizeChanged;
			UpdateTimeshiftVisibleAfterErrorChange -= _TimeShiftModel._StateManager_UpdateTimeshiftVisibleAfterErrorChange;

			GraphStatus.OnPlaybackStatusChanged -= PlaybackStatusChanged;
			_MediaPropertiesState.MediaPropertiesChanged -= _MediaPropertiesState_MediaPropertiesChanged;
			_RecordInfoModel.OnDestroy();
			_TimeShiftModel.OnDestory();
			_MediaPropertiesState.Dispose();
			_LogoModel.OnDestroy();
			if (_Views._TrafficChart != null) {
				_Views._TrafficChart.OnDestroy();
			}
			_Views.OwnerAppWindow.OSD.LeftMenuVisibleChanged -= OnLeftMenuVisibleChange;

			EpgInstance.MainStorage.ActiveTelecastChanged -= OnActiveTelecastChanged;
		}

		/// <summary>
		/// Runs under lock(this) against OnDestroy; the timeshift and media property models tick
		/// before any mode-specific work.
		/// </summary>
		public void OnTimer() {
			lock (this) {
				if (!_bWorking) {
					return;
				}
				_TimeShiftModel.OnTimer();
				_MediaPropertiesState.OnTimer();
				switch (_State._Mode) {
					case ChannelInfoModelState.EMode.Record:
						// The record size refresh is queued to the UI thread, so working state and
						// mode are checked again there because either can change before it runs.
						Sync.UIRunAsync(
							() => {
								lock (this) {
									if (!_bWorking) {
										return;
									}
									if (ChannelInfoModelState.EMode.Record != _State._Mode) {
										return;
									}
									
									_RecordInfoModel.SetRecordSize();
								}
							}
							);
						break;

					default:
						if (IsFileMode) {
							if (_TimeShiftModel._PanelTimeShiftBar.IsTrakingMode) {
								UpdateFileTimeStateFromViewTime(false);							
							}
						}
						break;
				}
			}
		}

		bool IsFileMode => HybridTimeShift._m.IsFile2;

		/// <summary>
		/// Size mode is computed first because it depends on whether the new channel is radio and
		/// whether playback is in error.
		/// </summary>
		public void OnSetChannel() {
			_State.OnSetChannel();
			UpdateSizeMode();
			GraphStatus gs = GraphStatus.g_CurrentStatus;
			// Comparing strings yields true only when a status exists and IsError is true; a null
			// status gives false.
			OnError(bool.TrueString == gs?.IsError.ToString());
			if (_LogoModel != null) {
				_LogoModel.OnChannelChange();
			}
			Channel channel = CurrentChannelStore.UI_GetCurrent_Channel();
			if (_TimeShiftModel.IsTimeShiftControlTrackingMode) {
				_TimeShiftModel.OnUpdate(channel);
			}
			_IndicatorsManager.OnSetChannel();
			UpdateGuide(DateTime.MinValue, null);
			UpdateStatus();
			var caption = ChannelInfoFunctions.PrepareChannelCaption(channel);
			_Views._ChannelCaptionText.Text = caption;
			// A caption longer than 33 characters switches the zones to long-caption mode; a
			// 34-character name sets it, a 33-character one does not.
			_Views.Zones.bLongCaptionMode = caption.Length > 33;
		}


		/// <summary>
		/// The timeshift model gets the key first; otherwise, only while in error, the context-menu
		/// key is consumed on both press and release, and the channel is retried only on the press.
		/// </summary>
		public bool OnKeypress(UICKeyEventArgs args, out bool result) {
			if (null != _TimeShiftModel && _TimeShiftModel.OnKeypress(args, out result)) {
				return true;
			}
			result = false;
			if (!_State.bLastErrorState) {
				return false;
			}
			if (args.UpdatedKey == MyKeycode.ContextMenu) {
				result = true;
				if (args.bIsDown) {
					ShortFunctions.DoTryChannelAgain();
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Nothing happens unless the error state actually flips, so repeated status reports do not
		/// redo the view changes.
		/// </summary>
		public void OnError(bool errorState) {
			if(_State.bLastErrorState == errorState) {
				return;
			}
			_State.OnError(errorState);
			_Views._TrafficChart.OnError(errorState);
			_Views._TryAgainButton.IsVisible = errorState;
			_Views._CurrentEpgDescription.bForceHide = _State.bLastErrorState;
			_Views._CurrentEpgCaption.bForceHide = _State.bLastErrorState;
			bool bRight = !_State.bLastErrorState;
			// The right panel shows only without an error and if the last panel request wanted it;
			// SetNextEpgFrameVisible stores that request in _bNeedNextEpgFrame.
			_Views.Zones.bRightPanelVisible = bRight && _bNeedNextEpgFrame;
			// While timeshift is tracking, the guide follows the timeshift time through
			// OnChangedCurrentEpgEventByTimeshift instead.
			if (_TimeShiftModel != null && !_TimeShiftModel.IsTimeShiftControlTrackingMode) {
				UpdateGuide(DateTime.MinValue, null);
			}
			if (UpdateTimeshiftVisibleAfterErrorChange != null) {
				UpdateTimeshiftVisibleAfterErrorChange();
			}
			// Entering error turns off record display and shows the error hint; leaving it returns
			// to the format mode, clears the hint and restores record display if recording.
			if (errorState) {
				_RecordInfoModel.SetRecordMode(false, false);
				_State._Mode = ChannelInfoModelState.EMode.Error;
				SetErrorHint();
			} else {
				_State._Mode = ChannelInfoModelState.EMode.TV_Format;
				SetNetworkStateOrHintText("");
				_RecordInfoModel.SetRecordMode(_RecordInfoModel.IsRecoringState, true);
			}
		}
		/// <summary>
		/// Timeshift calls this when its position moves onto another event; utcTime tells
		/// UpdateGuide which moment to show.
		/// </summary>
		public void OnChangedCurrentEpgEventByTimeshift(DateTime utcTime, EpgEvent ev) {
			if (null == ev) {
				UpdateGuide(utcTime, null);
				return;
			}
			UpdateGuide(utcTime, ev);
		}

		/// <summary>
		/// Runs off the UI thread, so the format line update is queued; it has an effect only while
		/// the mode is TV_Format.
		/// </summary>
		void _MediaPropertiesState_MediaPropertiesChanged(MediaProperties mp) {
			UpdateFormatInfoIfNormal(CurrentChannelStore.UI_GetCurrent_Channel(), mp, false);
		}

		/// <summary>
		/// The status argument is not used; the current global status is read again on the UI
		/// thread.
		/// </summary>
		void PlaybackStatusChanged(ENetworkConnectionStatus status) {
			Sync.UIRunAsync(
				() => {
					if (!_bWorking) {
						return;
					}
					UpdateStatus();
				}
				);
		}
		public delegate void OnUpdateTimeshiftVisibleAfterErrorChangeHandler();
		/// <summary>
		/// Raised by OnError after each error state flip; the timeshift model listens to adjust its
		/// own visibility.
		/// </summary>
		public event OnUpdateTimeshiftVisibleAfterErrorChangeHandler UpdateTimeshiftVisibleAfterErrorChange;

		void UpdateFileTimeStateFromViewTime(bool uiThread) {
		}

		/// <summary>
		/// Any exception while building the format text is logged and the line keeps its previous
		/// text.
		/// </summary>
		void UpdateFormatInfoIfNormal(Channel channel, MediaProperties emi, bool uiThread) {
			if (ChannelInfoModelState.EMode.TV_Format != _State._Mode) {
				return;
			}

			string infoText = "";
			try {
				infoText = _MediaPropertiesState.GetInfoText(channel, emi, IsFileMode, false);
				if (infoText == "") {
					infoText = " ";
				}
				if (uiThread) {
					SetChannelFormatTextOrError(infoText, false, channel);
				} else {
					Sync.UIRunAsync(
						() => {
							if (!_bWorking) {
								return;
							}
							SetChannelFormatTextOrError(infoText, false, channel);
						});
				}
			} catch (Exception ex) {
				UILog.Log("Exception in UpdateFormatInfo " + ex.Message);
			}
		}

		/// <summary>
		/// Called when the line layout flips, so text placed for the old layout does not linger in
		/// the new one.
		/// </summary>
		void ResetStateLines() {
			_Views._TransponderText.Text = "";
			_Views._ChFormatOrErrorText.Text = "";
			_Views._NetworkStateOrHintText.Text = "";
		}

		/// <summary>
		/// The transponder caption is shown only for channels that are neither IP nor file, and
		/// only in landscape; otherwise the line is emptied and hidden.
		/// </summary>
		void SetChannelFormatTextOrError(string s, bool isError, Channel channel) {
			_LastChannelFormatTextOrError = s;
			_Views._ChFormatOrErrorText.TextColor = isError ? ProgSharedRes.MyColors.ErrorColor : ProgSharedRes.MyColors.MainColor;

			string transponder = string.Empty;
			if (null != channel && channel.m_TunerType != ETunerTypes.ett_IP && channel.m_TunerType != ETunerTypes.ett_File
				&& !_Views.OwnerAppWindow.DisplayState.IsPortret) {
				transponder = ChannelsInfoExt.GetTransponderCaption(channel);
			}

			_Views._TransponderText.Text = transponder;
			_Views._TransponderText.IsVisible = !string.IsNullOrEmpty(transponder);
			// In one-line mode the format line doubles as the status line, so a pending status
			// text keeps it unless this is an error.
			if (isError || string.IsNullOrEmpty(_LastNetworkStateOrHintText) || _State._2LinesMode == ChannelInfoModelState.E2LinesMode.TwoLines) {
				_Views._ChFormatOrErrorText.Text = s;
			}
        }

        /// <summary>
        /// In error or two-line mode the text gets its own line, and in two-line mode an empty
        /// value becomes a space so the line is not hidden; otherwise it replaces the shared format
        /// line.
        /// </summary>
        void SetNetworkStateOrHintText(string s) {
			_LastNetworkStateOrHintText = s;
			if (ChannelInfoModelState.EMode.Error == _State._Mode || ChannelInfoModelState.E2LinesMode.TwoLines == _State._2LinesMode) {
				_Views._NetworkStateOrHintText.SetTextAndHideIfEmpty((string.IsNullOrEmpty(s) && ChannelInfoModelState.E2LinesMode.TwoLines == _State._2LinesMode) ? " " : s);
			} else {
				_Views._ChFormatOrErrorText.Text = s;
			}
			UpdateNetworkStateOrHintTextVisible();
		}
		void UpdateNetworkStateOrHintTextVisible() {
			_Views._NetworkStateOrHintText.IsVisible = _State._2LinesMode == ChannelInfoModelState.E2LinesMode.TwoLines || _State._Mode == ChannelInfoModelState.EMode.Error;
		}


		void SetErrorHint() {
			var txt = ChannelInfoFunctions.GetErrorHintStr();
			SetNetworkStateOrHintText(txt);
		}

		/// <summary>
		/// Reads the global playback status; an error flip is queued to OnError on the UI thread,
		/// so it runs after the rest of this method.
		/// </summary>
		void UpdateStatus() {
			try {
                bool IsFile = IsFileMode;
				GraphStatus gs = GraphStatus.g_CurrentStatus;
				string s = gs == null ? "" : gs.GetNetworkConnectionStatusAsText(IsFile);
				bool error = gs == null ? false : gs.IsError;

				if (error != _State.bLastErrorState) {
					Sync.UIRunAsync(
						() => {
							OnError(error);
						}
						);
				}
				// In error the status text goes to the format line in the error color while the
				// mode still holds its previous value.
				if (error) {
					SetChannelFormatTextOrError(s, true, CurrentChannelStore.UI_GetCurrent_Channel());
					_RecordInfoModel.SetRecordSize();
				} else {
					string sNetwork = gs == null ? "" : gs.GetNetworkConnectionStatusAsText(IsFile);
					switch (_State._2LinesMode) {
						// One-line mode picks Record while recording, TV_Format when there is no
						// status text to show, and TV_State otherwise, which puts the status text
						// in the shared line.
						case ChannelInfoModelState.E2LinesMode.OneLine:
							if (gs == null || gs.IsEmptyState(IsFile) || ChannelInfoModelState.E2LinesMode.OneLine != _State._2LinesMode) {
								_State._Mode = _RecordInfoModel.IsRecoringState ? ChannelInfoModelState.EMode.Record : ChannelInfoModelState.EMode.TV_Format;
							}else{
								_State._Mode = _RecordInfoModel.IsRecoringState ? ChannelInfoModelState.EMode.Record : ChannelInfoModelState.EMode.TV_State;
							}
							switch (_State._Mode) {
								case ChannelInfoModelState.EMode.Record:
									break;
								case ChannelInfoModelState.EMode.TV_Format:
									// Stored first so that SetChannelFormatTextOrError can see
									// whether the shared line is taken by status text.
									_LastNetworkStateOrHintText = sNetwork;
									UpdateFormatInfoIfNormal(CurrentChannelStore.UI_GetCurrent_Channel(), null, true);
									break;
								case ChannelInfoModelState.EMode.TV_State:
									if (IsFile) {
										UpdateFileTimeStateFromViewTime(false);
									}
									SetNetworkStateOrHintText(sNetwork);
									break;
							}
							break;

						// Two-line mode shows the format and the status on separate lines, with a
						// space standing in for empty status.
						case ChannelInfoModelState.E2LinesMode.TwoLines:
							_State._Mode = ChannelInfoModelState.EMode.TV_Format;
							UpdateFormatInfoIfNormal(CurrentChannelStore.UI_GetCurrent_Channel(), null, true);
							SetNetworkStateOrHintText(string.IsNullOrEmpty(sNetwork) ? " " : sNetwork);
							break;
					}
				}
			} catch (Exception ex) {
				UILog.Log("Exception in UpdateStatus " + ex.Message);
			}
		}

		/// <summary>
		/// utcNow of DateTime.MinValue means the live current event; any other value is a time
		/// supplied by timeshift.
		/// </summary>
		void UpdateGuide(DateTime utcNow, EpgEvent ev) {
			if (!_bWorking) {
				return;
			}
			bool IsFile = IsFileMode;

			ChannelInfoFunctions.PrepareGuide(utcNow, ev, IsFile, out var currentStruct, out var next, out var nextAfterNext, out bool bHasExpDurationinfo, out var sCurrentEvCaptionForOnState, out var sCurrentEvDescription);

			// In file mode with a time, the description shows the playback position instead of the
			// event text, and the caption is left as is.
			if (IsFile) {
				if (DateTime.MinValue != utcNow) {
					UpdateFileTimeState(false, utcNow);
				} else {
					_Views._CurrentEpgCaption.SetTextAndToolTipAndHideIfEmpty("");
				}
				if (DateTime.MinValue == utcNow) {
					_Views._CurrentEpgDescription.SetTextAndToolTipAndHideIfEmpty(sCurrentEvDescription);
				}
			} else {
				_Views._CurrentEpgCaption.SetTextAndToolTipAndHideIfEmpty(sCurrentEvCaptionForOnState);
				_Views._CurrentEpgDescription.SetTextAndToolTipAndHideIfEmpty(sCurrentEvDescription);
			}
			// The line layout depends on whether the current event has data; on a change the three
			// status lines are emptied.
			if (_State.UpdateLinesMode(null != currentStruct && !currentStruct.IsTotalEmpty)) {
				ResetStateLines();
			}
			UpdateNetworkStateOrHintTextVisible();
			var isVisleDuration = ChannelInfoFunctions.GetEventDuration(currentStruct, bHasExpDurationinfo, _State.bLastErrorState, out string sDurationLeftText, out int duration100);
			_Views._EpgDurationFrame.IsVisible = isVisleDuration;
			if (isVisleDuration) {
				_Views._EpgDurationLeftTextView.SetTextAndHideIfEmpty(sDurationLeftText);
				_Views._CurrentEpgProgressBar.Value100 = duration100;
			}

			UpdateNextEpgFrame(next, nextAfterNext);
			// Next captions read as time then title, for example "21:00 News"; an empty event
			// hides its line.
			_Views._NextEpgCaption.SetTextAndToolTipAndHideIfEmpty((null == next || next.IsTotalEmpty) ? "" : next.TimeString + " " + next.Caption);
			_Views._NextAfterNextEpgCaption.SetTextAndToolTipAndHideIfEmpty((null == nextAfterNext || nextAfterNext.IsTotalEmpty) ? "" : nextAfterNext.TimeString + " " + nextAfterNext.Caption);
        }

		/// <summary>
		/// The guide opens only when there is a current channel ID and the EPG storage finds that
		/// channel.
		/// </summary>
		void ShowEpgClick() {
			ChannelID cid = CurrentChannelStore.UI_GetCurrent_ChannelID(GraphID.Current());
			if (cid.IsEmpty()) {
				return;
			}
			var ch = EpgInstance.MainStorage.FindGlobal(cid);
			if (null == ch) {
				return;
			}
			SwitchToGuide.ShowGuide();
		}

		/// <summary>
		/// Only acts in normal TV panel mode, where it clears the OSD to none or record mode and
		/// then shows timeshift.
		/// </summary>
		void ShowTimeshiftClick() {
			if (EVideoPanelMode.TVNormal == _Views.OwnerAppWindow.VideoPanelManager.VideoPanelMode) {
				_Views.OwnerAppWindow.OSD.ToNoneOrRecordMode();
				_Views.OwnerAppWindow.OSD.ShowTimeshift(true);
			}
		}

		/// <summary>
		/// Skipped while timeshift is tracking, because the guide then follows the timeshift time,
		/// not the live event.
		/// </summary>
		void OnActiveTelecastChanged(EpgDataStorage storage, EpgDataChangedEventArgs e) {
			Sync.UIRunAsync(
				() => {
					if (!_bWorking) {
						return;
					}
					if (_TimeShiftModel.IsTimeShiftControlTrackingMode) {
						return;
					}
					UpdateGuide(DateTime.MinValue, null);
				});
		}

		bool _bIsLeftMenuVisible => _Views.OwnerAppWindow.OSD.LeftMenuVisible_LastValue;

		/// <summary>
		/// Recomputes the right panel from the events remembered by the last guide update.
		/// </summary>
		void OnLeftMenuVisibleChange(Boolean vis) {
			if (!_bWorking) {
				return;
			}
			Sync.UIRunAsync(
				() => {
					UpdateNextEpgFrame(_LastUpdateNextEpgFrameNext, _LastUpdateNextEpgFrameAfterNext);
				});
		}

		void UpdateNextEpgFrame(UICurrentEventEx next, UICurrentEventEx afternext) {
			_LastUpdateNextEpgFrameNext = next;
			_LastUpdateNextEpgFrameAfterNext = afternext;
			UpdateVisibleOfNextAndNextAfterNextPanel();
		}

		/// <summary>
		/// The panel is wanted when the window allows it, at least one of the two events has data
		/// and the left menu is hidden; returns true when the shown visibility changed.
		/// </summary>
		bool UpdateVisibleOfNextAndNextAfterNextPanel() {
			bool v = ChannelInfoModelState.IsPossibleNextEpgRightPanel(_Views.OwnerAppWindow);
			if (v) {
				v = null != _LastUpdateNextEpgFrameAfterNext && !_LastUpdateNextEpgFrameAfterNext.IsTotalEmpty
					|| null != _LastUpdateNextEpgFrameNext && !_LastUpdateNextEpgFrameNext.IsTotalEmpty;
				v = v && !_bIsLeftMenuVisible;
			}
			bool c = _Views.Zones.bRightPanelVisible;
			SetNextEpgFrameVisible(v);
			return c != _Views.Zones.bRightPanelVisible;
		}

		/// <summary>
		/// Error state masks the panel without losing the request.
		/// </summary>
		void SetNextEpgFrameVisible(bool v) {
			_bNeedNextEpgFrame = v;
			_Views.Zones.bRightPanelVisible = v && !_State.bLastErrorState;
		}

		/// <summary>
		/// The text is elapsed over total file length, shown only when the file spans more than one
		/// second; for begin 10:00, end 11:00 and now 10:15 it shows fifteen minutes over one hour.
		/// </summary>
		internal void UpdateFileTimeState(bool uiThread, DateTime nowTime) {
			string infText = "";
			var fileProgressTotal = HybridTimeShift._m.UtcEndTime - HybridTimeShift._m.UtcBeginTime;
			if (fileProgressTotal > TimeSpan.FromSeconds(1)) {
				if (!string.IsNullOrEmpty(infText)) {
					infText += ", ";
				}
				var fileProgressPasedFromBegin = nowTime - HybridTimeShift._m.UtcBeginTime;
				var sText = $"{fileProgressPasedFromBegin.FlexTimeStringLocal()} / {fileProgressTotal.FlexTimeStringLocal()}";
				infText += sText;
			}
			if (infText == "") {
				infText = " ";
			}
			if (uiThread) {
				_Views._CurrentEpgDescription.SetTextAndToolTipAndHideIfEmpty(infText);
			} else {
				Sync.UIRunAsync(
					() => {
						if (!_bWorking) {
							return;
						}
						_Views._CurrentEpgDescription.SetTextAndToolTipAndHideIfEmpty(infText);
					}
				);
			}
		}

		/// <summary>
		/// Description line limit starts at 4 and stays there in error or for radio; otherwise
		/// RadioTop2 gives 1 and SmallTv 2, then screens under 450 dip cap it at 2 and under 350 at
		/// 1, so a Normal panel 400 dip high gets 2.
		/// </summary>
		public void UpdateSizeMode() {
			_State.UpdateSizeMode(_Views.OwnerAppWindow);
			Channel channel = CurrentChannelStore.UI_GetCurrent_Channel();
			GraphStatus gs = GraphStatus.g_CurrentStatus;
			bool bError = null != gs && gs.IsError;
			bool bRadio = null == channel ? false : ChannelsInfoExt.GetChannelType(channel) == EChannelType.ect_ChannelTypeRadio;

			int maxlines = 4;
			if(!bError && !bRadio) {
				switch (_State.SizeMode) {
					case ChannelInfoModelState.EChannelInfoSizeMode.RadioTop2:
						maxlines = 1;
						break;
					case ChannelInfoModelState.EChannelInfoSizeMode.SmallTv:
						maxlines = 2;
						break;
					default:
						break;
				}
				if (_Views.OwnerAppWindow.DisplayState.ScreenHeightDip < 450) {
					maxlines = Math.Min(2, maxlines);
				}
				if (_Views.OwnerAppWindow.DisplayState.ScreenHeightDip < 350) {
					maxlines = Math.Min(1, maxlines);
				}
			}

			_Views._CurrentEpgDescription.MaxLines = maxlines;
			UpdateNextEpgMaxLines(maxlines);

			if (null != _TimeShiftModel) {
				_TimeShiftModel.OnUpdateSize(_Views.OwnerAppWindow.IUIMainApi_VideoPanel_GetMode());
			}
		}

		/// <summary>
		/// Maps the description limit to the next captions: 4 gives 3, 1 gives 1, and any other
		/// value gives 2.
		/// </summary>
		void UpdateNextEpgMaxLines(int maxlines) {
			if (4 == maxlines) {
				maxlines = 3;
			} else if (1 == maxlines) {
				maxlines = 1;
			} else {
				maxlines = 2;
			}
			_Views._NextAfterNextEpgCaption.MaxLines = _Views._NextEpgCaption.MaxLines = maxlines;
		}
	}
}

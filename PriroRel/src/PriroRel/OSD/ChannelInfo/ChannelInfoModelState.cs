/*
 * Holds the channel info panel's layout and status state: error flag, display mode, size mode and
 * one/two-line mode, plus static checks on window shape and platform. UpdateSizeMode has to run
 * before UpdateLinesMode because the line mode reads SizeMode.
 */
using BaseEngine;
using CPC;
using CPC.Engines;
using UIC.AppWindows;
using Customization = CPC.Customization;

namespace PriroRel.OSD.ChannelInfo {
	class ChannelInfoModelState {
		public bool _bLastErrorState = false;
		public EMode _Mode = EMode.TV_Format;

		public enum EChannelInfoSizeMode { RadioTop2, RadioRight, SmallTv, Normal };
		public EChannelInfoSizeMode SizeMode = EChannelInfoSizeMode.Normal;

		public enum E2LinesMode { OneLine, TwoLines };
		public E2LinesMode _2LinesMode = E2LinesMode.OneLine;

		public bool bLastErrorState => _bLastErrorState;

		public enum EMode { TV_Format, TV_State, Record, Error };

		/// <summary>
		/// Phone indicators are used when the screen is taller than wide, the display is full
		/// screen and the video panel is in normal TV mode.
		/// </summary>
		public static bool IsPhoneIndicatorMode(UIC.AppWindows.AppWindow wnd) {
			float ww = (float)wnd.DisplayState.ScreenWidthDip;
			return wnd.DisplayState.ScreenHeightDip > ww && UIC.DisplayState.DisplayFormat2 == UIC.EDisplayFormat.FullScreen && EVideoPanelMode.TVNormal == wnd.VideoPanelManager.VideoPanelMode;
		}
		public void OnSetChannel() {
		}

		public void OnError(bool error) {
			_bLastErrorState = error;
		}

		/// <summary>
		/// SmallTv applies at or below the small TV window size, and the radio video panel modes
		/// override it, so a small window in RadioTop gives RadioRight.
		/// </summary>
		public void UpdateSizeMode(UIC.AppWindows.AppWindow wnd) {
			SizeMode = EChannelInfoSizeMode.Normal;
			if (wnd.DisplayState.SizeMode <= UIC.DisplayState.SIZE_MODE.SMALL_TV_WINDOW) {
				SizeMode = EChannelInfoSizeMode.SmallTv;
			}
			switch (wnd.IUIMainApi_VideoPanel_GetMode()) {
				case EVideoPanelMode.RadioTop:
					SizeMode = EChannelInfoSizeMode.RadioRight;
					break;
				case EVideoPanelMode.RadioTop2:
					SizeMode = EChannelInfoSizeMode.RadioTop2;
					break;
			}
		}

		/// <summary>
		/// Two lines are used for both radio layouts, or for Normal size without current EPG;
		/// old-style file timeshift forces one line. Returns true when the mode changed.
		/// </summary>
		public bool UpdateLinesMode(bool epg) {
			E2LinesMode e2LinesModeOld = _2LinesMode;
			bool bTwoLines = EChannelInfoSizeMode.RadioRight == SizeMode || EChannelInfoSizeMode.RadioTop2 == SizeMode || (!epg && EChannelInfoSizeMode.Normal == SizeMode);
			if (HybridTimeShift._m.IsFileOld) {
				bTwoLines = false;
			}
			_2LinesMode = bTwoLines ? E2LinesMode.TwoLines : E2LinesMode.OneLine;
			return _2LinesMode != e2LinesModeOld;
		}

		/// <summary>
		/// Portrait never allows the panel; Tizen20 and Tizen30 need over 700 dip of width, and all
		/// other platforms need over 1000.
		/// </summary>
		public static bool IsPossibleNextEpgRightPanel(AppWindow wnd) {
			if(wnd.DisplayState.IsPortret) {
				return false;
			}
			switch (Customization.GlobalCPC.CpcPlatform) {
				case Customization.ECpcPlatform.Tizen20:
				case Customization.ECpcPlatform.Tizen30:
					return wnd.DisplayState.ScreenWidthDip > 700;
				case Customization.ECpcPlatform.Tizen23:
				case Customization.ECpcPlatform.Tizen24:
				case Customization.ECpcPlatform.Tizen25:
				case Customization.ECpcPlatform.Tizen9:
				case Customization.ECpcPlatform.Wpf:
					return wnd.DisplayState.ScreenWidthDip > 1000;
			}
			return wnd.DisplayState.ScreenWidthDip > 1000;
		}
	}
}

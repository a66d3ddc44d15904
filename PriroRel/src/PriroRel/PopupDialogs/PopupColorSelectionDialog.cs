/*
 * Shows a popup of 27 opaque color swatches and passes the chosen one to a callback as a uint,
 * then closes. The swatches cover every combination of three levels for red, green and blue.
 * ShowHelper builds the layout, converts the caller's current color and creates the swatches.
 * While doing so it records which swatch equals the current color, so that focus can move to that
 * swatch once the appearing animation has finished. The scroll view's height is capped at two
 * thirds of the screen whenever its size changes.
 */
using PriroRel.MyViews;
using PriroRel.FtvAppWindows;
using ProgSharedRes;
using System;
using System.Collections.Generic;
using UIC;
using UIC.AppWindows;
using UIC.OptionsElements;
using UIC.PlatformDepended;
using CPC.PlatformDepended;

namespace PriroRel.PopupDialogs {
    class PopupColorSelectionDialog : PopupBaseDialog {
        public delegate void SelectColorEventHandler(uint color);

        SelectColorEventHandler _OnSelect;
        Xamarin.Forms.Color _DelayedCurrentColor=MyColors.Transparent;
        /// <summary>
        /// Stays -1 when no swatch equals the current color, and OnAppearingAnimationEnd then
        /// requests no focus.
        /// </summary>
        int _DelayedCurrentIndex=-1;

        public PopupColorSelectionDialog(AppWindow w):base(w) {

        }

        public void ShowHelper(uint currentColor, string checkName, SelectColorEventHandler ev) {
            // When the layout cannot be built, an error sound plays and the dialog is never shown
            // or filled.
            if (!CreateLayout2(null, null, checkName)) {
                UiSounds.PlayError();
                return;
            }
            bForceDisableHideAnimation = true;
            PopupScrollView.SizeChanged += Scrollview_SizeChanged;
            _DelayedCurrentColor = Xamarin.Forms.Color.FromUint(currentColor);
            _OnSelect = ev;

            List<Xamarin.Forms.Color> list = new List<Xamarin.Forms.Color>();
            // Each level is n * 127.5 truncated to int, so 2, 1, 0 give 255, 127, 0. With red
            // outermost the list starts at white (255,255,255), ends at black, and holds 3 * 3 * 3
            // = 27 colors.
            for (int j = 2; j >= 0; j--) {
                for (int i = 2; i >= 0; i--) {
                    for (int k = 2; k >= 0; k--) {
                        Xamarin.Forms.Color c = Xamarin.Forms.Color.FromRgba((int)(j * 127.5), (int)(i * 127.5), (int)(k * 127.5), 255);
                        list.Add(c);
                    }
                }
            }
            CreateListOfItems(list);
            AfterAllControlsAdded(false);
            Show();
        }
		
        void CreateListOfItems(List<Xamarin.Forms.Color> list) {
            foreach (Xamarin.Forms.Color c in list) {
                // Exact match, alpha included. A current color that is not opaque, or that has any
                // channel outside 0, 127 and 255, matches no swatch. The count is read before
                // AddChild, so it is the index this swatch takes in that layout.
                if (c == _DelayedCurrentColor) {
                    _DelayedCurrentIndex = PopupChildElementsLayout.Children.Count;
                }

                PriroRel.MyViews.NativeStackLayout p = new NativeStackLayout(true);
                p.Padding = new Xamarin.Forms.Thickness(6, 4, Dimentions.LeftRightBorder * 2, 6);

                Xamarin.Forms.Label colorBox = new Xamarin.Forms.Label();
                colorBox.WidthRequest = Dimentions.TextBoxWidth;
                colorBox.HeightRequest = Dimentions.Font_Small * 0.8;
                colorBox.BackgroundColor = c;
                p.Children.Add(colorBox);

                p._FormsMyControlHelper.IsFocusable = true;
                // The callback runs before Close, with the swatch color converted back to an
                // integer.
                p._FormsMyControlHelper.Click += delegate () {
                    _OnSelect(FrameworkConverter.ColorToInt32(c));
                    Close();
                };
                _PopupChildElementsGroup.AddChild(p);
            }
        }

        private void Scrollview_SizeChanged(object sender, EventArgs e) {
            Xamarin.Forms.ScrollView view = (Xamarin.Forms.ScrollView)sender;
            // For example, a 960 dip screen gives a cap of 640. The height is only lowered here,
            // never raised back.
            double MaxHeightRequest = OwnerAppWindow.DisplayState.ScreenHeightDip * 2/3f;
            if (view.Height > MaxHeightRequest) {
                view.HeightRequest = MaxHeightRequest;
            }
        }

        protected override void OnAppearingAnimationBegin() {
            base.OnAppearingAnimationBegin();
        }

        protected override void OnAppearingAnimationEnd() {
            base.OnAppearingAnimationEnd();
            // Focus is requested only after the animation ends, and asynchronously, using the
            // index recorded while the swatches were created.
            if (_DelayedCurrentIndex >= 0) {
                ((AppWindowForms)OwnerAppWindow).FocusManager.DoAsyncRequestFocus(PopupChildElementsLayout.Children[_DelayedCurrentIndex]);
            }
        }
    }
}

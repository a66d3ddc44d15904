/*
 * Adds a mute button and a volume slider from 0 to 100 to the given panel, and keeps them in step
 * with the engine's audio. AfterCreate subscribes to volume changes and syncs once. OnDestroy must
 * follow it to drop that subscription.
 */
using System;
using CPC.Engines;
using PriroRel.MyViews;
using UIC;
using UIC.Actions.Items;
using UIC.AppWindows;
using Xamarin.Forms;

namespace PriroRel.OSD.ChannelInfo
{
    /// <summary>
    /// The volume control in a panel: a mute button and a slider of the engine's volume. Between
    /// AfterCreate and OnDestroy it follows the engine's changes.
    /// </summary>
    class VolumeControlHelper
    {
        readonly AppWindow OwnerAppWindow;
        readonly ImageButtonView _MuteButton = new ImageButtonView(true);
        readonly Slider _Slider = new Slider(0, 100, 0);
        bool _bUpdating;

        public VolumeControlHelper(AppWindow wnd, StackLayout panel)
        {
            OwnerAppWindow = wnd;
            _MuteButton.WidthRequest = _MuteButton.HeightRequest = Dimentions.ToolBarButtonSize;
            _MuteButton.VerticalOptions = LayoutOptions.Center;
            // The button only toggles mute. Its image changes only in UpdateValues.
            _MuteButton._FormsMyControlHelper.Click += () => Audio.SetMute(!Audio.IsMute());
            _Slider.HeightRequest = Dimentions.ToolBarVolumeHeight;
            _Slider.VerticalOptions = LayoutOptions.Center;
            _Slider.HorizontalOptions = LayoutOptions.FillAndExpand;
            _Slider.ValueChanged += Slider_ValueChanged;
            panel.Children.Add(_MuteButton);
            panel.Children.Add(_Slider);
        }

        public double Value { get { return _Slider.Value; } }

        public void AfterCreate()
        {
            Audio.OnVolumeChanged += UpdateValues;
            UpdateValues();
        }

        public void OnDestroy()
        {
            Audio.OnVolumeChanged -= UpdateValues;
        }

        void UpdateValues()
        {
            // The flag stops the slider's ValueChanged from writing the engine's own volume back
            // to the engine while the views are synced.
            _bUpdating = true;
            _Slider.Value = VolumeDown.GetVolume();
            _MuteButton.Source = ProgSharedRes.UIImagesManager.MyImageFromResource(Audio.IsMute() ? "volume_mute" : "volume");
            _bUpdating = false;
        }

        void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // A user's drag is sent as a whole number, so 37.6 sets 38.
            if (!_bUpdating)
                VolumeDown.SetVolume((int)Math.Round(e.NewValue));
        }
    }
}


/*
 * Drives the continuous gestures over the video: each SwipeProcess subclass is created at
 * touch-down, then gets OnMove for every finger position, and finally gets OnFinish or OnCancel.
 * Volume, zoom and brightness map the drag along the chosen axis to a value relative to the screen
 * height, clamp it, and restore the starting value on cancel. The timeshift swipe sends each step
 * as a fraction of the screen width to the OSD's timeshift window. The menu resize swipe captures
 * the pointer and forwards touches, shifted into root-layout coordinates, to the main window's
 * resizing menu manager. Most paths end with the OSD's AfterSwipe, and the base OnFinish calls it
 * when the OSD exists.
 */
using PriroRel;
using PriroRel.VideoPanels;
using UIC.AppWindows;
using PriroRel.MyViews;
using PriroRel.MyViews.Helpers;
using UIC.Helpers;
using UIC.Actions;
using UIC.Managers;
using UIC.PlatformDepended;
using PriroRel.UIEpg;

using Xamarin.Forms;
using UIC;
using UIC.UIElemetModels;

using PriroRel.MainForm;
using PriroRel.FtvAppWindows;

namespace PriroRel.VideoPanels.SwipeActions
{
    /// <summary>
    /// _IsVert selects which coordinate (y or x) the subclasses track.
    /// </summary>
    abstract class SwipeProcess
    {
        protected bool _IsVert;

        public abstract void OnMove(float x, float y);
        public virtual void OnFinish()
        {
            if (AppWindowsManager.CurrentWindow.OSD != null)
                AppWindowsManager.CurrentWindow.OSD.AfterSwipe();
        }
        public virtual void OnCancel()
        {
        }
    }

    class VolumeSwipe : SwipeProcess
    {
        /// <summary>
        /// _PrevValue keeps the unrounded value between moves. _StartValue is what OnCancel
        /// restores.
        /// </summary>
        float _PrevXY, _PrevValue, _StartValue;

        public VolumeSwipe(float x, float y, bool isVert)
        {
            _IsVert = isVert;
            _PrevXY = isVert ? y : x;
            _StartValue = _PrevValue = UIC.Actions.Items.VolumeDown.GetVolume(); //0..100
        }

        public override void OnMove(float x, float y)
        {
            float fP = _IsVert ? y : x;
            // Moving toward smaller coordinates raises the value, and half the screen height spans
            // the full 0..100 range. For example, on a 1000 dip high screen, moving up by 250 dip
            // changes the value by +250*200/1000 = +50. The height is used even for horizontal
            // swipes.
            float value = _PrevValue - (fP - _PrevXY) * 200 / (float)AppWindowsManager.CurrentWindow.DisplayState.ScreenHeightDip;
            if (value < 0) value = 0;
            if (value > 100) value = 100;
            UIC.Actions.Items.VolumeDown.SetVolume(value);
            _PrevValue = value;
            _PrevXY = fP;
        }

        /// <summary>
        /// The base OnCancel does nothing, so the AfterSwipe notification is repeated here after
        /// the volume is restored.
        /// </summary>
        public override void OnCancel()
        {
            UIC.Actions.Items.VolumeDown.SetVolume(_StartValue);
            if (AppWindowsManager.CurrentWindow.OSD != null)
                AppWindowsManager.CurrentWindow.OSD.AfterSwipe();
        }

    }

    class ZoomSwipe : SwipeProcess
    {
        float _PrevXY, _PrevValue, _StartValue;

        public ZoomSwipe(float x, float y, bool isVert)
        {
            _IsVert = isVert;
            _PrevXY = _IsVert ? y : x;
            _StartValue = _PrevValue = UIC.Actions.Items.ZoomIn.GetZoom(); //0..100
        }

        public override void OnMove(float x, float y)
        {
            float fP = _IsVert ? y : x;
            // This uses the same scale as the volume swipe, but the value is clamped to the zoom
            // limits.
            float value = _PrevValue - (fP - _PrevXY) * 200 / (float)AppWindowsManager.CurrentWindow.DisplayState.ScreenHeightDip;
            if (value < UIC.Actions.Items.ZoomIn.ZoomMin) value = UIC.Actions.Items.ZoomIn.ZoomMin;
            if (value > UIC.Actions.Items.ZoomIn.ZoomMax) value = UIC.Actions.Items.ZoomIn.ZoomMax;
            // Only the applied zoom is truncated to int. _PrevValue keeps the fraction, so small
            // moves still add up across calls.
            UIC.Actions.Items.ZoomIn.SetZoom((int)value);
            _PrevValue = value;
            _PrevXY = fP;
        }

        public override void OnCancel()
        {
            UIC.Actions.Items.ZoomIn.SetZoom((int)_StartValue);
            if (AppWindowsManager.CurrentWindow.OSD != null)
                AppWindowsManager.CurrentWindow.OSD.AfterSwipe();
        }

    }

    class BrightnessSwipe : SwipeProcess
    {
        float _PrevXY;
        double _StartValue, _PrevValue;

        public BrightnessSwipe(float x, float y, bool isVert)
        {
            _IsVert = isVert;
            _PrevXY = isVert ? y : x;
            _StartValue = _PrevValue = DisplayPlatformApi.GetBrightness(); //0..1
        }

        public override void OnMove(float x, float y)
        {
            float fP = _IsVert ? y : x;
            // Here a factor of 2 maps half the screen height to the full 0..1 brightness range.
            // For example, 100 dip up on a 1000 dip high screen adds 0.2.
            double value = _PrevValue - (fP - _PrevXY) * 2 / AppWindowsManager.CurrentWindow.DisplayState.ScreenHeightDip;
            if (value < 0) value = 0;
            if (value > 1) value = 1;
            DisplayPlatformApi.SetBrightness(value);
            // The OSD is told about every brightness step, not only at the end of the swipe.
            if (AppWindowsManager.CurrentWindow.OSD != null)
                AppWindowsManager.CurrentWindow.OSD.OnBrightnessChanged();
            _PrevValue = value;
            _PrevXY = fP;
        }

        public override void OnCancel()
        {
            DisplayPlatformApi.SetBrightness(_StartValue);
            if (AppWindowsManager.CurrentWindow.OSD != null)
                AppWindowsManager.CurrentWindow.OSD.AfterSwipe();
        }

    }

    class TimeshiftSwipe : SwipeProcess
    {
        float _PrevXY;
        double _PrevValue;

        public TimeshiftSwipe(float x, float y, bool isVert)
        {
            _IsVert = isVert;
            _PrevXY = isVert ? y : x;
            _PrevValue = _PrevXY;
        }

        public override void OnMove(float x, float y)
        {
            float fP = _IsVert ? y : x;
            // _PrevValue holds the previous finger position; the value
            // passed is that step as a fraction of screen width, e.g. 192 dip on a 1920 dip screen
            // gives 0.1.
            double value = (fP - _PrevValue) / AppWindowsManager.CurrentWindow.DisplayState.ScreenWidthDip;
            if (AppWindowsManager.CurrentWindow.OSD != null)
                AppWindowsManager.CurrentWindow.OSD.TimeShiftTimeWindow.OnTimeshiftTouchPosition(false, value);
            _PrevValue = fP;
        }

        /// <summary>
        /// The closing call with true and -1 is sent before the base notification AfterSwipe.
        /// </summary>
        public override void OnFinish()
        {
            if (AppWindowsManager.CurrentWindow.OSD != null)
                AppWindowsManager.CurrentWindow.OSD.TimeShiftTimeWindow.OnTimeshiftTouchPosition(true, -1);
            base.OnFinish();
        }

        /// <summary>
        /// Cancel skips the closing OnTimeshiftTouchPosition call that OnFinish makes and only
        /// notifies AfterSwipe.
        /// </summary>
        public override void OnCancel()
        {
            if (AppWindowsManager.CurrentWindow.OSD != null)
                AppWindowsManager.CurrentWindow.OSD.AfterSwipe();
        }

    }

    class HorizontalMenuResizeSwipe : SwipeProcess
    {

        NativeGrid _Owner;

        /// <summary>
        /// Captures the pointer for the owner's renderer and sends the touch-down at once, so the
        /// resize starts in the constructor.
        /// </summary>
        public HorizontalMenuResizeSwipe(float x, float y, NativeGrid own)
        {
            _Owner = own;
            _Owner.Renderer.CapturePointer(true);
            DoResizeOnTouch(x, y, EMyTouchAction.ACTION_DOWN);
        }

        /// <summary>
        /// x is shifted by the X of each ancestor from the owner's parent up to, but not including,
        /// the main root layout. y is passed unchanged.
        /// </summary>
        private void DoResizeOnTouch(float x, float y, EMyTouchAction ev)
        {
            View ROOT = ((PanelsLayoutManagerForms)(AppWindowsManager.CurrentWindow.PanelsLayout)).MainRootLayout;
            for (View v = (View)_Owner.Parent; v != ROOT ; v = v.Parent as View)
                x += (float)v.X;

            ((AppWindowForms)AppWindowsManager.MainWindow).ResizingMenuManager.OnTouchEventDip(x, y, ev, true);
        }

        public override void OnMove(float x, float y)
        {
            DoResizeOnTouch(x, y, EMyTouchAction.ACTION_MOVE);
        }

        /// <summary>
        /// Releases the capture and ends the resize with a touch-up at 0,0. It does not call the
        /// base, so AfterSwipe is not sent for this swipe.
        /// </summary>
        public override void OnFinish()
        {
            _Owner.Renderer.CapturePointer(false);
            ((AppWindowForms)AppWindowsManager.MainWindow).ResizingMenuManager
                              .OnTouchEventDip(0, 0, EMyTouchAction.ACTION_UP, true);
        }

        /// <summary>
        /// Cancelling a resize ends it just as finishing does.
        /// </summary>
        public override void OnCancel()
        {
            OnFinish();
        }
    }


 }

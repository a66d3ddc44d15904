/*
 * Shows the playing channel's info in the bottom OSD panel, over the skin's OSD gradient, and
 * passes timer ticks and keys to a ChannelInfoModel built on the same views.
 */
using UIC;
using UIC.AppWindows;
using UIC.Helpers;
using Xamarin.Forms;

namespace PriroRel.OSD.ChannelInfo
{
    /// <summary>
    /// Bottom panel of the channel that plays: its views and the model that fills them.
    /// </summary>
    class OSDChannelInfo : BaseUIBottomPanel
    {
        readonly ChannelInfoViews _Views;
        ChannelInfoModel _Model;

        public OSDChannelInfo(AppWindow o) : base(o)
        {
            _Views = new ChannelInfoViews(o);
        }

        public ChannelInfoViews Views { get { return _Views; } }

        public override View CreateView()
        {
            _Views.Root.Padding = new Thickness(Dimentions.LeftRightBorder);
            var root = new MyViews.GradientStackLayout2(false, false);
            root.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.OSD, false);
            root.Add(_Views.Root);
            return root.Root2;
        }

        public override void AfterCreate()
        {
            // The model is made only once the view is in the window. Before that, and after
            // OnDestroy, timer ticks do nothing and keys are reported as not taken.
            _Model = new ChannelInfoModel(_Views, false);
            _Model.OnSetChannel();
        }

        public override void OnDestroy()
        {
            if (_Model != null)
                _Model.OnDestroy();
            _Model = null;
        }

        public override void OnTimer()
        {
            if (_Model != null)
                _Model.OnTimer();
        }

        public override bool OsdOnKeypress(UICKeyEventArgs args, ref bool ProcessByGui)
        {
            bool result;
            // The model's return value decides whether the key was taken. ProcessByGui is left as
            // the caller passed it.
            return _Model != null && _Model.OnKeypress(args, out result);
        }
    }
}

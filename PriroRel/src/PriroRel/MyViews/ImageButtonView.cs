using PriroRel.MyViews.Helpers;
using UIC;
using Xamarin.Forms;

namespace PriroRel.MyViews
{
    /// <summary>
    /// Image button of the toolbars and panels. Only a focusable one takes the keyboard focus.
    /// </summary>
    class ImageButtonView : ImageButton, IFormsMyControl
    {
        public readonly FormsMyControlHelper _FormsMyControlHelper;

        public ImageButtonView(bool focusable)
        {
            _FormsMyControlHelper = new FormsMyControlHelper(this) { IsFocusable = focusable };
            Clicked += (s, e) => _FormsMyControlHelper.DoClick();
            IsTabStop = focusable;
            BackgroundColor = Color.Transparent;
            AfterScale2();
        }

        /// <summary>
        /// Takes the padding again from the current sizes, after a skin or scale change.
        /// </summary>
        public void AfterScale2()
        {
            Padding = new Thickness(Dimentions.ToolBarButtonDiv);
        }

        public FormsMyControlHelper FormsMyControlHelper { get { return _FormsMyControlHelper; } }

        public void SetFocusable(bool v)
        {
            IsTabStop = v;
            _FormsMyControlHelper.IsFocusable = v;
        }

        /// <summary>
        /// Fades to the named image.
        /// </summary>
        public async void SwitchTo(string imageName)
        {
            await this.FadeTo(0.3, 100);
            Source = ProgSharedRes.UIImagesManager.MyImageFromResource(imageName);
            await this.FadeTo(1, 100);
        }
    }
}

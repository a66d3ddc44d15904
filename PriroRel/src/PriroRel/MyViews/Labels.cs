using PriroRel.MyViews.Helpers;
using ProgSharedRes;
using UIC;
using Xamarin.Forms;

namespace PriroRel.MyViews
{
    /// <summary>
    /// Text of a caption: the medium font in the main colour.
    /// </summary>
    class CaptionLabel : Label, IFormsMyControl
    {
        public readonly FormsMyControlHelper _FormsMyControlHelper;

        public FormsMyControlHelper FormsMyControlHelper { get { return _FormsMyControlHelper; } }

        public CaptionLabel()
        {
            _FormsMyControlHelper = new FormsMyControlHelper(this);
            FontSize = Dimentions.Font_Medium;
            TextColor = MyColors.MainColor;
            VerticalOptions = LayoutOptions.Center;
        }
    }

    /// <summary>
    /// Text that explains: the small font in the second colour.
    /// </summary>
    class DescriptionLabel : Label
    {
        public DescriptionLabel()
        {
            FontSize = Dimentions.Font_Small;
            TextColor = MyColors.SecondColor;
            VerticalOptions = LayoutOptions.Center;
        }
    }
}

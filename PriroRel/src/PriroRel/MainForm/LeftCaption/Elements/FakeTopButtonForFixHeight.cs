/*
 * A zero-width image button whose height follows the local toolbar button size, so it holds the
 * toolbar row at that height; the constructor sizes it once and OnUpdateSizes can resize it later.
 */
using CPC;
using CPC.Helpers;
using Xamarin.Forms;
using PriroRel.MyViews;
using UIC.UIElemetModels.TopButtons;

namespace PriroRel.MainForm.LeftCaption.Elements
{
    class FakeTopButtonForFixHeight : ImageButtonView
    {

        public FakeTopButtonForFixHeight(TopButtonsParams p)
            :base(false)
        {
            this.OnUpdateSizes(p);
        }

        public void OnUpdateSizes(TopButtonsParams p)
        {
            base.AfterScale2();

            this.WidthRequest = 0;
            this.HeightRequest = p._LocalToolBarButtonSize;

            // The negative left margin of one button divider offsets the spacing placed before
            // this element, while top and bottom margins keep their values.
            this.Margin = new Thickness(-p._LocalToolBarButtonDiv, this.Margin.Top, 0, this.Margin.Bottom);
            base.Padding = new Thickness(0, this.Padding.Top, 0, this.Padding.Bottom);
        }
    }
}

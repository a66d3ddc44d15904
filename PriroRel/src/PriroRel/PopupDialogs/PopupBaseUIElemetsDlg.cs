using Xamarin.Forms;

namespace PriroRel.PopupDialogs
{
    static class PopupBaseUIElemetsDlg
    {
        /// <summary>
        /// The dialog buttons take the width of the widest, within the width of the main layout.
        /// </summary>
        public static void UpdateButtonsWidths2(View mainLayout, StackLayout buttons, bool fill, double spacing)
        {
            double max = 0;
            foreach (View b in buttons.Children)
                if (b.IsVisible)
                    max = System.Math.Max(max, b.Measure(double.PositiveInfinity, double.PositiveInfinity).Request.Width);
            int n = buttons.Children.Count;
            if (mainLayout != null && mainLayout.Width > 0 && n > 0)
                max = System.Math.Min(max, (mainLayout.Width - spacing * (n - 1)) / n);
            if (max <= 0)
                return;
            foreach (View b in buttons.Children)
                b.WidthRequest = max;
        }
    }
}

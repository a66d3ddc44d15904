/*
 * Builds a phone-style keypad hint: a 3-column, 4-row grid with each digit key and its letters,
 * plus a hint line below, all inside a transparent frame aligned to the menu side. Create builds
 * and returns the frame; PopLastView hands that frame over and drops this object's reference to
 * it.
 */
using System;
using System.Text;
using NoPCL;
using Xamarin.Forms;
using ProgSharedRes;
using CPC;
using UIC;
using UIC.Actions;
using UIC.UIElemetModels;
using PriroRel.MyViews;

namespace PriroRel.MainForm
{
    class RcNumberToolTipPanel
    {
        private FrameworkConverter.FrameBorder _MainFrame = new FrameworkConverter.FrameBorder();
        private MyViews.GradientStackLayout2  _MainParent = new PriroRel.MyViews.GradientStackLayout2(false, false);

        public ViewContainer Container;// in case of Top Menu Bar

        public View Create()
        {
            _MainFrame.BackgroundColor = MyColors.Transparent;
            // Right menu mode pins the hint to the right edge, otherwise to the left.
            _MainFrame.HorizontalOptions = Options.RightMenuMode ? LayoutOptions.End : LayoutOptions.Start;
            _MainFrame.Margin = new Thickness(0);

            _MainParent.HorizontalOptions = LayoutOptions.Fill;
            _MainParent.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.OSD, false);
            _MainParent.Padding = new Thickness(Dimentions.ButtonsDiv);
           
            Grid buttgrid = new Grid();

            // Four rows with equal star weight share the height evenly; the three columns have a
            // fixed width.
            for(int i = 0; i < 4; i ++)
                buttgrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(Dimentions.Font_ExtraLarge, GridUnitType.Star) });

            for (int i = 0; i < 3; i++)
                buttgrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(Dimentions.TextBoxShortWidth) });
         

            // For i from 0 to 9: col = i % 3 and row = i / 3, digits 1 to 9 in the three rows.
            // Only i = 9, the digit 0, reaches row 3, where col++ moves it to the middle column 1.
            for (int i = 0; i < 10; i++)
            {
                // Example: i = 0 gives digit 1, i = 8 gives 9 and i = 9 gives 0.
                int digit = (i + 1) % 10;
                int col = i % 3;
                int row = i / 3;
                if(row == 3)
                {
                    col++;
                }
               


                var fr = new FrameworkConverter.FrameBorder();
                fr.Padding = new Thickness(0);
                fr.Margin = new Thickness(0);
                fr.BackgroundColor = MyColors.Transparent;
                fr.HorizontalOptions = LayoutOptions.FillAndExpand;
              

             
                fr.SetCornerRadius(3);
                fr.BackgroundColor = MyColors.ButtonBackColor;


                var l = new StackLayout();
                l.Margin = new Thickness(Dimentions.ButtonsDiv/2);
                l.Padding = new Thickness(Dimentions.LeftRightBorder);
                l.Orientation = StackOrientation.Horizontal;
                l.HorizontalOptions = LayoutOptions.Center;

                var n = new CaptionLabel() { Text = digit.ToString() };
                l.Children.Add(n);

                var d = new DescriptionLabel();
                d.TextColor = MyColors.MainColor;
                d.VerticalOptions = LayoutOptions.End;
                // Letters are looked up by the key code offset by the digit from D0, so the digit
                // key codes must be consecutive.
                string s = RcNumberTextBoxHelper.g_DigitKeyLetters[(MyKeycode)((int)MyKeycode.D0 + digit)];
                // For the 0 key, the first character is dropped and spaces become underscores.
                if (row == 3) s = s.Substring(1).Replace(' ', '_');
                d.Text =s;
                l.Children.Add(d);


                
                fr.Content = l;

                // Column first, then row, as in the loop above.
                FrameworkConverter.GridAdd(buttgrid, fr, col, row);
            }


            _MainParent.Add(buttgrid);
            var d2 = new DescriptionLabel();
            d2.Text = CPC.Loc.g.GetString("Long 0 for switch");
            _MainParent.Add(d2);

            // The gradient layout's Root2 is the view placed in the frame.
            _MainFrame.Content = _MainParent.Root2;
            return _MainFrame;
        }

        public View PopLastView()
        {
            var v = _MainFrame;
            this._MainFrame = null;
            return v;
        }
    }
}

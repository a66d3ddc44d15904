/*
 * Shows a list of strings as a popup column of text buttons and reports one choice to the owner. A
 * button's click closes the popup and passes that button's index. Closing any other way passes -1.
 * The _bChosen flag keeps -1 from being reported alongside a real choice.
 */
using System;
using System.Collections.Generic;
using PriroRel.MyViews;
using UIC.AppWindows;

namespace PriroRel.PopupDialogs
{
    /// <summary>
    /// A popup list to choose one item from; the choice's index goes to the owner, -1 when the
    /// popup is closed without one.
    /// </summary>
    class PopupListDialog : PopupBaseDialog
    {
        readonly Action<int> _OnChoice;
        bool _bChosen;

        PopupListDialog(AppWindow w, Action<int> onChoice) : base(w)
        {
            _OnChoice = onChoice;
        }

        public static PopupListDialog Show(AppWindow w, List<string> items, int selected, string caption, Action<int> onChoice)
        {
            var d = new PopupListDialog(w, onChoice);
            d.CreateLayout2(caption, null, "list");
            for (int i = 0; i < items.Count; i++)
            {
                // Copies i so each button's click passes its own index and not the loop's final
                // value.
                int index = i;
                var b = new TextButtonView { Text = items[i] };
                b.FormsMyControlHelper.Click += () => d.Choose(index);
                d.PopupChildElementsLayout.Children.Add(b);
            }
            d.AfterAllControlsAdded(false);
            d.Show();
            return d;
        }

        void Choose(int index)
        {
            // Set before Close, because Close runs OnClose, which reports -1 unless this flag is
            // set.
            _bChosen = true;
            Close();
            // The choice goes to the owner only after Close has run.
            _OnChoice?.Invoke(index);
        }

        protected override void OnClose()
        {
            if (!_bChosen)
                _OnChoice?.Invoke(-1);
        }
    }
}

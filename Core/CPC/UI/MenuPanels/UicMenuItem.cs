using System;
using System.Collections.Generic;

namespace CPC.UI.MenuPanels
{
    /// <summary>
    /// An item of a menu: its caption, its icon or check mark, and its action.
    /// </summary>
    public class UicMenuItem
    {
        public enum EMenuLogos { None, Element, ElementSelect, Tv, Radio }

        public string Caption;
        public Action OnClick;
        public bool IsCheckable;
        public bool Checked;
        public EMenuLogos MenuLogos = EMenuLogos.None;

        public UicMenuItem(string caption, Action onClick)
        {
            Caption = caption;
            OnClick = onClick;
        }

        public void Execute()
        {
            OnClick?.Invoke();
        }
    }

    /// <summary>
    /// The items of a menu, with its caption.
    /// </summary>
    public class UicMenuItemList : List<UicMenuItem>
    {
        public string Caption = "";

        public UicMenuItem Add(string caption, Action onClick)
        {
            var i = new UicMenuItem(caption, onClick);
            Add(i);
            return i;
        }

        public UicMenuItem AddCheck(string caption, bool check, Action onClick)
        {
            var i = Add(caption, onClick);
            i.IsCheckable = true;
            i.Checked = check;
            return i;
        }
    }
}

using System.Collections.Generic;
using PriroRel.FtvAppWindows;
using PriroRel.MyViews.Helpers;
using UIC;
using UIC.Actions;
using UIC.AppWindows;
using UIC.Helpers;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace PriroRel.MainForm.LeftMenu
{
    /// <summary>
    /// Key moves through the rows of a menu page: an item is selected by giving it the focus.
    /// Down past the last row reaches the buttons panel; with cyclic moving, Up on the first row
    /// goes to the last. Left on a row goes back when the page says so.
    /// </summary>
    class MenuListKeyImp
    {
        IGroup _Parent;
        View _ButtonsPanel;
        readonly bool _bCyclic;
        readonly bool _bLeftToBack;
        readonly AppWindow OwnerAppWindow;
        readonly List<FormsMyControlHelper> _Hooked = new List<FormsMyControlHelper>();

        public MenuListKeyImp(IGroup parent, bool cyclic, bool unused, View buttonsPanel, bool leftToBack, AppWindow wnd)
        {
            _bCyclic = cyclic && Options.bCyclicMoving;
            _bLeftToBack = leftToBack;
            OwnerAppWindow = wnd;
            Update(parent, buttonsPanel);
        }

        /// <summary>
        /// The rows: the page's children before its buttons panel.
        /// </summary>
        public int IBaseListKeyImpOwner_GetItemCount()
        {
            if (_Parent == null)
                return 0;
            int n = 0;
            while (n < _Parent.GetChildCount() && _Parent.IGroup_GetChild(n) is IFormsMyControl)
                n++;
            return n;
        }

        public void IBaseListKeyImpOwner_SelectItem(int index)
        {
            if (index < 0 || index >= IBaseListKeyImpOwner_GetItemCount())
                return;
            var fm = ((AppWindowForms)OwnerAppWindow).FocusManager;
            fm.DoRequestFocus(_Parent.IGroup_GetChild(index) as View);
        }

        public void GotoLastItem()
        {
            IBaseListKeyImpOwner_SelectItem(IBaseListKeyImpOwner_GetItemCount() - 1);
        }

        /// <summary>
        /// The rows or buttons changed: the keys of the rows there are now are taken.
        /// </summary>
        public void Update(IGroup parent, View buttonsPanel)
        {
            Unhook();
            _Parent = parent;
            _ButtonsPanel = buttonsPanel;
            for (int i = 0; i < IBaseListKeyImpOwner_GetItemCount(); i++)
            {
                var c = (IFormsMyControl)_Parent.IGroup_GetChild(i);
                c.FormsMyControlHelper.MyKeyPress += OnRowKey;
                _Hooked.Add(c.FormsMyControlHelper);
            }
        }

        void OnRowKey(object sender, UICKeyEventArgs args, ref bool handled)
        {
            int i = -1;
            for (int k = 0; k < IBaseListKeyImpOwner_GetItemCount(); k++)
                if (_Parent.IGroup_GetChild(k) == sender)
                    i = k;
            if (i < 0)
                return;
            var fm = ((AppWindowForms)OwnerAppWindow).FocusManager;
            switch (args.UpdatedKey)
            {
                case MyKeycode.DirLeft:
                    if (!_bLeftToBack)
                        return;
                    if (args.bIsDown)
                        OwnerAppWindow.IUIMainApi_Back(EBackType.ByKey, EMenuPanelDialogButton.Back);
                    handled = true;
                    break;
                case MyKeycode.DirDown:
                    if (i < IBaseListKeyImpOwner_GetItemCount() - 1)
                        return;
                    if (args.bIsDown && _ButtonsPanel != null)
                        fm.FindFocus(_ButtonsPanel);
                    handled = _ButtonsPanel != null;
                    break;
                case MyKeycode.DirUp:
                    if (i > 0 || !_bCyclic)
                        return;
                    if (args.bIsDown)
                        GotoLastItem();
                    handled = true;
                    break;
            }
        }

        void Unhook()
        {
            foreach (FormsMyControlHelper h in _Hooked)
                h.MyKeyPress -= OnRowKey;
            _Hooked.Clear();
        }

        public void OnDestroy()
        {
            Unhook();
            _Parent = null;
            _ButtonsPanel = null;
        }
    }
}

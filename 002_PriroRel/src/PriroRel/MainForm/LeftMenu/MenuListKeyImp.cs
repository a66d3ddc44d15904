using PriroRel.FtvAppWindows;
using UIC;
using UIC.AppWindows;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace PriroRel.MainForm.LeftMenu
{
    /// <summary>
    /// Key moves through the rows of a menu page: an item is selected by giving it the focus, and
    /// Down past the last row reaches the buttons panel. With cyclic moving, the ends wrap.
    /// </summary>
    class MenuListKeyImp
    {
        IGroup _Parent;
        View _ButtonsPanel;
        readonly bool _bCyclic;
        readonly bool _bLeftToBack;
        readonly AppWindow OwnerAppWindow;

        public MenuListKeyImp(IGroup parent, bool cyclic, bool unused, View buttonsPanel, bool leftToBack, AppWindow wnd)
        {
            _Parent = parent;
            _ButtonsPanel = buttonsPanel;
            _bCyclic = cyclic && Options.bCyclicMoving;
            _bLeftToBack = leftToBack;
            OwnerAppWindow = wnd;
        }

        public int IBaseListKeyImpOwner_GetItemCount()
        {
            return _Parent == null ? 0 : _Parent.GetChildCount();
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
        /// The rows or buttons changed their visibility.
        /// </summary>
        public void Update(IGroup parent, View buttonsPanel)
        {
            _Parent = parent;
            _ButtonsPanel = buttonsPanel;
        }

        public void OnDestroy()
        {
            _Parent = null;
            _ButtonsPanel = null;
        }
    }
}

using PriroRel.FtvAppWindows;
using UIC.Actions;

namespace PriroRel.MainForm
{
    /// <summary>
    /// Resizes the menu by dragging its edge: down starts, moves set the width to the pointer,
    /// up ends.
    /// </summary>
    class ResizeMenuPanel
    {
        readonly AppWindowForms _Wnd;
        bool _bResizing;

        public ResizeMenuPanel(AppWindowForms w)
        {
            _Wnd = w;
        }

        public bool IsResizing
        {
            get { return _bResizing; }
        }

        /// <summary>
        /// x, y in the main layout's units; true when the event was taken.
        /// </summary>
        public bool OnTouchEventDip(float x, float y, EMyTouchAction ev, bool fromTouch)
        {
            PanelsLayoutManagerForms pl = _Wnd.FtvPanelsLayout;
            if (pl == null)
                return false;
            switch (ev)
            {
                case EMyTouchAction.ACTION_DOWN:
                    _bResizing = true;
                    pl.OnBeginResize(fromTouch);
                    return true;
                case EMyTouchAction.ACTION_MOVE:
                    if (!_bResizing)
                        return false;
                    pl._LeftMenuAndOsdLayoutManager.SetUserMenuWidth(x);
                    return true;
                default:
                    if (!_bResizing)
                        return false;
                    _bResizing = false;
                    pl.OnEndResize();
                    return true;
            }
        }
    }
}

using UIC;
using UIC.Helpers;

namespace PriroRel.MyViews.Helpers
{
    /// <summary>
    /// A view that handles its focus and keys itself, like a grid that moves its own selection.
    /// </summary>
    interface IMyFocusable
    {
        bool IMyFocusable_IsFocusable();
        void IMyFocusable_OnFocus(bool hasFocus);
        UICRect IMyFocusable_GetCurrentFocusRectOrBounds();
        /// <summary>
        /// The click helper of the view, or null when it has none.
        /// </summary>
        FormsMyControlHelper IMyFocusable_Get();
        /// <summary>
        /// True when the view took the key.
        /// </summary>
        bool IMyFocusable_OnMyKeyCode(UICKeyEventArgs args);
    }
}

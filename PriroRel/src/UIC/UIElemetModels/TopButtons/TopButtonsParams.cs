using UIC.AppWindows;
using UIC.Layouts;

namespace UIC.UIElemetModels.TopButtons
{
    /// <summary>
    /// Sizes shared by the buttons of one toolbar. A small header (the menu caption of a small
    /// window) gets the smaller button size.
    /// </summary>
    public class TopButtonsParams
    {
        /// <summary>
        /// Null for the toolbars that are no menu caption (OSD, guide panel).
        /// </summary>
        public readonly IMenuCaptionPanelOwner CaptionOwner;
        public readonly bool bSmallHeader;
        public readonly AppWindow OwnerAppWindow;

        public double _LocalToolBarButtonSize;
        public double _LocalToolBarButtonDiv;

        public TopButtonsParams(IMenuCaptionPanelOwner captionOwner, bool smallHeader, AppWindow ownerAppWindow)
        {
            CaptionOwner = captionOwner;
            bSmallHeader = smallHeader;
            OwnerAppWindow = ownerAppWindow;
            _LocalToolBarButtonSize = smallHeader ? Dimentions.Font_ExtraLarge : Dimentions.ToolBarButtonSize;
            _LocalToolBarButtonDiv = Dimentions.ToolBarButtonDiv;
        }
    }
}

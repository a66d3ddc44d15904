using PriroRel.FtvAppWindows;
using PriroRel.MainForm;
using Xamarin.Forms;

namespace PriroRel.OSD
{
    /// <summary>
    /// The OSD of the main window: a layer over the video, beside the menu, that holds the OSD
    /// panels.
    /// </summary>
    class OSDManagerForms : UIC.OSD.OSDManager
    {
        readonly Grid _OsdLayer = new DefaultFrameworkGrid("OSD");

        public OSDManagerForms(AppWindowForms w)
            : base(w)
        {
            _OsdLayer.InputTransparent = true;
            _OsdLayer.CascadeInputTransparent = false;
        }

        /// <summary>
        /// The layer goes over the video once the window's layout exists.
        /// </summary>
        public Grid OsdLayer
        {
            get
            {
                if (_OsdLayer.Parent == null)
                {
                    var pl = OwnerAppWindow.PanelsLayout as PanelsLayoutManagerForms;
                    if (pl != null)
                        pl._LeftMenuAndOsdLayoutManager.AddOsdLayer(_OsdLayer);
                }
                return _OsdLayer;
            }
        }

        View _OpenPanel;

        public View OpenPanel
        {
            get { return _OpenPanel; }
        }

        /// <summary>
        /// Opens the panel over the video in place of the one open.
        /// </summary>
        public void ShowPanel(View panel)
        {
            IOSDPanelOwner_Close();
            _OpenPanel = panel;
            OsdLayer.Children.Add(panel);
        }

        public override void IOSDPanelOwner_Close()
        {
            if (_OpenPanel == null)
                return;
            _OsdLayer.Children.Remove(_OpenPanel);
            _OpenPanel = null;
        }

        /// <summary>
        /// The layer is over the video from the window's first size on; the OSD panels are laid
        /// out again for each new size.
        /// </summary>
        public override void OnRotate()
        {
            FrameworkConverter.ForceLayout(OsdLayer);
        }
    }
}

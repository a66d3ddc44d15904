using BaseEngine;
using BaseTypes;
using UIC;
using UIC.AppWindows;
using UIC.PlatformDepended;
using UIC.UIManager;
using VOD;
using Xamarin.Forms;

namespace PriroRel.VideoPanels.VODui
{
    /// <summary>
    /// The VOD panel that the VOD node of the channel list opens: its catalogue's films as a grid.
    /// A film plays through the engine; Back leaves to the TV picture (no content panel).
    /// </summary>
    class VodPanel : BaseVideoPanel, ICreateView, IVodFilmsCollectionViewOwner
    {
        readonly AppWindow OwnerAppWindow;
        readonly string _FileName;
        VodCollectionModel _Model;

        public VodPanel(AppWindow w, string fname)
        {
            OwnerAppWindow = w;
            _FileName = fname;
            VodMenu.PlayFilm = PlayFilm;
        }

        public VodFilmsOverListView View
        {
            get { return _Model == null ? null : _Model.View as VodFilmsOverListView; }
        }

        public Xamarin.Forms.View CreateView(UIC.LeftMenuPages.MyBundle instanceState)
        {
            var root = new DefaultFrameworkGrid("VodPanel");
            _Model = new VodCollectionModel(OwnerAppWindow, this);
            _Model.View = new VodFilmsOverListView(_Model, new UIElements.MyGridGroupVert(root));
            _Model.Load(_FileName);
            _Model.View.IVodCollectionModelView_AfterInitPanel();
            OwnerAppWindow.LeftMenuPanelManager.OnChangeMenuMode += OnChangeMenuMode;
            return root;
        }

        /// <summary>
        /// The menu hid over the grid: the grid takes the focus back from it.
        /// </summary>
        void OnChangeMenuMode(ELeftPanelMode mode)
        {
            if (LeftPanelMode.IsNone(mode) && _Model != null)
                _Model.View.IVodCollectionModelView_RequestFucus();
        }

        public override void OnBeforeDestroyView()
        {
            OwnerAppWindow.LeftMenuPanelManager.OnChangeMenuMode -= OnChangeMenuMode;
            if (_Model != null)
                _Model.View.IVodCollectionModelView_BeforeDestroy();
        }

        public override bool OnBackKey()
        {
            UiSounds.PlayClick();
            OwnerAppWindow.VideoPanelManager.SetMode(EVideoPanelMode.None, null);
            return true;
        }

        /// <summary>
        /// The film plays on the current graph and the picture comes to the front; a locked film
        /// does not play. Each film is its own channel.
        /// </summary>
        static void PlayFilm(AppWindow wnd, VodNode film)
        {
            if (film == null || film.IsFolder || film.bLocked)
            {
                UiSounds.PlayError();
                return;
            }
            UicCPCMainManager.PlayChannel(GraphID.Current(), new Channel() { Name = film.Name, Url = film.Url, m_ID = new ChannelID(new DeviceID("VOD " + film.Name + " " + film.Url), 0) });
            wnd.VideoPanelManager.SetMode(EVideoPanelMode.None, null);
        }

        public void IVodFilmsCollectionViewOwner_OnClick(VodNode film, bool wasSelected)
        {
            PlayFilm(OwnerAppWindow, film);
        }

        /// <summary>
        /// The film's menu: lock or unlock it.
        /// </summary>
        public void IVodFilmsCollectionViewOwner_OnLockPress(VodNode film)
        {
            Menus.ShowContextMenu(VodMenu.Create(OwnerAppWindow, false, film), OwnerAppWindow, GraphID.Current(), View, 0, 0);
        }
    }
}

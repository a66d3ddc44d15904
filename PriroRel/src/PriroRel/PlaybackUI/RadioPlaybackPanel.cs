/*
 * Builds the radio screen of one playback graph and ties it to the engine and to the video panels
 * layout. Create stores the graph and index, puts a centred channel-name label into a grid, places
 * the grid at the index in the window's video panels layout, and registers the panel as the
 * graph's video panel with the engine. When IsTV is false, it also adds an equalizer under the
 * name. Destroy undoes these steps, and the virtual members let a subclass replace the hooks left
 * empty here.
 */
using System;
using BaseEngine;
using BaseTypes;
using CPC.Engines;
using CPC.Engines.MultiChannel;
using PriroRel.MainForm;
using ProgSharedRes;
using UIC.AppWindows;
using UIC.UIManager;
using Xamarin.Forms;

namespace PriroRel.PlaybackUI
{
    /// <summary>
    /// The playback panel of one graph. This base is the radio screen: the channel's name on the
    /// background, no video surface. The TV panel adds the surface.
    /// </summary>
    internal class RadioPlaybackPanel : PlaybackPanelManager.IPlaybackPanelBase, IVideoPanelOfPlayer, IBaseVideoWindow
    {
        protected readonly AppWindow OwnerAppWindow;
        /// <summary>
        /// Invalid until PreCreate or SetGraphID gives the panel a graph.
        /// </summary>
        protected GraphID _GraphID = GraphID.Invalid();
        protected int _Index;
        /// <summary>
        /// Set to true at the start of Destroy and never reset.
        /// </summary>
        protected bool m_bDestroing;

        Grid _RadioLayout;
        Label _ChannelLabel;
        VideoPanels.Equalizer.EqualizerPanel _EqualizerPanel;

        internal RadioPlaybackPanel(AppWindow o)
        {
            OwnerAppWindow = o;
        }

        /// <summary>
        /// Create calls this first because SetupVideoPanel and Engine_SetVideoPanelOfPlayer read
        /// _Index and _GraphID.
        /// </summary>
        protected void PreCreate(GraphID graphID, int index)
        {
            _GraphID = graphID;
            _Index = index;
        }

        public int Index
        {
            get { return _Index; }
        }

        public string ChannelText
        {
            get { return _ChannelLabel == null ? null : _ChannelLabel.Text; }
        }

        public virtual void Create(GraphID graphID, int index)
        {
            PreCreate(graphID, index);
            _RadioLayout = new DefaultFrameworkGrid("RadioPlaybackPanel");
            _ChannelLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = MyColors.MainColor,
            };
            _RadioLayout.Children.Add(_ChannelLabel);
            // The engine's own graph for graphID wins; when there is none, the current graph's
            // channel is used, and when there is no channel the label shows an empty name.
            Channel ch = CurrentGraph.GetCurrentChannel();
            if (Main.GetGraph(graphID) != null)
                ch = Main.GetGraph(graphID).m_Channel;
            _ChannelLabel.Text = ch == null ? "" : ch.Name;
            ((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout).VideoPanelsLayout.SetupVideoPanel(_RadioLayout, _Index, this);
            Main.Engine_SetVideoPanelOfPlayer(_GraphID, this);
            // A subclass whose IsTV returns true gets no equalizer, so its Destroy skips the
            // equalizer branch.
            if (!IsTV())
            {
                // The radio screen's equalizer, under the name, in the screen's orientation.
                _EqualizerPanel = new VideoPanels.Equalizer.EqualizerPanel(OwnerAppWindow, OwnerAppWindow.DisplayState.IsPortret ?
                    VideoPanels.Equalizer.EqualizerPanel.EEqLayoutMode.PortretRadio : VideoPanels.Equalizer.EqualizerPanel.EEqLayoutMode.LandscapeRadio);
                View v = _EqualizerPanel.CreateView4(0.4);
                v.VerticalOptions = LayoutOptions.End;
                _RadioLayout.Children.Add(v);
                _EqualizerPanel.AfterCreate();
            }
        }

        public virtual bool IsTV()
        {
            return false;
        }

        public GraphID GetGraphID()
        {
            return _GraphID;
        }

        public virtual void SetGraphID(GraphID grID)
        {
            _GraphID = grID;
        }

        public virtual void Destroy()
        {
            m_bDestroing = true;
            // The engine link is cleared only while it still points to this panel, so a newer
            // panel registered for the same graph stays connected.
            if (Main.GetVideoPanelOfPlayer(_GraphID) == this)
                Main.Engine_SetVideoPanelOfPlayer(_GraphID, null);
            if (_EqualizerPanel != null)
            {
                _EqualizerPanel.OnDestroy();
                _EqualizerPanel = null;
            }
            // A second Destroy finds the grid and equalizer already null and removes nothing.
            if (_RadioLayout != null)
            {
                RemoveVideoPanel();
                _RadioLayout = null;
            }
        }

        protected virtual void RemoveVideoPanel()
        {
            ((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout).VideoPanelsLayout.RemoveVideoPanel(_RadioLayout);
        }

        public virtual void OnRotate()
        {
        }

        public virtual void OnResizeMainLayout()
        {
        }

        /// <summary>
        /// The panel is kept for a new graph: it connects to the engine again.
        /// </summary>
        public virtual void OnUpdateInPlaceOfCreate()
        {
            // Create is skipped in this case, so without this call the engine would not know this
            // panel for the new graph.
            Main.Engine_SetVideoPanelOfPlayer(_GraphID, this);
        }

        /// <summary>
        /// A radio panel is never a picture-in-picture window.
        /// </summary>
        public virtual bool TryPipWindowClick(double X, double Y, bool LongClick)
        {
            return false;
        }

        public virtual void OnSuspend()
        {
        }

        public virtual bool OnResume()
        {
            return false;
        }

        public virtual void UpdatePipstate(bool fullscreen)
        {
        }

        public virtual void SetIndex2(int index)
        {
            // The index is stored before the grid is moved, so the layout and Index agree after
            // the call.
            _Index = index;
            ((PanelsLayoutManagerForms)OwnerAppWindow.PanelsLayout).VideoPanelsLayout.SetVideoPanelIndex(_RadioLayout, _Index, this, false);
        }

        public virtual void ResetOfSurface()
        {
        }

        /// <summary>
        /// The name follows the channel set on the graph.
        /// </summary>
        public virtual void IBaseVideoWindow_NotEngineModes_OnSetChannel(GraphID graphID, Channel ch)
        {
            // Only the channel of this panel's own graph changes the name; a null channel clears
            // it.
            if (_ChannelLabel != null && _GraphID.Equals(graphID))
                _ChannelLabel.Text = ch == null ? "" : ch.Name;
        }

        public virtual void IVideoPanelOfPlayer_OnPlayerEngineConnect(EVideoPanelOfPlayerType type, IMySurfaceEvents receiver)
        {
        }

        public virtual void IVideoPanelOfPlayer_OnPlayerEngineDisconnect()
        {
        }

        public virtual void IVideoPanelOfPlayer_OnPlayerEngineConnect_AddView(object formsView, IMyLayoutInterface api)
        {
        }

        public virtual void IVideoPanelOfPlayer_OnPlayerEngineDisconnect_RemoveView(object formsView)
        {
        }

        public virtual void IVideoPanelOfPlayer_RequestRecreateOfSurface()
        {
        }

        public virtual MySurfaceWrapper IVideoPanelOfPlayer_RequestResendOfSurface()
        {
            // The radio screen has no video surface, so nothing is resent.
            return null;
        }
    }
}

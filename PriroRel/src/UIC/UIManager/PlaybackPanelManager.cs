using System.Collections.Generic;
using BaseEngine;
using UIC.AppWindows;

namespace UIC.UIManager
{
    /// <summary>
    /// The playback panels of the playback window, one a graph: index 0 is the main picture,
    /// higher indices are picture-in-picture windows.
    /// </summary>
    public class PlaybackPanelManager
    {
        public static PlaybackPanelManager _m = new PlaybackPanelManager();

        /// <summary>
        /// A TV or radio panel that shows one graph.
        /// </summary>
        public interface IPlaybackPanelBase
        {
            void Create(GraphID graphID, int index);
            void Destroy();
            bool IsTV();
            GraphID GetGraphID();
            void OnRotate();
            void OnResizeMainLayout();
            void UpdatePipstate(bool fullscreen);
            void SetIndex2(int index);
        }

        readonly List<IPlaybackPanelBase> m_Panels = new List<IPlaybackPanelBase>();

        public PlaybackPanelManager()
        {
            CPC.Engines.Main.OnCloseGraph += id =>
            {
                foreach (var p in m_Panels.ToArray())
                    if (p.GetGraphID().m_ID == id.m_ID)
                        ClosePanel(p);
            };
            // A selected picture in picture becomes the main picture; the main one takes its place.
            CPC.Engines.Main.OnSelectGraph += id =>
            {
                int i = m_Panels.FindIndex(p => p.GetGraphID().m_ID == id.m_ID);
                if (i <= 0)
                    return;
                var main = m_Panels[0];
                m_Panels[0] = m_Panels[i];
                m_Panels[i] = main;
                m_Panels[0].SetIndex2(0);
                main.SetIndex2(i);
            };
        }

        public IPlaybackPanelBase MainPanel
        {
            get { return m_Panels.Count > 0 ? m_Panels[0] : null; }
        }

        public int Count
        {
            get { return m_Panels.Count; }
        }

        /// <summary>
        /// The main picture is a TV panel.
        /// </summary>
        public bool IsTvPlayback
        {
            get { return MainPanel != null && MainPanel.IsTV(); }
        }

        /// <summary>
        /// Gives the graph its panel in the playback window: the panel it has, or a new one; a
        /// radio channel gets a radio panel, in the place of the TV panel it replaces, or back.
        /// </summary>
        public IPlaybackPanelBase ShowGraph(GraphID graphID, bool isRadio)
        {
            int index = m_Panels.Count;
            foreach (var p in m_Panels)
                if (p.GetGraphID().m_ID == graphID.m_ID)
                {
                    if (p.IsTV() != isRadio)
                        return p;
                    index = m_Panels.IndexOf(p);
                    ClosePanel(p);
                    break;
                }
            AppWindow w = AppWindowsManager.PlaybackWindow;
            if (w == null)
                return null;
            var panel = w.CreatePlaybackPanel(isRadio);
            m_Panels.Insert(index, panel);
            panel.Create(graphID, index);
            return panel;
        }

        public void ClosePanel(IPlaybackPanelBase p)
        {
            if (m_Panels.Remove(p))
                p.Destroy();
        }

        public void CloseAll()
        {
            foreach (var p in m_Panels.ToArray())
                ClosePanel(p);
        }

        public void OnRotate()
        {
            foreach (var p in m_Panels.ToArray())
                p.OnRotate();
        }

        public void OnResizeMainLayout()
        {
            foreach (var p in m_Panels.ToArray())
                p.OnResizeMainLayout();
        }
    }
}

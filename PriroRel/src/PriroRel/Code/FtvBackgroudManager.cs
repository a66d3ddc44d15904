/*
 * Decides which layer of a window's panel layout draws the gradient background, based on video
 * panel mode, playback type and theme. OnChangeMode picks a background mode and repaints only when
 * it differs from the stored one, without forcing. ApplyTheme repaints the stored mode with force.
 * Both end in the overload that, for each of the three modes, sets the root, the video panel
 * colour, the left panel, the OSD parent and the left-menu-and-OSD layer together.
 */
using PriroRel.FtvAppWindows;
using ProgSharedRes;
using UIC;
using UIC.AppWindows;

//tak zwane main background, jest to pierwszy najbardziej zewnętrzny rodzic wszystkich do najniższego poziomu

namespace PriroRel.Code
{
    public class FtvBackgroudManager : WFBackgroudManager
    {
        AppWindowForms OwnerAppWindow;

        internal FtvBackgroudManager(AppWindowForms w)
        {
            OwnerAppWindow = w;
        }
        
  
        /// <summary>
        /// Example: fullscreen always gives Left, even during TV playback. A non-fullscreen panel
        /// gives LeftAndRight only while TV is playing.
        /// </summary>
        internal void OnChangeMode(EVideoPanelMode v)
        {
            
            EUseBackground b = EUseBackground.Left;

            if (v != EVideoPanelMode.Fullscreen)
            {
                b = (UIC.UIManager.PlaybackPanelManager._m.IsTvPlayback) ? WFBackgroudManager.EUseBackground.LeftAndRight : WFBackgroudManager.EUseBackground.Left;
            }

            // Skipping an unchanged mode avoids repainting all five layers on every mode event.
            if (b != _UseBackground)
            {
                _UseBackground = b;
                SetBackground(OwnerAppWindow.FtvPanelsLayout, b, false);
            }
        }

        public override void ApplyTheme(bool blackOrGray)
        {
            SetBackground(_UseBackground, true);

        }

        /// <summary>
        /// Reaches the layout through the PanelsLayout cast and swallows any exception, so a theme
        /// change cannot throw from here.
        /// </summary>
        void SetBackground(EUseBackground mode, bool force)
        {
            try
            {
                if (OwnerAppWindow != null)
                {
                    var plm = OwnerAppWindow.PanelsLayout as PriroRel.MainForm.PanelsLayoutManagerForms;

                    SetBackground(plm, mode, force);
                }
            }
            catch { }
        }
        void SetBackground(PriroRel.MainForm.PanelsLayoutManagerForms plm, EUseBackground mode, bool force)
        {
            switch (mode)
            {
                // Root: only the outermost layout carries the Main2 gradient, with the video panel
                // transparent over it. The three inner layers are cleared.
                case EUseBackground.Root:
                    plm.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.Main2, force);
                    plm.SetMainVideoPanelColor(MyColors.Transparent);

                    plm._LeftPanel.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.None, force);
                    plm._OsdParentPanel.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.None, force);
                    plm._LeftMenuAndOsdLayoutManager.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.None, force);
                    break;
                // Left: the gradient moves to the left panel alone. The video panel is black
                // unless the UI is configured as transparent.
                case EUseBackground.Left:
                    plm.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.None, force);
                    plm.SetMainVideoPanelColor(CPC.Customization.GlobalUI.bTransparentUiBackground ? MyColors.NearTransparentIfNeed : MyColors.Black); ;
                    plm._LeftPanel.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.LeftPanelOnlyLeft, force);
                    plm._OsdParentPanel.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.None, force);
                    plm._LeftMenuAndOsdLayoutManager.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.None, force);

                    break;
                // LeftAndRight: the left panel and OSD parent are cleared. With the new EPG during
                // TV playback, only the left-menu-and-OSD layer carries a gradient. Otherwise the
                // root gets Main2 and that layer uses FullScreenAsLeft.
                case EUseBackground.LeftAndRight:

                    plm.SetMainVideoPanelColor(CPC.Customization.GlobalUI.bTransparentUiBackground ? MyColors.Transparent : MyColors.Black); ;


                    plm._LeftPanel.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.None, force);
                    plm._OsdParentPanel.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.None, force);


                    if (CPC.Customization.GlobalCPC.bNewEpg && UIC.UIManager.PlaybackPanelManager._m.IsTvPlayback)
                    {
                        plm.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.None, force);
                        plm._LeftMenuAndOsdLayoutManager.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.LeftPanelOnlyLeft, force);
                    }
                    else
                    {
                        plm.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.Main2, force);
                        plm._LeftMenuAndOsdLayoutManager.SetBackgroundType(MyViews.NativeGradientBackground.EBackgroundType.FullScreenAsLeft, force);
                    }
                    break;
            }
        }
    }
}

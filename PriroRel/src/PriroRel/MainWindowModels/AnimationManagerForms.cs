using System;
using CPC.PlatformDepended;
using PriroRel.MyViews;
using UIC.AppWindows;
using UIC.Managers;
using Xamarin.Forms;

namespace PriroRel.MainWindowModels
{
    /// <summary>
    /// Slides and fades panels in and out. The callback runs when the animation ends, on the UI
    /// thread.
    /// </summary>
    class AnimationManagerForms : AnimationManager
    {
        public static readonly AnimationManagerForms _m = new AnimationManagerForms();

        static double Offset(View v, EDirection d)
        {
            double w = v.Width > 0 ? v.Width : 300;
            return d == EDirection.FromLeft ? -w : w;
        }

        /// <summary>
        /// Puts the view where a show animation starts from.
        /// </summary>
        public void HideBeforeDo(AppWindow wnd, View v, EDirection d, EEffect effect)
        {
            if (effect == EEffect.Fade)
                v.Opacity = 0;
            else if (effect == EEffect.Slide)
                v.TranslationX = Offset(v, d);
        }

        public async void Do(ViewContainer c, EDirection d, EAction a, EEffect effect, EventHandler done)
        {
            View v = c.Root;
            try
            {
                if (a == EAction.Show)
                {
                    if (effect == EEffect.Fade)
                        await v.FadeTo(1, ANIMATION_MS);
                    else if (effect == EEffect.Slide)
                        await v.TranslateTo(0, v.TranslationY, ANIMATION_MS);
                    v.Opacity = 1;
                    v.TranslationX = 0;
                }
                else
                {
                    if (effect == EEffect.Fade)
                        await v.FadeTo(0, ANIMATION_MS);
                    else if (effect == EEffect.Slide)
                        await v.TranslateTo(Offset(v, d), v.TranslationY, ANIMATION_MS);
                }
            }
            catch (Exception e)
            {
                CPC.UILog.Log("Animation error " + e.Message);
            }
            if (done != null)
                Sync.UIRunAsync(() => done(c, EventArgs.Empty));
        }

        /// <summary>
        /// After a hide the view is back in place for its next show.
        /// </summary>
        public static void RestoreParentViewAfterHide2(View v)
        {
            v.Opacity = 1;
            v.TranslationX = 0;
        }
    }
}

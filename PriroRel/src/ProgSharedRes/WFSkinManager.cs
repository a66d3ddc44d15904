/*
 * Loads and applies the user's visual skin. ApplySkin first returns colours, dimensions,
 * backgrounds and images to their defaults. If Options.SkinFileName names a file that exists in
 * g_SkinFolder, it reads the file as name=value lines and turns skin mode on. ParseText offers
 * each pair to the colour, dimension, background and image settings in that order.
 * ApplySkinsToView later recolours views only while skin mode is on, and SaveExample writes the
 * current background, colour and dimension values out as a sample skin.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using CPC.Managers;
using ProgSharedRes;
using UIC;

namespace ProgSharedRes
{
    class WFSkinManager : SkinManager
    {
        /// <summary>
        /// Shared instance used across the app, since the loaded skin state is held in fields
        /// common to every view.
        /// </summary>
        public static WFSkinManager _m = new WFSkinManager();

        /// <summary>
        /// Empty hook that ApplySkin calls after every load attempt, even when no skin file was
        /// found; subclasses override it to repaint the app background.
        /// </summary>
        public virtual void UpdateAppBackgroudColor()
        {
        }

        /// <summary>
        /// In skin mode, gives the labels and buttons under root the skin's main colour.
        /// </summary>
        public void ApplySkinsToView(Xamarin.Forms.Element root)
        {
            if (!g_bSkinMode || root == null)
                return;
            // Descendants() does not return root itself, so root is appended to recolour it too.
            foreach (Xamarin.Forms.Element e in root.Descendants().Concat(new[] { root }))
            {
                if (e is Xamarin.Forms.Label l)
                    l.TextColor = MyColors.MainColor;
                else if (e is Xamarin.Forms.Button b)
                    b.TextColor = MyColors.MainColor;
            }
        }

        public void ResetAllValues2()
        {
            MyColors.ResetValues2();
            Dimentions.ResetValues();
            WFBackgroudManager.ResetSkin();
            UIImagesManager.Reset();
        }

        public void ApplySkin()
        {
            try
            {
                ResetAllValues2();
                // Skin mode is set true only after ParseText returns without throwing, so an
                // unreadable skin file leaves the defaults in plain mode.
                g_bSkinMode = false;

                UIImages.UIImageFolder = g_SkinFolder;
                string fname = Options.SkinFileName;
                if (!string.IsNullOrEmpty(fname))
                {
                    string fnameFull = System.IO.Path.Combine(g_SkinFolder, fname);
                    if (File.Exists(fnameFull))
                    {
                        // Images are looked up in a folder named after the skin file, for example
                        // g_SkinFolder/dark for "dark.skin".
                        UIImages.UIImageFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fnameFull), System.IO.Path.GetFileNameWithoutExtension(fname));
                        ParseText(File.ReadAllLines(fnameFull));
                        g_bSkinMode = true;
                    }
                }
                UpdateAppBackgroudColor();
            }
            catch
            {
            }
            // Kept outside the try so the font size is refreshed even when loading the skin
            // failed.
            if (UicApi.Owner != null)
                UicApi.Owner.UpdateFontSize();
        }

        private static void ParseText(string[] text)
        {
            foreach (string s in text)
            {
                int pos = s.IndexOf('=');
                // Lines starting with '#' are comments, and pos > 0 skips lines that start with
                // '='.
                if (pos > 0 && s[0] != '#')
                {
                    string name = s.Substring(0, pos).Trim();
                    // Only the first '=' splits the line, so "Back = a=b" gives the name "Back"
                    // and the value "a=b".
                    string val = s.Substring(pos + 1).Trim();
                    // The first handler that accepts the name claims the pair; UIImages is tried
                    // last and its result is ignored.
                    if (!MyColors.ApplyValue(name, val))
                        if (!Dimentions.ApplyValue(name, val))
                            if (!WFBackgroudManager.ApplyValue(name, val))
                                UIImages.ApplyValue(name, val);
                }

            }
        }

        /// <summary>
        /// Writes backgrounds, colours and dimensions to a fixed path, with blank lines between the
        /// groups; image entries are not written.
        /// </summary>
        public static void SaveExample()
        {
            List<string> lis = new List<string>();

            WFBackgroudManager.SaveToText(lis);

            lis.Add("");
            MyColors.SaveToText(lis);

            lis.Add("");
            Dimentions.SaveToText(lis);

            File.WriteAllLines("d:\\temp\\demo.skin", lis.ToArray());
        }
    }
}

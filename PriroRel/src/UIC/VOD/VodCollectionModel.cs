using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UIC.AppWindows;

namespace VOD
{
    /// <summary>
    /// What the view of a VOD collection offers its model.
    /// </summary>
    public interface IVodCollectionModelView
    {
        void IVodCollectionModelView_BeforeDestroy();
        void IVodCollectionModelView_AfterInitPanel();
        void IVodCollectionModelView_BeforeRequest(bool beforeNewChannels);
        void IVodCollectionModelView_ApplyList(bool isFirst, List<VodNode> list, int selectedIndex);
        int IVodCollectionModelView_GetCount();
        void IVodCollectionModelView_SetFocusItem(int index);
        VodNode IVodCollectionModelView_GetItem(int index);
        int IVodCollectionModelView_GetFocusIndex();
        void IVodCollectionModelView_RequestFucus();
    }

    /// <summary>
    /// Who acts on the films of a collection view.
    /// </summary>
    public interface IVodFilmsCollectionViewOwner
    {
        /// <summary>
        /// A film was clicked; wasSelected: it was the selected one already.
        /// </summary>
        void IVodFilmsCollectionViewOwner_OnClick(VodNode film, bool wasSelected);
        void IVodFilmsCollectionViewOwner_OnLockPress(VodNode film);
    }

    /// <summary>
    /// A VOD catalogue shown in a view: its films, read from the catalogue file, and the owner
    /// that acts on them.
    /// </summary>
    public class VodCollectionModel
    {
        public readonly AppWindow OwnerAppWindow;
        public readonly IVodFilmsCollectionViewOwner _Owner;
        public IVodCollectionModelView View;

        public VodCollectionModel(AppWindow wnd, IVodFilmsCollectionViewOwner owner)
        {
            OwnerAppWindow = wnd;
            _Owner = owner;
        }

        /// <summary>
        /// Shows the films of the catalogue file, the first selected.
        /// </summary>
        public void Load(string fname)
        {
            View.IVodCollectionModelView_BeforeRequest(true);
            View.IVodCollectionModelView_ApplyList(true, VodCatalogue.Load(fname), 0);
        }
    }

    /// <summary>
    /// A VOD catalogue file: UTF-8, one film a line, '#' comments, fields separated by ';': name;
    /// source (file path relative to the catalogue, or address); logo file; description.
    /// </summary>
    public static class VodCatalogue
    {
        public static List<VodNode> Load(string fname)
        {
            var l = new List<VodNode>();
            if (string.IsNullOrEmpty(fname) || !File.Exists(fname))
                return l;
            string dir = Path.GetDirectoryName(Path.GetFullPath(fname));
            foreach (string line in File.ReadAllLines(fname, Encoding.UTF8))
            {
                string t = line.Trim();
                if (t.Length == 0 || t.StartsWith("#"))
                    continue;
                string[] f = t.Split(';');
                if (f.Length < 2)
                    continue;
                string url = f[1].Trim();
                if (url.IndexOf("://", StringComparison.Ordinal) < 0 && !Path.IsPathRooted(url))
                    url = Path.Combine(dir, url);
                l.Add(new VodNode()
                {
                    Name = f[0].Trim(),
                    Url = url,
                    LogoFile = f.Length > 2 && f[2].Trim().Length > 0 ? Path.Combine(dir, f[2].Trim()) : null,
                    Description = f.Length > 3 ? f[3].Trim() : "",
                });
            }
            return l;
        }
    }
}

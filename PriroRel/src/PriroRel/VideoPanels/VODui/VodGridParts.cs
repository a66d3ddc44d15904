/*
 * Shows a VOD catalogue as a list whose rows each hold several films side by side. A row model
 * wraps up to g_ColumnsCount films in item models, and the row cell builds one tapped cell per
 * item, bound to that item. An item's Background is asked from its owner on each read, so the
 * owner changes the colour and calls UpdateBackground to have the binding read it again. Taps and
 * long presses on a film cell go to the item's owner. A separate model and cell show a caption
 * when the list is empty.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PriroRel.MyViews;
using ProgSharedRes;
using UIC;
using VOD;
using Xamarin.Forms;

namespace PriroRel.VideoPanels.VODui
{
    /// <summary>
    /// One film in a row of the grid; its background follows the grid's state.
    /// </summary>
    class VodFilmsCollectionItemModel : INotifyPropertyChanged
    {
        public interface IOwner
        {
            Color GetColorForItemModel(VodFilmsCollectionItemModel item);
            void DetectImage(string fname);
            void OnItemLongPress(VodFilmsCollectionItemModel item);
            void OnClick(VodFilmsCollectionItemModel item);
        }

        public readonly VodNode _Item;
        public readonly IOwner Owner;
        public event PropertyChangedEventHandler PropertyChanged;

        public VodFilmsCollectionItemModel(VodNode item, IOwner owner)
        {
            _Item = item;
            Owner = owner;
        }

        /// <summary>
        /// Not stored: each read asks the owner, so the colour depends on the grid's state at that
        /// moment.
        /// </summary>
        public Color Background { get { return Owner.GetColorForItemModel(this); } }

        public void UpdateBackground()
        {
            // Raising the change for Background makes the bound cell read the owner's colour
            // again; with no subscriber nothing happens.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Background)));
        }
    }

    /// <summary>
    /// A row of the grid: up to the column count of films.
    /// </summary>
    class VodFilmsListViewItemsRawModel
    {
        public readonly List<VodFilmsCollectionItemModel> Items = new List<VodFilmsCollectionItemModel>();

        public VodFilmsListViewItemsRawModel(List<VodNode> films, int start, int count, VodFilmsCollectionItemModel.IOwner owner)
        {
            // Stops at the end of films, so the last row may be short; a start past the end gives
            // an empty row.
            for (int i = start; i < start + count && i < films.Count; i++)
                Items.Add(new VodFilmsCollectionItemModel(films[i], owner));
        }

        /// <summary>
        /// Fills a short last row from the films from index i on; i moves past those taken.
        /// </summary>
        public void TryAppend(List<VodNode> films, ref int i, VodFilmsCollectionItemModel.IOwner owner)
        {
            // With 4 columns, a row of 2 films and i = 12, filling resumes at film 10, the first
            // one not yet in the row.
            int start = i - VodFilmsListViewItemsRawView.g_ColumnsCount + Items.Count;
            i = start;
            while (Items.Count < VodFilmsListViewItemsRawView.g_ColumnsCount && i < films.Count)
                Items.Add(new VodFilmsCollectionItemModel(films[i++], owner));
        }

        public void UpdateBackground(int col)
        {
            // A column outside the row, such as in a short last row, is ignored.
            if (col >= 0 && col < Items.Count)
                Items[col].UpdateBackground();
        }

        public void OnDestroy()
        {
        }
    }

    /// <summary>
    /// The cell of a row: the films side by side, each its logo over its name.
    /// </summary>
    class VodFilmsListViewItemsRawView : ViewCell
    {
        /// <summary>
        /// Static, so every row and cell shares one column count.
        /// </summary>
        public static int g_ColumnsCount = 1;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var row = BindingContext as VodFilmsListViewItemsRawModel;
            var l = new StackLayout() { Orientation = StackOrientation.Horizontal };
            if (row != null)
                foreach (VodFilmsCollectionItemModel item in row.Items)
                {
                    // Binding the cell to its item lets the Background binding below follow that
                    // item's PropertyChanged.
                    var cell = new NativeStackLayout(false) { WidthRequest = Dimentions.VodFilmLogoPortretWidth, BindingContext = item };
                    cell.SetBinding(VisualElement.BackgroundColorProperty, nameof(VodFilmsCollectionItemModel.Background));
                    // A film without a logo file gets only its name; the logo is 1.4 times as tall
                    // as it is wide.
                    if (item._Item.LogoFile != null)
                        cell.Children.Add(new Image() { Source = ImageSource.FromFile(item._Item.LogoFile), HeightRequest = Dimentions.VodFilmLogoPortretWidth * 1.4 });
                    cell.Children.Add(new CaptionLabel() { Text = item._Item.Name, LineBreakMode = LineBreakMode.TailTruncation });
                    var it = item;
                    cell._FormsMyControlHelper.Click += () => it.Owner.OnClick(it);
                    cell._FormsMyControlHelper.LongPress += () => it.Owner.OnItemLongPress(it);
                    l.Children.Add(cell);
                }
            // The row's view is built again on each binding change; a context that is not a row
            // leaves an empty layout.
            View = l;
        }
    }

    /// <summary>
    /// The placeholder of an empty list.
    /// </summary>
    class EmptyListItemModel
    {
        public string Caption = "";

        public EmptyListItemModel(object owner)
        {
        }
    }

    class EmptyItemCell : ViewCell
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var m = BindingContext as EmptyListItemModel;
            // A missing or other context shows empty text.
            View = new DescriptionLabel() { Text = m == null ? "" : m.Caption, Margin = new Thickness(Dimentions.LeftRightBorder) };
        }
    }
}

/*
 * Shows a VOD collection as a grid inside a ListView. The flat _VodItems list is cut into rows of
 * _ColumnCount items, each row a VodFilmsListViewItemsRawModel, so the item at index i sits in row
 * i / _ColumnCount, column i % _ColumnCount. The collection model drives the view through the
 * IVodCollectionModelView methods, chiefly SetVodsItems, which rebuilds or extends the rows and
 * then selects an index later on the UI thread. Selection, hover and press are kept as VodNode
 * references, and GetColorForItemModel turns them into each cell's background. Remote keys move
 * the selection across the grid, and clicks and long presses go to the model's owner. Styling and
 * scrolling go through the native WPF ListView behind the renderer.
 */
using PriroRel.Code;
using PriroRel.MyViews.Helpers;
using PriroRel.UIEpg;
using ProgSharedRes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;
using Xamarin.Forms.Xaml;

using VOD;

using UIC;

using UIC.AppWindows;
using UIC.Actions;
using UIC.PlatformDepended;
using UIC.Managers;
using UIC.Helpers;
using UIC.UIElemetModels;
using PriroRel.FtvAppWindows;

using PriroRel.VideoPanels.VODui;

namespace PriroRel.VideoPanels.VODui
{
    class VodFilmsOverListView : ListView, IVodCollectionModelView, IMyFocusable,
          FtvPopupMenus.IVodContextMenuOwner, VodFilmsCollectionItemModel.IOwner
    {

        #region implementation of IVodCollectionModelView
        /// <summary>
        /// Lets each row model release itself before the view is destroyed.
        /// </summary>
        public void IVodCollectionModelView_BeforeDestroy()
        {
            ClearModelItems();
        }

        /// <summary>
        /// The ListViewForVOD style from the WPF application resources is applied only when the
        /// renderer's native element is a WPF ListView. Focus is then requested asynchronously.
        /// </summary>
        public void IVodCollectionModelView_AfterInitPanel()
        {
            System.Windows.Controls.ListView Element = Xamarin.Forms.Platform.WPF.Platform.GetRenderer(this).GetNativeElement() as System.Windows.Controls.ListView;
            if (Element != null)
                Element.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["ListViewForVOD"];

            // request focus
            (_Model.OwnerAppWindow as AppWindowForms).FocusManager.DoAsyncRequestFocus(this);
        }

        /// <summary>
        /// Before a request that replaces the whole list, the old rows are destroyed and an empty
        /// list is applied as a first load, which shows the empty-list placeholder until data
        /// arrives.
        /// </summary>
        public void IVodCollectionModelView_BeforeRequest(bool beforeNewChannels)
        {
            if (beforeNewChannels)
            {
                ClearModelItems();
                SetVodsItems(true, new List<VodNode>(), 0);
            }
        }

        public void IVodCollectionModelView_ApplyList(bool isFirst, List<VodNode> list, int selectedIndex)
        {
            SetVodsItems(isFirst, list, selectedIndex);
        }

        public int IVodCollectionModelView_GetCount()
        {
            return _VodItems.Count;
        }

        /// <summary>
        /// An out-of-range index is ignored. A valid one is selected and scrolled into view.
        /// </summary>
        public void IVodCollectionModelView_SetFocusItem(int index)
        {
            if (index >= 0 && index < _VodItems.Count)
                SelectItemByIndex(index, true);

            return;
        }

        public VodNode IVodCollectionModelView_GetItem(int index)
        {
            if (index < 0 || index >= _VodItems.Count)
                return null;
            else
                return _VodItems[index];
        }

        /// <summary>
        /// Returns -1 when nothing is selected. IndexOf also gives -1 when the selected node is no
        /// longer in the list.
        /// </summary>
        public int IVodCollectionModelView_GetFocusIndex()
        {
            lock (_csVodItems)
                if (_SelectedVodItem == null)
                    return -1;
                else
                    return _VodItems.IndexOf(_SelectedVodItem);
        }

        public void IVodCollectionModelView_RequestFucus()
        {
            FocusManagerForms.DoRequestFocus(_Model.OwnerAppWindow, this);
        }
        #endregion

        #region implementation of IMyFocusable
        public bool IMyFocusable_IsFocusable()
        {
            return true;
        }

        /// <summary>
        /// Only the selected cell is repainted, since GetColorForItemModel shows the focused color
        /// only while this view holds focus. The same repaint runs whether focus is gained or lost.
        /// </summary>
        public void IMyFocusable_OnFocus(bool hasFocus)
        {
            lock (_csVodItems)
            {
                int i0 = _VodItems.IndexOf(_SelectedVodItem);
                if (i0 >= 0)
                {
                    // find item modeel (row) and notify it
                    int iRow = i0 / _ColumnCount;
                    _ItemsModels[iRow].UpdateBackground(i0 % _ColumnCount);
                }
            }

            return;
        }

        public UICRect IMyFocusable_GetCurrentFocusRectOrBounds()
        {
            return UICRect.Zero;
        }

        public FormsMyControlHelper IMyFocusable_Get()
        {
            // if use .NET control - implement IMyFocusable in Portable (Shared) project and return this
            return null;
        }

        /// <summary>
        /// Page up and page down move this many rows at once.
        /// </summary>
        private int PageSteps()
        {
            return 5;
        }

        public bool IMyFocusable_OnMyKeyCode(UICKeyEventArgs args)
        {
            // With no row selected in the ListView, the first row is selected before handling the
            // key. With no rows at all, the key is left unhandled.
            if (this.SelectedItem == null)
                if (_ItemsModels.Count > 0)
                    this.SelectedItem = _ItemsModels[0];
                else
                    return false;

            // iSelected starts equal to i0, so an unchanged value below means the move is
            // impossible.
            int i0 = _VodItems.IndexOf(_SelectedVodItem);
            int iSelected = i0;
            switch (args.UpdatedKey)
            {
                case MyKeycode.MK_ENTER:
                    if (args.bIsDown && _SelectedVodItem != null)
                    {
                        _Model._Owner.IVodFilmsCollectionViewOwner_OnClick(_SelectedVodItem, true);
                        UiSounds.PlayClick();
                    }
                    return true;

                case MyKeycode.MK_LEFT:
                    if (args.bIsDown)
                    {
                        // Left moves one cell within the row. From the first column, with cyclic
                        // moving, it wraps to the row's last cell. For example, with 4 columns, i0
                        // = 8 gives (2+1)*4-1 = 11, which is clamped to 9 when there are only 10
                        // items.
                        if (i0 % _ColumnCount > 0)
                            iSelected = i0 - 1;
                        else if (_ColumnCount > 1 && Options.bCyclicMoving)
                        {
                            iSelected = ((i0 / _ColumnCount + 1) * _ColumnCount) - 1;
                            iSelected = Math.Min(_VodItems.Count - 1, iSelected);
                        }

                        if (iSelected != i0)
                        {
                            SelectItemByIndex(iSelected, false);
                            UiSounds.PlayLeft();
                        }
                        else
                            UiSounds.ImpossibleMove();
                    }
                    return true;

                case MyKeycode.MK_RIGHT:
                    if (args.bIsDown)
                    {
                        // Right moves one cell, clamped to the last item, so on a short last row
                        // it can stay put. For example, with 10 items and 4 columns, i0 = 9 keeps
                        // 9 and plays the impossible sound. From the last column, with cyclic
                        // moving, it wraps to the row's first cell, so i0 = 7 gives 4.
                        if (i0 % _ColumnCount + 1 < _ColumnCount)
                            iSelected = Math.Min(_VodItems.Count - 1, i0 + 1);
                        else if (_ColumnCount > 1 && Options.bCyclicMoving)
                            iSelected = (i0 / _ColumnCount) * _ColumnCount;

                        if (iSelected != i0)
                        {
                            SelectItemByIndex(iSelected, false);
                            UiSounds.PlayRight();
                        }
                        else
                            UiSounds.ImpossibleMove();
                    }
                    return true;

                case MyKeycode.MK_UP:
                case MyKeycode.MK_PAGE_UP:
                    if (args.bIsDown)
                    {
                        // Up subtracts one row or PageSteps rows. Overshoot above the top is
                        // undone by whole rows, which keeps the column. For example, with 4
                        // columns, page up from 6 gives -14, then -10, -6, -2 and finally 2.
                        iSelected = i0 - ((args.UpdatedKey == MyKeycode.MK_PAGE_UP) ? PageSteps() : 1) * _ColumnCount;

                        // _ColumnCount is at least 1, so this loop ends.
                        while (iSelected < 0)
                            iSelected += _ColumnCount;

                        // From the first row a plain up returns to i0 itself, and that case moves
                        // focus to the back button when there is one.
                        if (iSelected != i0)
                        {
                            SelectItemByIndex(iSelected, true);
                            UiSounds.PlayUp();
                        }
                        else
                        { // up - to the back button
                            if (_Model.OwnerAppWindow.BackButton != null)
                            {
                                _Model.OwnerAppWindow.BackButton.FocusToBackButton();
                            }
                            else
                                UiSounds.ImpossibleMove();
                        }
                    }
                    return true;

                case MyKeycode.MK_DOWN:
                case MyKeycode.MK_PAGE_DOWN:
                    if (args.bIsDown)
                    {
                        // Down adds rows and backs off by whole rows past the end. For example,
                        // with 10 items and 4 columns, down from 7 gives 11 and then 7, so the
                        // selection does not change.
                        iSelected = i0 + ((args.UpdatedKey == MyKeycode.MK_PAGE_DOWN) ? PageSteps() : 1) * _ColumnCount;

                        while (iSelected >= _VodItems.Count)
                            iSelected -= _ColumnCount;

                        if (iSelected != i0)
                        {
                            SelectItemByIndex(iSelected, true);
                            UiSounds.PlayDown();
                        }
                        else
                            if (Options.bCyclicMoving && _Model.OwnerAppWindow.BackButton != null)
                            _Model.OwnerAppWindow.BackButton.FocusToBackButton();
                        else
                            UiSounds.ImpossibleMove();
                    }
                    return true;
            }

            return false;
        }

        public VodNode IVodContextMenuOwner_GetCurrentItem()
        {
            return _SelectedVodItem;
        }
        #endregion

        #region own implementation

        /// <summary>
        /// Two SizeChanged handlers are attached. One keeps the column count in step with the
        /// width, and the other sets up the context menu once.
        /// </summary>
        public VodFilmsOverListView(VodCollectionModel m, IGroup place)
        {
            _Model = m;
            this.SelectionMode = ListViewSelectionMode.Single;
            this.HasUnevenRows = false;
            this.SizeChanged += new EventHandler(VodFilmsOverListView_SizeChanged);
            this.BackgroundColor = MyColors.Transparent;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            place.AddChild(this);
            this.SizeChanged += VodFilmsOverListView_SizeChanged1;
        }

        /// <summary>
        /// The context menu is attached on the first size change only, guarded by _bInited.
        /// </summary>
        private void VodFilmsOverListView_SizeChanged1(object sender, EventArgs e)
        {
            if (!_bInited)
            {
                _bInited = true;
                FtvPopupMenus.SetVodContextMenu(this, this, _Model.OwnerAppWindow);
            }
        }

        double GetFilmWidth()
        {
            return Dimentions.VodFilmLogoPortretWidth; 
        }

        /// <summary>
        /// The column count is the width divided by the film width, clamped to 1..8. For example, a
        /// width of 1000 with films 150 wide gives 6. On a change, all rows are rebuilt and the
        /// selected index is kept. The nested locks in SetVodsItems on the same object do not
        /// block, because Monitor locks are reentrant.
        /// </summary>
        private void VodFilmsOverListView_SizeChanged(object sender, EventArgs e)
        {
            int n = (int)((Width) / GetFilmWidth());
            if (n > 8)
                n = 8;
            if (n < 1)
                n = 1;

            if (n != _ColumnCount)
            {
                _ColumnCount = n;

                // обновим
                lock (_csVodItems)
                  SetVodsItems(true, _VodItems, _VodItems.IndexOf(_SelectedVodItem));
            }
        }

        /// <summary>
        /// Selection, hover and press are kept as nodes rather than indexes, so they can be found
        /// again by IndexOf after the list changes.
        /// </summary>
        private VodNode _SelectedVodItem = null;
        private VodNode _MouseOverVodItem = null;
        private VodNode _MousePressVodItem = null;

        internal VodCollectionModel _Model;
        private List<VodNode> _VodItems = new List<VodNode>(); // not observable - all by one
        /// <summary>
        /// Lock object for _VodItems and the selection fields. It is also held while the deferred
        /// selection runs.
        /// </summary>
        private object _csVodItems = 1;
        /// <summary>
        /// The rows bound to ItemsSource. Each row holds up to _ColumnCount items of _VodItems.
        /// </summary>
        public ObservableCollection<VodFilmsListViewItemsRawModel> _ItemsModels = new ObservableCollection<VodFilmsListViewItemsRawModel>();

        /// <summary>
        /// Starts at -1, so the first size change or the first SetVodsItems always sees a change.
        /// </summary>
        int _ColumnCount = -1;
        bool _bEmptyListMode = false;
        bool _bInited = false;

        /// <summary>
        /// Calls OnDestroy on each row but leaves the collection itself in place.
        /// </summary>
        void ClearModelItems()
        {
            if (_ItemsModels != null)
                foreach (VodFilmsListViewItemsRawModel i in _ItemsModels)
                    i.OnDestroy();
        }

        public void SetVodsItems(bool isFirst, List<VodNode> items, int newSelected)
        {
            // If the column count changed since the last call, the rows are rebuilt even for an
            // append, because the row boundaries have moved.
            int cols = Math.Max(1, Math.Min(8, (int)(Width / GetFilmWidth())));
            if (cols != _ColumnCount)
               isFirst = true;

            VodFilmsListViewItemsRawView.g_ColumnsCount = _ColumnCount = cols;

            ObservableCollection<VodFilmsListViewItemsRawModel> collItems;
            // A first load starts a new row collection and detaches and destroys the old rows. An
            // append reuses the current rows.
            if (isFirst || _ItemsModels == null)
            {
                collItems = new ObservableCollection<VodFilmsListViewItemsRawModel>();
                // обнуляем всвязи с обновлениями - иначе просто одно из событий почемуто позиционирует скрол наверх
                this.ItemsSource = null;
                ClearModelItems();
            }
            else
                collItems = _ItemsModels;

            int n = items.Count;
            _bEmptyListMode = n == 0;

            int i = 0;
            if (collItems.Count > 0)
            {
                // When appending, i starts after the cells of the existing rows, and TryAppend on
                // the last row gets i by reference before new rows are added from i on. For a new
                // collection, i stays 0.
                i = collItems.Count * _ColumnCount;
                collItems[collItems.Count - 1].TryAppend(items, ref i, this);
            }

            // Each new row takes the next _ColumnCount items, or fewer at the end. For example,
            // with 4 columns and 18 items from 12 on, the rows get 4 and then 2 items.
            for (; i < n; i += _ColumnCount)
                collItems.Add(new VodFilmsListViewItemsRawModel(items, i, Math.Min(n - i, _ColumnCount), this));

            // стал пустым
            this.BatchBegin();

            // An empty list shows a single placeholder with the localized "VOD_Empty" caption,
            // clears all selection state and drops the rows, so no selection is attempted
            // afterwards.
            if (_bEmptyListMode)
            {
                EmptyListItemModel pItem = new EmptyListItemModel(null);
                pItem.Caption = CPC.Loc.g.GetString("VOD_Empty");
                List<Object> lst = new List<Object>();
                lst.Add(pItem);
                this.ItemTemplate = new DataTemplate(typeof(EmptyItemCell));
                lock (_csVodItems)
                {
                    _SelectedVodItem = null;
                    _MouseOverVodItem = null;
                    _MousePressVodItem = null;
                    _ItemsModels = new ObservableCollection<VodFilmsListViewItemsRawModel>();
                    this.ItemsSource = lst;
                    _VodItems = items;
                }
            }
            else if (isFirst)
            {
                // A first load with items switches to the row template and binds the new rows.
                // Hover and press are reset, but the selected node is kept.
                this.ItemTemplate = new DataTemplate(typeof(VodFilmsListViewItemsRawView));
                lock (_csVodItems)
                {
                    _MouseOverVodItem = null;
                    _MousePressVodItem = null;
                    _VodItems = items;
                }
                _ItemsModels = collItems;
                this.ItemsSource = _ItemsModels;
            }
            else
                lock (_csVodItems)
                    _VodItems = items;

            this.BatchCommit();

            // The selection is deferred: Task.Run posts it back to the UI thread, so it runs after
            // this call returns. Any exception from it is swallowed.
            if (_ItemsModels.Count > 0)
                Task.Run(() =>
                {
                    CPC.PlatformDepended.Sync.UIRunAsync(() =>
                    {
                        try
                        {
                            lock (_csVodItems)
                                SelectItemByIndex(newSelected, true);
                        }
                        catch
                        {
                        }
                    });
                });

        }

        /// <summary>
        /// An out-of-range index is rejected first, so _SelectedVodItem is never cleared through
        /// this method.
        /// </summary>
        void SelectItemByIndex(int index, bool scroll)
        {
            if (index >= 0 && index < _VodItems.Count)
            { }
            else
                return;

            VodNode oldSelected = _SelectedVodItem;
            lock (_csVodItems)
            {
                if (index >= 0 && index < _VodItems.Count)
                    _SelectedVodItem = _VodItems[index];
                else
                    _SelectedVodItem = null;
            }

            int newRow = -1;
            //select row
            newRow = index / _ColumnCount;
            // The ListView's own selection is the whole row, while the chosen cell inside the row
            // is shown only by its background.
            this.SelectedItem = _ItemsModels[newRow];

            int iRow, iCol;
            //update models items
            if (oldSelected != null)
            {
                // The old selection's index is looked up again, because the list may have been
                // replaced. If the node is gone, nothing is repainted for it.
                int oldIndex = _VodItems.IndexOf(oldSelected);
                if (oldIndex >= 0)
                {
                    iRow = oldIndex / _ColumnCount;
                    _ItemsModels[iRow].UpdateBackground(oldIndex % _ColumnCount);
                }
            }

            if (_SelectedVodItem != null)
            {
                iRow = index / _ColumnCount;
                _ItemsModels[iRow].UpdateBackground(index % _ColumnCount);
            }


            // Scrolling uses the native WPF ListView and brings the selected row into view.
            if (scroll)
            {
                // Scroll selected into view
                IVisualElementRenderer r = Xamarin.Forms.Platform.WPF.Platform.GetRenderer(this);
                if (r != null)
                {
                    System.Windows.Controls.ListView l = r.GetNativeElement() as System.Windows.Controls.ListView;
                    if (l != null)
                        l.ScrollIntoView(l.SelectedItem);
                }
            }
        }

        /// <summary>
        /// Hover and press are recorded as nodes, and only the cell given by the row and column
        /// index is repainted.
        /// </summary>
        public void OnMouseEnter(VodFilmsListViewItemsRawModel row, VodNode item, int index)
        {
            _MouseOverVodItem = item;
            row.UpdateBackground(index);
        }

        /// <summary>
        /// Leaving a cell also clears a pending press and repaints that cell through its flat
        /// index, since it may sit in another row.
        /// </summary>
        public void OnMouseLeave(VodFilmsListViewItemsRawModel row, int index)
        {
            _MouseOverVodItem = null;
            row.UpdateBackground(index);

            // buttons was disable not leaving?
            if (_MousePressVodItem != null)
            {
                index = _VodItems.IndexOf(_MousePressVodItem);
                _MousePressVodItem = null;
                if (index >= 0)
                {
                    _ItemsModels[index / _ColumnCount].UpdateBackground(index % _ColumnCount);
                }
            }
        }

        public void OnMousePress(VodFilmsListViewItemsRawModel row, VodNode item, int index)
        {
            _MousePressVodItem = item;
            row.UpdateBackground(index);
        }

        public void OnMouseRelease(VodFilmsListViewItemsRawModel row, int index)
        {
            _MousePressVodItem = null;
            row.UpdateBackground(index);
        }

        #region IChannelsListViewItemsRawModelOwner
        /// <summary>
        /// Colors are chosen in priority order: pressed, then hovered, then selected but only while
        /// this view holds focus, and otherwise the default. A selected cell under the mouse
        /// therefore shows the hover color.
        /// </summary>
        public Color GetColorForItemModel(VodFilmsCollectionItemModel item)
        {
            if (_MousePressVodItem == item._Item)
                return MyColors.PressedColor;
            else if (_MouseOverVodItem == item._Item)
                return MyColors.MouseOverColor;

            if (_SelectedVodItem == item._Item && (_Model.OwnerAppWindow as AppWindowForms).FocusManager.CurrentFocusRO == this)
                return MyColors.FocusedColor;

            return MyColors.NearTransparentIfNeed;
        }

        public void DetectImage(string fname)
        {
        }

        /// <summary>
        /// Items not in the list are ignored. Otherwise the item is selected without scrolling and
        /// passed to the owner as a long press.
        /// </summary>
        public void OnItemLongPress(VodFilmsCollectionItemModel item)
        {
            if (_VodItems.IndexOf(item._Item) >= 0)
            {
                SelectItemByIndex(_VodItems.IndexOf(item._Item), false);
                _Model._Owner.IVodFilmsCollectionViewOwner_OnLockPress(item._Item);
            }
        }
        /// <summary>
        /// The owner learns whether the clicked item was already selected. A keyboard ENTER always
        /// passes true.
        /// </summary>
        public virtual void OnClick(VodFilmsCollectionItemModel item)
        {
            int i0 = _VodItems.IndexOf(item._Item);
            if (i0 >= 0)
            {
                bool bItemWasSelected = (_SelectedVodItem == item._Item);
                SelectItemByIndex(i0, false);
                _Model._Owner.IVodFilmsCollectionViewOwner_OnClick(item._Item, bItemWasSelected);
            }


        }
        #endregion

        #endregion
    }



}

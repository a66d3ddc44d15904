/*
 * Two adapters let the UI core's IGroup add, count, read and clear the children of a Forms layout.
 * The horizontal one puts each child in its own column of a one-row Grid. The vertical one appends
 * to any Layout<View> in order. Children come in as object and are cast to View, so any other type
 * fails at the cast.
 */
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace PriroRel.UIElements
{
    /// <summary>
    /// A grid that takes its children in a row: each in a new auto column, a star child in a
    /// star column.
    /// </summary>
    class MyGridGroupHor : IGroup
    {
        public readonly Grid Grid;

        public MyGridGroupHor(Grid g)
        {
            Grid = g;
        }

        public void AddChild(object view)
        {
            Add((View)view, GridLength.Auto);
        }

        public void AddStarChild(object view, bool expand)
        {
            View v = (View)view;
            if (expand)
                v.HorizontalOptions = LayoutOptions.FillAndExpand;
            Add(v, GridLength.Star);
        }

        void Add(View v, GridLength width)
        {
            // The next column is the child count, so this holds only while every child came
            // through Add. For example, with two children the third goes to column 2: missing
            // definitions are first added as Auto, and then that column gets its width.
            int col = Grid.Children.Count;
            while (Grid.ColumnDefinitions.Count <= col)
                Grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            Grid.ColumnDefinitions[col].Width = width;
            FrameworkConverter.GridAdd(Grid, v, col, 0);
        }

        public void ClearChilds()
        {
            Grid.Children.Clear();
            // The columns go too, so the next child starts again at column 0 with a fresh width.
            Grid.ColumnDefinitions.Clear();
        }

        public int GetChildCount()
        {
            return Grid.Children.Count;
        }

        public object IGroup_GetChild(int index)
        {
            return Grid.Children[index];
        }

        public object IGroup_GetParent()
        {
            return Grid;
        }
    }

    /// <summary>
    /// A stack that takes its children in a column.
    /// </summary>
    class MyGridGroupVert : IGroup
    {
        public readonly Layout<View> Layout;

        public MyGridGroupVert(Layout<View> l)
        {
            Layout = l;
        }

        public void AddChild(object view)
        {
            Layout.Children.Add((View)view);
        }

        public void AddStarChild(object view, bool expand)
        {
            View v = (View)view;
            // With expand the child takes spare height in the stack; without it, the child only
            // fills its own slot.
            v.VerticalOptions = expand ? LayoutOptions.FillAndExpand : LayoutOptions.Fill;
            Layout.Children.Add(v);
        }

        public void ClearChilds()
        {
            Layout.Children.Clear();
        }

        public int GetChildCount()
        {
            return Layout.Children.Count;
        }

        public object IGroup_GetChild(int index)
        {
            return Layout.Children[index];
        }

        public object IGroup_GetParent()
        {
            return Layout;
        }
    }
}

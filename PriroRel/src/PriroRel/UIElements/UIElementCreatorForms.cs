/*
 * Builds the Forms views for the UI core's element models, using the root group wherever the given
 * parent is null. Caption text views and menu rows are added to that group here. Menu rows are
 * focusable stacks of a caption and an optional description. A creator made with the one-argument
 * constructor has no page owner, so its menu rows never get a channel context menu.
 */
using PriroRel.MyViews;
using PriroRel.UIElements.TopPanel;
using ProgSharedRes;
using UIC;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIElemetModels.TopButtons;
using Xamarin.Forms;

namespace PriroRel.UIElements
{
    /// <summary>
    /// Makes the Forms views of the UI core's element models. A menu page's creator also knows the
    /// page's buttons and owner.
    /// </summary>
    class UIElementCreatorForms : UIElemetModelsViewCreator
    {
        public readonly IButtonsControl ButtonsControl;
        public readonly ILeftMenuPageOwnerApi PageOwner;

        public UIElementCreatorForms(IGroup root)
            : this(root, null, null)
        {
        }

        public UIElementCreatorForms(IGroup root, IButtonsControl buttons, ILeftMenuPageOwnerApi owner)
            : base(root)
        {
            ButtonsControl = buttons;
            PageOwner = owner;
        }

        public override ITopButtonView CreateTopButtonView(IGroup parent, TopButtonBase model)
        {
            return new TopButtonView(parent ?? RootGroup, model);
        }

        public override ISearchTextPanelView CreateSearchTextPanelView(IGroup parent, SearchTextPanelModel model)
        {
            // The model is given its view before the view is returned to the caller.
            var v = new SearchTextPanelView(parent ?? RootGroup, model);
            model.View = v;
            return v;
        }

        public override UIC.Layouts.ICaptionTextView CreateCaptionTextView(IGroup parent, UIC.Layouts.CaptionTextModel model)
        {
            var v = new CaptionTextView();
            (parent ?? RootGroup).AddStarChild(v, true);
            return v;
        }

        /// <summary>
        /// A title that takes the width the buttons leave.
        /// </summary>
        class CaptionTextView : CaptionLabel, UIC.Layouts.ICaptionTextView
        {
            public CaptionTextView()
            {
                // A long title is cut at its end instead of wrapping.
                LineBreakMode = LineBreakMode.TailTruncation;
            }

            public void ICaptionTextView_SetText(string text)
            {
                Text = text;
            }

            public void ICaptionTextView_SetVisible(bool v)
            {
                IsVisible = v;
            }
        }

        /// <summary>
        /// A focusable row: the caption, and the description under it when there is one.
        /// </summary>
        public override void CreateMenuItemView(IGroup parent, LeftMenuItem item)
        {
            var row = new NativeStackLayout(false);
            row.Padding = new Thickness(Dimentions.LeftRightBorder, Dimentions.ChannelsItemsBorder);
            row.Spacing = 0;
            row.Children.Add(new CaptionLabel() { Text = item.Caption });
            if (!string.IsNullOrEmpty(item.Description))
                row.Children.Add(new DescriptionLabel() { Text = item.Description });
            // The row is focusable even without a click handler, so rows that only show text still
            // take the focus.
            row._FormsMyControlHelper.IsFocusable = true;
            if (item.OnClick != null)
                row._FormsMyControlHelper.Click += item.OnClick;
            // Only a page owner of this wrapper type supplies the window that the context menu
            // needs; any other owner, or none, leaves the row without a context menu.
            var page = PageOwner as MainForm.LeftMenu.UICLeftMenuFormsWrapper;
            if (item.Node != null && page != null)
                Code.FtvPopupMenus.SetChannelListContextMenu(row, new RowNode(item.Node), page.ButtonsPanel.OwnerAppWindow);
            (parent ?? RootGroup).AddChild(row);
        }

        /// <summary>
        /// The node of a channel-list row, for its context menu.
        /// </summary>
        class RowNode : Code.FtvPopupMenus.IChannelListContextMenuOwner
        {
            /// <summary>
            /// The node is fixed when the row is built, so the row's context menu acts on this
            /// row's node and not on whatever node is current.
            /// </summary>
            readonly ChList.Node _Node;

            public RowNode(ChList.Node node)
            {
                _Node = node;
            }

            public ChList.Node IChannelListContextMenuOwner_GetCurrentNode()
            {
                return _Node;
            }
        }
    }
}

/*
 * Builds the top panel's search text box and turns its events into calls on an
 * ISearchTextPanelOwner. The box sits inside a grid inside a stack panel that starts hidden;
 * EnableSearchMode shows or hides that panel and moves focus. SetText with msgMode true makes the
 * box read-only in a disabled colour, and while it is read-only, text changes are not passed to
 * the owner. Width is settled in two passes: UpdateWidthPull takes the default width from the
 * space left, and ApplyWidth then widens the box from what remains. SetOwner has to be called
 * before any event reaches the owner.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using UIC;
using UIC.Managers;
using UIC.PlatformDepended;
using UIC.UIElemetModels;
using UIC.Helpers;
using UIC.Actions;
using CPC;
using PriroRel.MyViews;
using PriroRel.MyViews.Helpers;
using PriroRel.FtvAppWindows;

namespace PriroRel.UIElements.TopPanel
{
    class SearchTextPanelView : ISearchTextPanelView
    {
		NativeEntry _SearchTextBox;
		SearchTextPanelModel _Model;
		ISearchTextPanelOwner _Owner;
		/// <summary>
		/// Read-only state doubles as the message-mode flag; SetText is what switches it.
		/// </summary>
		private bool IsMessageModeInTextBox { get { return _SearchTextBox.IsReadOnly; } }
		StackLayout _SearchTextPanel = new Xamarin.Forms.StackLayout();
		Grid _SearchTextSubPanel = new DefaultFrameworkGrid("ssp");

		public SearchTextPanelView(IGroup parent, SearchTextPanelModel model)
        {
			_Model = model;
			_SearchTextBox = new NativeEntry(_Model.OwnerAppWindow);

			_SearchTextPanel.IsVisible = false;
			_SearchTextPanel.VerticalOptions = LayoutOptions.Center;
			// When stretching, the panel expands into spare width; otherwise it stays at its
			// natural size at the end.
			_SearchTextPanel.HorizontalOptions = _Model.bStretchHorizontally ? LayoutOptions.EndAndExpand : LayoutOptions.End;
			_SearchTextPanel.SizeChanged += _SearchTextPanel_SizeChanged;

			_SearchTextSubPanel.VerticalOptions = LayoutOptions.Center;
			_SearchTextSubPanel.HorizontalOptions = 
				_Model.bStretchHorizontally ? LayoutOptions.FillAndExpand : LayoutOptions.EndAndExpand;

			_SearchTextBox.HorizontalOptions = LayoutOptions.Fill;
			_SearchTextBox.VerticalOptions = LayoutOptions.Center;
			_SearchTextBox.MinimumWidthRequest = Dimentions.TextBoxShortWidth;
			_SearchTextBox.TextChanged += OnTextChanged;
			_SearchTextBox.MyFocusChange += SText_FocusChange;
			_SearchTextBox.MyKeyPress += SText_KeyPress;
			_SearchTextBox.MyEditAction += _SaerchText_EditorAction;

			_SearchTextBox.Keyboard = null;

            if(!_Model.bStretchHorizontally) 
			{
                _SearchTextBox.WidthRequest = Dimentions.TextBoxWidth;
			}
			_SearchTextPanel.Children.Add(_SearchTextSubPanel);
			_SearchTextSubPanel.Children.Add (_SearchTextBox);

			// In input modes that need no virtual keyboard, the box is told not to show one.
			if (InputTypeManager.IsNotNeedVirtualKeyboardForCurrentMode())
				_SearchTextBox.bNotShowVirtualKeyboard = true;

			if (_Model.bStretchHorizontally)
			{
				// A stretched panel is added with star sizing; otherwise it is a plain child.
				parent.AddStarChild(_SearchTextPanel, true);
			}
			else
			{
				parent.AddChild(_SearchTextPanel);
			}
		}

		public void ISearchTextPanelView_SetOwner(ISearchTextPanelOwner o)
		{
			_Owner = o;
		}
		public void ISearchTextPanelView_EnableSearchMode(bool en)
		{
			// On disable, the focus manager drops the box while it is still visible; on enable,
			// focus is requested asynchronously only after the panel is shown.
			if (!en)
			{
				((AppWindowForms)_Model.OwnerAppWindow).FocusManager.OnRemovedFocusedView(_SearchTextBox, true);
			}

			_SearchTextPanel.IsVisible = en;

			if (en)
			{
				((AppWindowForms)_Model.OwnerAppWindow).FocusManager.DoAsyncRequestFocus(_SearchTextBox);
			}
		}
		public void ISearchTextPanelView_SelectLastChar()
		{
			// For text "abc", len is 3 and the selection runs from 2 to 3; empty text leaves the
			// selection unchanged.
			int len = _SearchTextBox.Text.Length;
			if (len > 0)
			{
				_SearchTextBox.SetSelection(len - 1, len);
			}
		}
		public void ISearchTextPanelView_ResetSelectionAndCursorToEnd()
		{
			try
			{
				// Errors here are logged and not rethrown.
				_SearchTextBox.SetSelection(_SearchTextBox.Text.Length);
			}
			catch(Exception exc)
			{
				UILog.Log("ResetSelectionAndCursorToEnd Error " + exc.ToString());
			}
		}
		public void ISearchTextPanelView_SetText(string s, bool msgMode)
		{
			// IsReadOnly is set before Text, so the text-change event for a message already sees
			// message mode and is not forwarded; colour changes only when the mode does.
			if(msgMode != _SearchTextBox.IsReadOnly)
			{
				_SearchTextBox.IsReadOnly = msgMode;
				_SearchTextBox.TextColor = msgMode ? ProgSharedRes.MyColors.DisabledMainColor : ProgSharedRes.MyColors.EditorTextColor;
			}
			_SearchTextBox.Text = s;
		}
		public string ISearchTextPanelView_GetText()
		{
			return _SearchTextBox.Text;
		}
		public void ISearchTextPanelView_ShowKeyboard()
		{
			VirtKeyboard.ShowKeyboard(_SearchTextBox.GetKeybordObject());
		}
		public void ISearchTextPanelView_HideKeyboard()
		{
			VirtKeyboard.HideKeyboard(_SearchTextBox.GetKeybordObject());
		}
		public void ISearchTextPanelView_DoRequestFocus() 
		{
			((AppWindowForms)_Model.OwnerAppWindow).FocusManager.DoRequestFocus(_SearchTextBox);
		}
		public void ISearchTextPanelView_SetNotShowVirtualKeyboard(bool v)
		{
			_SearchTextBox.bNotShowVirtualKeyboard = v;
		}

		public void ISearchTextPanelView_ShowPopupKeyboardTypeDialog(EventHandler OnOK)
		{
			VirtKeyboard.ShowPopupKeyboardTypeDialog(_Model, true, OnOK);
		}

		/// <summary>
		/// Hides the box unless more than TextBoxWidth is left, else takes that width; if
		/// TextBoxWidth were 200 and 500 were left, the box shows and 300 remains.
		/// </summary>
		public bool ITopPanelItem_UpdateWidthPull(ref double parentWidth)
		{
			double myWidth = Dimentions.TextBoxWidth;
			_SearchTextBox.IsVisible = parentWidth > myWidth;
			if (!_SearchTextBox.IsVisible)
				return false;
			parentWidth -= myWidth;
			return true;
		}
		public bool ApplyWidth(double parentWidth)
		{
			if(!_SearchTextBox.IsVisible)
			{
				_SearchTextPanel.WidthRequest = 0;
				return false;
			}

			// A stretched box is sized by its layout options, so no width is set.
			if (_Model.bStretchHorizontally)
				return true;

			// Adds the default width back to the width passed in and clamps it between the short
			// and long widths; with TextBoxWidth 200 and 100 passed in, 300 is tried and then
			// limited to TextBoxLongWidth.
			parentWidth += Dimentions.TextBoxWidth;
			double WidthInTopPanel = Math.Max(Math.Min(parentWidth, Dimentions.TextBoxLongWidth), Dimentions.TextBoxShortWidth);
			_SearchTextBox.WidthRequest = WidthInTopPanel;
			FrameworkConverter.ForceLayout(_SearchTextPanel);
			return true;
		}
		void _SearchTextPanel_SizeChanged(object sender, EventArgs e)
		{
			double testWidth = Math.Max(Dimentions.TextBoxLongWidth, _SearchTextPanel.Width);
		}
        void OnTextChanged(object sender, EventArgs e)
        {
			if(!IsMessageModeInTextBox)
				_Owner.ISearchTextPanelOwner_OnTextChanged(_SearchTextBox.Text);
        }
		void SText_KeyPress(object sender, MyExtKeyPressEventArgs extArgs)
		{
			// Every key press is reported to the window as activity, even when search mode is off
			// and nothing else happens.
			_Model.OwnerAppWindow.IUIMainApi_AnyEventForNotSleep();
			if (!_Model.bSearchMode)
			return; //search not visible

			// Handled starts false; only Enter and Menu set it, and unlisted keys go to the owner,
			// which may set it through the ref argument.
			extArgs.Handled = false;
			UIC.Helpers.UICKeyEventArgs args = extArgs.UicArgs;

			bool down = args.bIsDown;
			MyKeycode keyCode = args.UpdatedKey;

			switch (keyCode)
			{
			case MyKeycode.DirLeft:
				// Left at the start of the text moves focus out on key down; both press and
				// release return here without reaching the owner.
				if (_SearchTextBox.CursorPosition == 0)
				{
					if (down)
					{
						UiSounds.PlayClick();
						((AppWindowForms)_Model.OwnerAppWindow).FocusManager.DoFindLeft();
					}
					return;
				}
				break;
			case MyKeycode.DirRight:
				// Right at the end of the text mirrors the Left case.
				if (_SearchTextBox.CursorPosition == _SearchTextBox.Text.Length)
				{
					if (down)
					{
						UiSounds.PlayClick();
						((AppWindowForms)_Model.OwnerAppWindow).FocusManager.DoFindRight();
					}
					return;
				}
				break;
			case MyKeycode.Enter:
				if (down)
				{
					UiSounds.PlayClick();
					_Owner.ISearchTextPanelOwner_OnEnterKey(_SearchTextBox.Text);
				}
				extArgs.Handled = true;
				return;
			// These keys fall through to the owner like any unlisted key.
			case MyKeycode.DirDown:
			case MyKeycode.DirUp:
			case MyKeycode.ChUp:
			case MyKeycode.ChDown:
				break;
			case MyKeycode.Menu:
				if (down)
				{
					UiSounds.PlayClick();
					_Owner.ISearchTextPanelOwner_OnMenu();
				}
				extArgs.Handled = true;
				return;
			}
			_Owner.ISearchTextPanelOwner_OnKeyPress(extArgs.UicArgs, ref extArgs.Handled);
		}

		void SText_FocusChange(bool hasFocus)
		{
			if (hasFocus)
			{
				_Owner.ISearchTextPanelOwner_OnTextBoxPanelFocus();
			}
		}
        /// <summary>
        /// Done, Next and Search act like Enter and also hide the keyboard; returning true marks
        /// them consumed, and any other action returns false.
        /// </summary>
        bool _SaerchText_EditorAction(NativeEntry.EImeAction act, bool isDown)
        {
            switch (act)
            {
                case NativeEntry.EImeAction.Done:
                case NativeEntry.EImeAction.Next:
                case NativeEntry.EImeAction.Search:
                    if (isDown)
					{
						_Owner.ISearchTextPanelOwner_OnEnterKey(_SearchTextBox.Text);
						ISearchTextPanelView_HideKeyboard();
					}
                    return true;
                default:
                    return false;
            }
        }
    }
}

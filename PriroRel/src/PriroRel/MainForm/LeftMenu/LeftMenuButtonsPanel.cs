/*
 * Builds a horizontal row of dialog buttons (OK, Back or Cancel, and up to two custom buttons)
 * under a left-menu page and routes their clicks to the owning wrapper. Each click first goes to
 * the wrapper's OnDialogButton, and only when that returns false does the window run its own back
 * action, or send a close command in right-options mode. The Back caption depends on whether an OK
 * button exists, and it is refreshed on localization change until OnDestroy unsubscribes.
 * AddButtonsPanelToView must run before the text, visibility and focus setters, which do nothing
 * for buttons that were not created.
 */
using System;
using System.Text;
using Xamarin.Forms;

using NoPCL;
using CPC;
using UIC;
using UIC.AppWindows;
using MultiAppWindow = UIC.AppWindows.MultiAppWindow;
using CPC.Helpers;
using ProgSharedRes;
using UIC.Helpers;
using UIC.Actions;
using UIC.LeftMenuPages;
using PriroRel.MyViews;
using PriroRel.MyViews.Helpers;
using UIC.UIElemetModels;
using PriroRel.VideoPanels.SettingsOpt;
using UIC.UIManager;
using CPC.Managers;
using PriroRel.MainForm;
using System.Security.Policy;
using UIC.Managers;


using PriroRel.VideoPanels;
using PriroRel.MainForm.LeftCaption;

using PriroRel.FtvAppWindows;
using PriroRel;

namespace PriroRel.MainForm.LeftMenu
{
    class LeftMenuButtonsPanel 
    {
        /// <summary>
        /// Replaced on each AddButtonsPanelToView call and set to null by OnDestroy.
        /// </summary>
        StackLayout _ButtonPanelView;


        /// <summary>
        /// Each button field stays null when its button was not requested, so FindButtonByID
        /// returns null for it.
        /// </summary>
        PriroRel.MyViews.TextButtonView _OKButton ;
        PriroRel.MyViews.TextButtonView _BackButton;
        PriroRel.MyViews.TextButtonView _CustomButton;
		PriroRel.MyViews.TextButtonView _SecondButton;
        

        UICLeftMenuFormsWrapper _Owner;
        public AppWindow OwnerAppWindow;

        internal StackLayout ButtonPanelView
        {
            get
            {
                return _ButtonPanelView;
            }
        }

        public LeftMenuButtonsPanel(UICLeftMenuFormsWrapper o, AppWindow wnd)
        {
            _Owner = o;
            this.OwnerAppWindow = wnd;

            // Removed again in OnDestroy.
            CPC.Loc.OnLocalizationChanged += Loc_OnLocalizationChanged;
        }

        /// <summary>
        /// Only the Back or Cancel caption follows the language; the other captions keep the text
        /// they were created with.
        /// </summary>
        void Loc_OnLocalizationChanged()
        {
            if (_BackButton != null)
                _BackButton.Text = GetBackCaption();
        }

        public void AddButtonsPanelToView(UIC.UIElemetModels.IGroup parentView, string caption = null, string customCaption = null, string custom2OrNull = null)
        {
            // Reset first so that a rebuilt row never keeps references to buttons from an earlier
            // call.
            _CustomButton = null;
            _OKButton = null;
            _SecondButton = null;
            _BackButton = null;

            _ButtonPanelView = new StackLayout();
            _ButtonPanelView.Orientation = StackOrientation.Horizontal;
            _ButtonPanelView.Margin = new Thickness(0, Dimentions.VerticalDivForButtons, Dimentions.LeftRightBorder, Dimentions.LeftRightBorder);
            _ButtonPanelView.HorizontalOptions = LayoutOptions.EndAndExpand;

            // Buttons appear in creation order: OK, Back or Cancel, custom, second custom.
            parentView.AddChild(_ButtonPanelView);

            if (caption != LeftMenuPageModelContext.NO_OK_BUTTON)
            {
                // Example: with a null caption, right-options mode on and the playback panel
                // window, no OK button is made, so the row starts with a button captioned Back.
                if (!(_Owner.bRightOptionsMode && OwnerAppWindow.ID == MultiAppWindow.EID.WndPlaybackPanel && caption == null))
                {
                    if (caption == null) caption = CPC.Loc.g.GetString("Button_OK");
					_OKButton = CreateButton(caption, okButton_Click);
                }
            }
            // Must come after the OK step, because GetBackCaption reads _OKButton to choose
            // between Back and Cancel.
            _BackButton = CreateButton(GetBackCaption(), backButton_Click);
            // Null or empty custom captions create no button.
            if (!string.IsNullOrEmpty(customCaption))
            {
                _CustomButton = CreateButton(customCaption, customButton_Click);
            }
			if (!string.IsNullOrEmpty(custom2OrNull))
			{
				_SecondButton = CreateButton(custom2OrNull, secondCustomButton_Click);
			}
        }

		private string GetBackCaption()
		{
			if (_OKButton == null)
			{
				return CPC.Loc.g.GetString("Button_Back");
			}
			else
			{
				return CPC.Loc.g.GetString("Button_Cancel");
			}
		}

		public void OnDestroy()
		{
            CPC.Loc.OnLocalizationChanged -= Loc_OnLocalizationChanged;
            _ButtonPanelView = null;
		}

		/// <summary>
		/// Wires the click, then appends the button to _ButtonPanelView, so that panel must already
		/// exist.
		/// </summary>
		private TextButtonView CreateButton(string caption, Action proc)
        {
            var b = new TextButtonView();
			b.Text = caption;
			b._FormsMyControlHelper.Click += proc;

			b.VerticalOptions = new LayoutOptions(LayoutAlignment.Start, false);
			b.Margin = new Thickness(Dimentions.ButtonsDiv, 0, 0, 0);

            // With cyclic moving on, pressing Down on any of these buttons sends focus to the
            // window's back button.
            if(Options.bCyclicMoving)
            {
               b._FormsMyControlHelper.MyKeyPress += DownKeyPressProc;
            }

            _ButtonPanelView.Children.Add(b);

            return b;
        }



        /// <summary>
        /// Down is marked handled on both press and release, but focus moves only on the press and
        /// only when the window has a back button; other keys pass through.
        /// </summary>
        void DownKeyPressProc(object sender, UICKeyEventArgs args, ref bool handled)
        {
            if (args.Key == MyKeycode.DirDown)
            {
                if (args.bIsDown && this.OwnerAppWindow.BackButton != null)
                {
                    OwnerAppWindow.BackButton.FocusToBackButton();
                }
                handled = true;
            }
        }

        TextButtonView FindButtonByID(EMenuPanelDialogButton btn)
        {
            switch(btn)
            {
                case EMenuPanelDialogButton.Cancel:
                // Cancel and Back share the same button.
                case EMenuPanelDialogButton.Back: return _BackButton;
                case EMenuPanelDialogButton.CustomButton: return _CustomButton;
                case EMenuPanelDialogButton.SecondCustomButton: return _SecondButton;
                case EMenuPanelDialogButton.Ok: return _OKButton;

            }
            return null;
        }
         
        public void SetButtonText(EMenuPanelDialogButton btn, String text)
        {
            var v = FindButtonByID(btn);
            if (v != null) v.Text = text;
        }



        public void SetButtonVisible(EMenuPanelDialogButton btn, bool visible)
        {
            var v = FindButtonByID(btn);
            if (v != null) v.IsVisible = visible;
        }

        /// <summary>
        /// Requests focus through the window's focus manager; the cast expects the owner window to
        /// be an AppWindowForms.
        /// </summary>
        protected  void SetButtonFocus(EMenuPanelDialogButton btn)
        {
            var v = FindButtonByID(btn);
            if (v != null)
            {
               (OwnerAppWindow as FtvAppWindows.AppWindowForms).FocusManager.DoRequestFocus(v);
            }
        }
        
        void okButton_Click()
        {
			// The wrapper returns true when it has handled the button itself; otherwise the window
			// goes back, tagged with the pressed button.
			if (!_Owner.OnDialogButton(EMenuPanelDialogButton.Ok, false))
			{
				OwnerAppWindow.IUIMainApi_Back(EBackType.ByButton, EMenuPanelDialogButton.Ok);
			}

        }

		void secondCustomButton_Click()
		{
			if (!_Owner.OnDialogButton(EMenuPanelDialogButton.SecondCustomButton, false))
			{
				OwnerAppWindow.IUIMainApi_Back(EBackType.ByButton, EMenuPanelDialogButton.SecondCustomButton);
			}
        }

		void customButton_Click()
        {
            if (!_Owner.OnDialogButton(EMenuPanelDialogButton.CustomButton, false))
            {
                OwnerAppWindow.IUIMainApi_Back(EBackType.ByButton, EMenuPanelDialogButton.CustomButton);
            }
        }
        internal void backButton_Click()
        {
            // A page that cancels gets Cancel, the others Back.
            var btn = _Owner.Model.IsCancelBackButton() ? EMenuPanelDialogButton.Cancel : EMenuPanelDialogButton.Back;
            // When the wrapper does not handle it, right-options mode closes through a video panel
            // command; otherwise the window goes back with Back.
            if (!_Owner.OnDialogButton(btn, false))
            {
                if (_Owner.bRightOptionsMode)
                {
                    OwnerAppWindow.IUIMainApi_SendVideoPanelCommand(EVideoPanelsCommands.RcClose);
                }
                else
                {
                    OwnerAppWindow.IUIMainApi_Back(EBackType.ByButton, EMenuPanelDialogButton.Back);
                }
            }
        }

    }
     
}

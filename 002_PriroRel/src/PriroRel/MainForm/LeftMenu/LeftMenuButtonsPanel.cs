using System;
using System.Text;
using Xamarin.Forms;

using NoPCL;
using CPC;
using CPC.LogManager;
using CPC.Actions;
using UIC;
using UIC.AppWindows;
using CPC.Generator;
using CPC.Helpers;
using UIC.SystemDialogs;
using ProgSharedRes;
using PriroRel.MyViews.Menu;
using UIC.Helpers;
using UIC.LeftMenuPages;
using PriroRel.MyViews;
using PriroRel.MyViews.Helpers;
using UIC.UIElemetModels;
using UIC.LeftMenu;
using PriroRel.VideoPanels.SettingsOpt;
using ProgSharedRes.Generators;
using UIC.UIElemetModels.ComboBoxModels;
using UIC.UIManager;
using CPC.Managers;
using ProgramtvClient;
using PriroRel.MainForm;
using static XamProvDvbC.AdaptersEnums;
using UIC.UIElemetModels.IpModels;
using UIC.UIElemetModels.TrashCan;
using System.Security.Policy;
using UIC.UIElemetModels.PasswordModels;
using UIC.UIElemetModels.ProviderModels;
using ProvDLL;
using UIC.UIElemetModels.CSA;
using XamProvDvbC;
using UIC.UIElemetModels.TvTuningModels;
using UIC.UIElemetModels.OkBackModels;
using UIC.Managers;
using UIC.UIElemetModels.TunerModels;

using CPC.DVB;
using static ProvDLL.DvbNetProvWrappers;

using PriroRel.VideoPanels;
using PriroRel.MainForm.LeftMenu.GroupViews;
using PriroRel.MainForm.LeftMenu.GroupContainers;
using static PriroRel.MainForm.LeftMenu.LeftMenuGroupContainer;
using PriroRel.MainForm.LeftCaption;

using PriroRel.ChannelsRelations;
using PriroRel.FtvTvTuning;
using PriroRel.UIBookmarks;
using UIC.UIElemetModels.TimeZoneModels;
using PriroRel.FtvAppWindows;
using UIC.Epg;
using PriroRel.FtvTuners;
using PriroRel.FtvSystemTuning;
using UIC.UIElemetModels.LeftItem;
using UIC.LeftMenuPages.DebugMenu;
using UIC.SystemDialogs.ColumnsDialogs;
using PriroRel.VideoPanels.SettingsOpt.FilesConv;
using CPC.EnBckM.Tasks;
using PriroRel.FtvOpenTV;
using PriroRel;
using PriroRel.MainForm.LeftMenu.YesNoDialog;
using UIC.UIElemetModels.IVMediaModels;

namespace PriroRel.MainForm.LeftMenu
{
    /// <summary>
    /// Builds the OK, Back and custom dialog buttons at the bottom of a left menu page and sends
    /// their clicks to the owner.
    /// </summary>
    class LeftMenuButtonsPanel 
    {
        StackLayout _ButtonPanelView;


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

            // OnDestroy must be called to remove this handler, or the static event keeps this
            // instance alive.
            UIC.Loc.OnLocalizationChanged += Loc_OnLocalizationChanged;
        }

        void Loc_OnLocalizationChanged()
        {
            if (_BackButton != null)
                _BackButton.Text = GetBackCaption();
        }

        public void AddButtonsPanelToView(UIC.UIElemetModels.IGroup parentView, string caption = null, string customCaption = null, string custom2OrNull = null)
        {
            // All buttons are reset first so that lookups never return buttons from a previous
            // page.
            _CustomButton = null;
            _OKButton = null;
            _SecondButton = null;
            _BackButton = null;

            _ButtonPanelView = new StackLayout();
            _ButtonPanelView.Orientation = StackOrientation.Horizontal;
            _ButtonPanelView.Margin = new Thickness(0, Dimentions.VerticalDivForButtons, Dimentions.LeftRightBorder, Dimentions.LeftRightBorder);
            _ButtonPanelView.HorizontalOptions = LayoutOptions.EndAndExpand;

            parentView.AddChild(_ButtonPanelView);

            // OK is left out when the caption is NO_OK_BUTTON, and also in right-options mode on
            // the playback window when no caption is given.
            if (caption != LeftMenuPageModelContext.NO_OK_BUTTON)
            {
                if (!(_Owner.bRightOptionsMode && OwnerAppWindow.ID == MultiAppWindow.EID.WndPlaybackPanel && caption == null))
                {
                    if (caption == null) caption = CPC.Loc.g.GetString("Button_OK");
					_OKButton = CreateButton(caption, okButton_Click);
                }
            }
            // The back button is created after OK, so its caption can check whether OK exists:
            // "Cancel" when it does, "Back" when it does not.
            _BackButton = CreateButton(GetBackCaption(), backButton_Click);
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
            UIC.Loc.OnLocalizationChanged -= Loc_OnLocalizationChanged;
            _ButtonPanelView = null;
		}

		/// <summary>
		/// Buttons are added in creation order, so the order is OK, Back, custom, second.
		/// _ButtonPanelView must already exist.
		/// </summary>
		private TextButtonView CreateButton(string caption, Action proc)
        {
            var b = new TextButtonView();
			b.Text = caption;
			b._FormsMyControlHelper.Click += proc;

			b.VerticalOptions = new LayoutOptions(LayoutAlignment.Start, false);
			b.Margin = new Thickness(Dimentions.ButtonsDiv, 0, 0, 0);

            // With cyclic moving on, a Down key press is always consumed here; focus moves to the
            // window's back button on key-down.
            if(Options.bCyclicMoving)
            {
               b._FormsMyControlHelper.MyKeyPress += DownKeyPressProc;
            }

            _ButtonPanelView.Children.Add(b);

            return b;
        }



        void DownKeyPressProc(object sender, UICKeyEventArgs args, ref bool handled)
        {
            if (args.Key == MyKeycode.Down)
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
                case EMenuPanelDialogButton.Back: return _BackButton;
                case EMenuPanelDialogButton.UserDefined: return _CustomButton;
                case EMenuPanelDialogButton.SuerDefined2: return _SecondButton;
                case EMenuPanelDialogButton.OK: return _OKButton;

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
			// The default back action runs only if the owner did not handle the click.
			if (!_Owner.OnDialogButton(EMenuPanelDialogButton.OK, false))
			{
				OwnerAppWindow.IUIMainApi_Back(EBackType.ByButton, EMenuPanelDialogButton.OK);
			}

        }

		void secondCustomButton_Click()
		{
			if (!_Owner.OnDialogButton(EMenuPanelDialogButton.SuerDefined2, false))
			{
				OwnerAppWindow.IUIMainApi_Back(EBackType.ByButton, EMenuPanelDialogButton.SuerDefined2);
			}
        }

		void customButton_Click()
        {
            if (!_Owner.OnDialogButton(EMenuPanelDialogButton.UserDefined, false))
            {
                OwnerAppWindow.IUIMainApi_Back(EBackType.ByButton, EMenuPanelDialogButton.UserDefined);
            }
        }
        void backButton_Click()
        {
            // Both branches give Back, so the result does not depend on the model.
            var btn = _Owner.Model.IsCancelBackButton() ? EMenuPanelDialogButton.Back : EMenuPanelDialogButton.Back;
            if (!_Owner.OnDialogButton(btn, false))
            {
                // In right-options mode the back button closes the remote-control panel instead of
                // going back.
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

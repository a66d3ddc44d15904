/*
 * Builds and drives the Forms side of one left-menu page. CreateView gets a model from
 * LeftMenuPageModelContext.Create and lays it out either as a list-mode dialog, whose list view is
 * added once the parent has a height, or as a scrollable grid with an optional buttons panel and a
 * MenuListKeyImp for key navigation. Size-changed handlers on the parent and on the list finish
 * setup once a width is known, run the model's AfterCreateLeftPanel behind its
 * bAfterCreateLeftPanelCalled flag, and request focus unless channel search is visible. OnDestroy
 * unhooks the parent handler and nulls the model, so posted work that runs later finds null.
 */
using System;
using System.IO;
using System.Net.Sockets; 
using PriroRel.FtvAppWindows;
using PriroRel.UIElements;
using PriroRel.MyViews; 
 
using CPC.PlatformDepended;
using UIC;
using UIC.AppWindows;
using UIC.Managers;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using PriroRel.LeftMenu;
using Xamarin.Forms;

 
 

using CPC;

namespace PriroRel.MainForm.LeftMenu
{
    /// <summary>
    /// Часть логики имеет вид LeftPageForms, но относящаяся к Forms. Мягко говоря -эта часть еще требует дополнительной декомпозиции, как в андроиде. То что, что тут еще слишком много и не декомпозировано
    /// </summary>
    class UICLeftMenuFormsWrapper : IButtonsControl, ILeftMenuPageOwnerApi
    {
        /// <summary>
        /// Set in CreateView and cleared in OnDestroy, which is why posted and event code tests it.
        /// </summary>
        private LeftMenuPageModelContext _Model = null;
        /// <summary>
        /// Fixed at construction; picks the model type and whether CreateView builds a list-mode
        /// dialog or a scroll layout.
        /// </summary>
        private ELeftPanelMode _Mode;
        /// <summary>
        /// Replaced by OnUpdateOfParameter; CreateView hands the current value to the new model.
        /// </summary>
        private MenuPanelInitParams _Params = null;
        /// <summary>
        /// Group holding the page items: the caller's group for channel lists, otherwise a
        /// MyGridGroupVert over a new grid; its parent view is the one watched for size.
        /// </summary>
        private IGroup _Parent = null;  
       
        /// <summary>
        /// Made only in the scroll-layout branch, so it stays null for list-mode dialogs and
        /// FindFocus then returns false.
        /// </summary>
        protected MenuListKeyImp _MenuListKeyImp = null;

        /// <summary>
        /// Root view returned by CreateView: the grid for list-mode dialogs, the ScrollView
        /// otherwise, or the first child of the parent for channel lists.
        /// </summary>
        private View _MainLayout = null;
        /// <summary>
        /// Может не существовать для каналов
        /// </summary>
        private View _ListView = null;

      

        private LeftMenuButtonsPanel _ButtonsPanel;

        public LeftMenuPageModelContext Model { get { return _Model; } }
        public ELeftPanelMode Mode { get { return _Mode; } }

        public LeftMenuButtonsPanel ButtonsPanel { get { return _ButtonsPanel; } }   
      
        /// <summary>
        /// Passed inverted to MenuListKeyImp.
        /// </summary>
        public bool  bRightOptionsMode = false;
        /// <summary>
        /// -1 means no start item; Create may set it by ref, and AfterAddView focuses that child
        /// when it exists, e.g. 2 with five children focuses the third.
        /// </summary>
        private int _InitFocusedIndex = -1;

        internal UICLeftMenuFormsWrapper(MenuPanelInitParams p, ELeftPanelMode mode,bool bRightOptionsMode, AppWindow wnd)
        { 
            _Mode = mode;
            _Params = p;
            _ButtonsPanel = new LeftMenuButtonsPanel(this, wnd);
            this.bRightOptionsMode = bRightOptionsMode;
        }

        /// <summary>
        /// Cleared by CreateView and set by OnBeforeDestroy or OnDestroy; AfterAddView does nothing
        /// while set, and OnDestroy uses it to skip repeating cleanup.
        /// </summary>
        private bool _bBeforeDestroy;
        public View  CreateView(MyBundle state, IGroup dbgParent)
        {
            {
                _bBeforeDestroy = false;
                if(IsChannelList())
                {
                    _Parent = dbgParent;
                }
                else
                {
                    // Non-channel pages get a fresh grid wrapped as a vertical group, so each
                    // CreateView starts with an empty item parent.
                    DefaultFrameworkGrid pp = new DefaultFrameworkGrid("UICLeftMenuWrapper.g");
                    pp.VerticalOptions = LayoutOptions.FillAndExpand;
                    _Parent = new MyGridGroupVert(pp);
                }
              
                // Create gives a model for every mode; _Model is null again after OnDestroy,
                // which is why the later steps check it.
                _Model = LeftMenuPageModelContext.Create(_Mode, _Parent, null , new UIElementCreatorForms(_Parent, this, this), _Params, ref _InitFocusedIndex, _ButtonsPanel.OwnerAppWindow);
                // For list-mode dialogs the list goes in now only if the grid already has a
                // height; otherwise the size handler adds it later.
                if(LeftMenuPageModelContext.IsListModeDialog(_Mode))
                {
                    (_Parent.IGroup_GetParent() as View).VerticalOptions = LayoutOptions.FillAndExpand;
                    _MainLayout = (_Parent.IGroup_GetParent() as View);
                    if((_Parent.IGroup_GetParent() as View).Height > 0)
                    {
                        TryAddListToParentIfNeed();
                    }
                }
                else
                {
                    // Other modes scroll the grid; the right padding equals the platform scrollbar
                    // width so the bar does not cover the items.
                    ScrollView pp = new ScrollView();
                    (_Parent.IGroup_GetParent() as View).VerticalOptions = LayoutOptions.Fill;
                    pp.VerticalOptions = LayoutOptions.FillAndExpand;
                    pp.HorizontalOptions = LayoutOptions.FillAndExpand;
                    pp.Content = (_Parent.IGroup_GetParent() as View);                   
                    pp.Padding = new Thickness(0,0,FtvPlatformDepended.PlatformUI.ScrollBarWidth(), 0);
                                         
                    // Buttons are added into the same group as the items, before the key handler
                    // is built from that group.
                    AddButtonsPanelToViewIfNeed(_Model, _Parent);

                    // The key handler gets the buttons view and the model's left-to-back flag
                    // along with the item group.
                    _MenuListKeyImp = new MenuListKeyImp(_Parent, !bRightOptionsMode,false, ButtonsPanel.ButtonPanelView, _Model.IsLeftButtonToBack(), _Model.OwnerAppWindow);

                    string cancelCaption = _Model.GetCancelCaption();
                    // The Cancel text is replaced only when the model returns a non-empty caption.
                    if(!string.IsNullOrEmpty(cancelCaption))
                    {
                        SetButtonText(EMenuPanelDialogButton.Cancel, cancelCaption);
                    }
                     
                    _MainLayout = pp;

                }
                



                // The keep-screen-on request made here is cleared in OnBeforeDestroy or OnDestroy.
                if(_Model!=null && _Model.IsNoSleep())
                {
                    // The request is keyed by this wrapper, so OnBeforeDestroy and OnDestroy can
                    // turn off the same entry.
                    DisplayState.SetKeepScreenOn(this, true); 
                }
               
                // Channel lists add the list at once, use its first child as the root, and run the
                // size handler directly instead of subscribing to it.
                if(IsChannelList())
                {
                    TryAddListToParentIfNeed();
                    _MainLayout = _Parent.IGroup_GetChild(0) as View;
                    _Parent_SizeChanged(null, null);
                    return _MainLayout;// Xamarin.Forms.View в данном случае определяется как Object ???. Для того, чтобы явно указать тип.
                }
                
                (_Parent.IGroup_GetParent() as View).SizeChanged += _Parent_SizeChanged;
                // Non-channel pages finish setup from the grid's SizeChanged, which keeps firing
                // until OnDestroy unhooks it.
                return _MainLayout;
            }
        }

        /// <summary>
        /// Two phases: while no list view exists, the work is posted to the UI thread to add the
        /// list, run AfterCreateLeftPanel once and focus; once the list exists, each call finishes
        /// any pending setup and focuses the list.
        /// </summary>
        private void _Parent_SizeChanged(object sender, EventArgs e)
        {
            if (_ListView == null) // иначе повторная отработка ломает каналы, т.к. _Model.AfterCreateLeftPanel(); вызовется? а он только для входа.
            {
                Sync.UIRunAsync(() =>
                {
                    // The posted work runs later, so the model is tested again; OnDestroy may have
                    // cleared it meanwhile.
                    if (_Model != null)
                    {
                        TryAddListToParentIfNeed(); // может еще не добавится ни кнопки, ни список.

                        if (!_Model.bAfterCreateLeftPanelCalled)
                        {                                
                            _Model.AfterCreateLeftPanel();                                
                        }
                        if (_Model != null)
                        {
                            _Model.bAfterCreateLeftPanelCalled = true;
                        }

                        // Focuses the list if it was just added, otherwise the main layout, and
                        // only when the mode needs focus after create and search is hidden.
                        if (_Model != null && _Model.OwnerAppWindow.LeftMenuPanelManager != null 
                            && LeftMenuPageModelContext.IsNeedFocusAfterCreate(_Model.OwnerAppWindow, _Model.OwnerAppWindow.LeftMenuPanelManager.LeftPanelMode)
                            && ! _Model.OwnerAppWindow.ChannelSearchManager.IsSeachModeVisible()
                            )
                        { 
                            (_Model.OwnerAppWindow as AppWindowForms).FocusManager.DoAsyncRequestFocus(_ListView == null ? _MainLayout : _ListView);
                        }

                    }
                });
                return;
            }
            // Setup waits until the list has a real width.
            if (!_Model.bAfterCreateLeftPanelCalled && _ListView.Width > 0)
            {
                AfterAddView(); // загадка: всегда ли? на андроидах срабатывает _Parent.SizeChanged.
                AfterCreateLeftPanelOnce();
            }

                                                       
            SetMaxListViewHeightIfNeed();

            // Runs on every size change after the list exists, moving focus back to the list
            // unless search is visible.
            if (!_Model.OwnerAppWindow.ChannelSearchManager.IsSeachModeVisible())
            {
                (_Model.OwnerAppWindow as AppWindowForms).FocusManager.DoAsyncRequestFocus(_ListView);
            }
        }

        private void SetMaxListViewHeightIfNeed()
        {
        }

        /// <summary>
        /// Returns false with no model, when the parent already has any child, or when the model
        /// gives no list view; so repeated size events add the list only once.
        /// </summary>
        private bool TryAddListToParentIfNeed()
        {
            if (_Model == null)
            {
                return false;
            }
            if (_Parent.GetChildCount() > 0)
            {
                return false;
            }
            _ListView = (View)_Model.GetViewObjectForListMode();
            if (_ListView == null)
            {
                return false;
            }                 
                       
            _ListView.VerticalOptions = LayoutOptions.FillAndExpand;
            _ListView.HorizontalOptions = LayoutOptions.FillAndExpand;

   
            SetMaxListViewHeightIfNeed();

            // The list's own size events can finish setup when the parent's event does not.
            _ListView.SizeChanged += _ListView_SizeChanged;
	        _Parent.ClearChilds(); // это для того, чтобы заменить кнопки для настроек профилей, чтобы они появлялись по второму разу. // И Опция 1 сделано там же

            _Parent.AddStarChild(_ListView, false);
            
            return true;
        }

        /// <summary>
        /// Finishes pending setup once the list has a width, then logs a list taller than the
        /// screen; exceptions are logged and swallowed.
        /// </summary>
        private void _ListView_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (_ListView != null)
                {
                    if (!_Model.bAfterCreateLeftPanelCalled && _ListView.Width > 0)
                    {
                        AfterAddView(); // загадка: всегда ли? на андроидах срабатывает _Parent.SizeChanged. А тут почему-то нет. Опция 1
                        AfterCreateLeftPanelOnce();
                    }


                    double w = _ListView.Height;
                    // Example: screen height 800 dip logs a list of 811 but not 810; on Android
                    // the list is then capped to its parent's height.
                    if (w > _Model.OwnerAppWindow.DisplayState.ScreenHeightDip+10)
                    {
                        UILog.Log("Error! ListView too large " + (int)w);
                        if (Device.RuntimePlatform == Device.Android)
                        {
					        _ListView.HeightRequest = ( _Parent.IGroup_GetParent() as View).Height; 
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UILog.Log("ListView SizeChanged Crash! " + ex.ToString());
            }
        }

        /// <summary>
        /// Runs the model's AfterCreateLeftPanel unless it has run: AfterAddView runs it once the
        /// parent has a width.
        /// </summary>
        void AfterCreateLeftPanelOnce()
        {
            if (!_Model.bAfterCreateLeftPanelCalled)
            {
                _Model.AfterCreateLeftPanel();
                _Model.bAfterCreateLeftPanelCalled = true;
            }
        }

        /// <summary>
        /// Order: stop if destroying, fit the button widths, let list-mode dialogs wait for the
        /// list, run AfterCreateLeftPanel once the parent has a width, then place the first focus
        /// when InputTypeManager.bRcPressent is set. Exceptions are logged.
        /// </summary>
        public void AfterAddView()
        {
            if (_bBeforeDestroy)
            {
                return;
            }
            try
            {
                if (_ButtonsPanel.ButtonPanelView != null && !IsChannelList())
                {
                    // Sizes the buttons to the main layout's width; channel lists skip it.
                    PopupDialogs.PopupBaseUIElemetsDlg.UpdateButtonsWidths2(_MainLayout, _ButtonsPanel.ButtonPanelView,false, _ButtonsPanel.ButtonPanelView.Spacing);
                }

                bool listModeDIalog = LeftMenuPageModelContext.IsListModeDialog(_Mode);
                // The list's size handler calls this again after the list is added.
                if (listModeDIalog && _ListView == null)
                {
                    return ;

                }


                if (!_Model.bAfterCreateLeftPanelCalled && (_Parent.IGroup_GetParent() as View).Width > 0)
                {
                    _Model.AfterCreateLeftPanel(); // Опция 1  защита от повторения события SizeChanged. Иначе обнаружится в интернет-каналах, когда часто нажимается вход.
                    _Model.bAfterCreateLeftPanelCalled = true;
                }
                if (InputTypeManager.bRcPressent)
                {
                    if (!listModeDIalog)
                    {
                        // The index must point at an existing child of the item group.
                        if (_InitFocusedIndex >= 0 && _Parent.GetChildCount() > _InitFocusedIndex)
                        {
                            if (!_Model.OwnerAppWindow.ChannelSearchManager.IsSeachModeVisible())
                            {
                                (_Model.OwnerAppWindow as AppWindowForms).FocusManager.DoAsyncRequestFocus(_Parent.IGroup_GetChild(_InitFocusedIndex) as View); // сделано так, чтобы компилилось в винде.

                            }
                        }
                        else if (!FindFocus() && _Model.OwnerAppWindow.BackButton != null)
                        {
                            // Reached when no start index applies and the key handler has no item
                            // to select.
                            _Model.OwnerAppWindow.BackButton.FocusToBackButton(); 
                        }
                    }
                    else
                    {
                      
                        if (!_Model.OwnerAppWindow.ChannelSearchManager.IsSeachModeVisible())
                        {
                            (_Model.OwnerAppWindow as AppWindowForms).FocusManager.DoAsyncRequestFocus(_MainLayout);

                        }
                    }
                }
            }
            catch(Exception e)
            {
                UILog.Log("AfterAddView Crash! " + e.ToString());
            }            
        }

        public bool FindFocus()
        {
            // Selects item 0 and reports success; false when there is no key handler or it has no
            // items.
            if ( _MenuListKeyImp != null && _MenuListKeyImp.IBaseListKeyImpOwner_GetItemCount()>0)
            {
                _MenuListKeyImp.IBaseListKeyImpOwner_SelectItem(0);
                return true;
            }
            return false;
            
        }

        public bool IsChannelList()
        {
            // Fixed false, so CreateView, AfterAddView and TryAddListToParentIfNeed all take their
            // non-channel paths.
            return false;
        }


        public bool SendMenuPanelCommand(EMenuPanelCommands cmd)
        {
            // The model may claim any command; only then do MoveDown and MoveUp fall back to
            // jumping to the last or first item.
            if(_Model.SendMenuPanelCommand(cmd))
            {
                return true;
            }
            if (_MenuListKeyImp != null)
            {
                switch(cmd)
                {
                    case EMenuPanelCommands.MoveDown:                      
                        _MenuListKeyImp.GotoLastItem();
                        return true;
                    case EMenuPanelCommands.MoveUp:
                        _MenuListKeyImp.IBaseListKeyImpOwner_SelectItem(0);
                        return true;
                }
            }

            return false;
        }

        public bool OnDialogButton(EMenuPanelDialogButton btn,bool isHardwareKey)
        {
            try
            {
                switch (btn)
                {
                    case EMenuPanelDialogButton.Cancel:
                        return _Model.OnCancel();

                    case EMenuPanelDialogButton.CustomButton:
                        return _Model.DoCustomButton();

                    case EMenuPanelDialogButton.SecondCustomButton:
                        return _Model.DoSecondCustomButton();

                    case EMenuPanelDialogButton.Ok:
                        {
                        // Ok counts as handled only when DoSelfOK returns Succsess; any other
                        // result returns false.
                        if(_Model.DoSelfOK(isHardwareKey) == LeftMenuPageModelContext.EResult.Succsess)
                        {
                            return true;
                        }
                        return false;
                        }
                    default:
                        return false;
                }
            }
            catch(Exception e)
            {
                // A throw from the model is logged and treated as not handled.
                UILog.Log("Error OnDialogButton Crash :" + e.ToString());
                return false;
            }
        }

        public void SetButtonVisible(EMenuPanelDialogButton btn,bool visible)
        {
            _ButtonsPanel.SetButtonVisible(btn, visible);
        }

        public void SetButtonText(EMenuPanelDialogButton btn, string text)
        {
            _ButtonsPanel.SetButtonText(btn, text);
        }

        public void OnUpdateOfParameter(MenuPanelInitParams imps)
        {
            // Kept for the next CreateView and also passed to a live model.
            _Params = imps;

            if (_Model != null)
            {
                _Model.OnUpdateOfParameter(imps);
            }
        }
       
        public void OnBeforeDestroy()
        {
            // Cleared without checking whether CreateView turned it on.
            DisplayState.SetKeepScreenOn(this, false); 
            if (_Model != null)
            {
                _Model.BeforeDestroy();
            }
            _bBeforeDestroy = true;
        }

        /// <summary>
        /// Does OnBeforeDestroy's work (keep-screen-on off, the model's BeforeDestroy) when it was
        /// skipped, then releases references so a late event finds null.
        /// </summary>
        public void OnDestroy()
        {
            if (!_bBeforeDestroy)
            {
                DisplayState.SetKeepScreenOn(this, false);
                if (_Model != null)
                {
                    _Model.BeforeDestroy();
                }
                _bBeforeDestroy = true;
            }
            // Hides the on-screen keyboard when the page goes away.
            UIC.PlatformDepended.VirtKeyboard.HideKeyboardForActivity(null); // если оно видно - то возвращаемся но на предыдущий экран А оно нам там не надо

            // Removing a handler that was never added, as for channel lists, does nothing in C#.
            if (_Parent != null)
            {                
                (_Parent.IGroup_GetParent() as View).SizeChanged -= _Parent_SizeChanged;
            }

            if (_MenuListKeyImp != null)
            {
                _MenuListKeyImp.OnDestroy();
            }

            // References are dropped so posted work and late events see null; the buttons panel
            // object itself is kept after its OnDestroy.
            _Parent = null;
            _MainLayout = null;
            _ListView = null;
            _ButtonsPanel.OnDestroy();
            _Model = null;
            _MenuListKeyImp = null;
        }




        #region ILeftMenuPageOwnerApi
        public void ILeftMenuPageOwnerApi_SetFocus(int index)
        {
            // Uses the synchronous DoRequestFocus, unlike the async requests elsewhere, and skips
            // focus while search is visible.
            if(_Parent!=null && !_Model.OwnerAppWindow.ChannelSearchManager.IsSeachModeVisible())
            {
                (_Model.OwnerAppWindow as AppWindowForms).FocusManager.DoRequestFocus( (_Parent.IGroup_GetChild(index) as View)); // сделано так, чтобы компилилось в винде.
            }
        }

        public void ILeftMenuPageOwnerApi_UpdateAfterVisibleChange()
        {
            if (_Parent != null && _MenuListKeyImp != null)
            {
                // Rebuilds the key handler's view of items and buttons after the model shows or
                // hides some.
                _MenuListKeyImp.Update(_Parent, _ButtonsPanel.ButtonPanelView);                
            }
        }

        public void ILeftMenuPageOwnerApi_AddButtonsTo(LeftMenuPageModelContext context, IGroup panel)
        {
            // Lets the model place the buttons panel in a group of its choice.
            AddButtonsPanelToViewIfNeed(context, panel);
        }
       
        #endregion

        #region IPopupDialog
        public IntPtr GetParentWndForDialog()
        {
            // No native parent window is given to dialogs.
            return IntPtr.Zero;
        }
        #endregion 


        private void AddButtonsPanelToViewIfNeed(LeftMenuPageModelContext context,IGroup parent)
        {
            // The model decides; any of the three captions may be null.
            if (context.IsNeedButtons())
            { 
                _ButtonsPanel.AddButtonsPanelToView(parent, context.GetOKButtomCaptionOrNull(), context.GetCustomButtonCaptionOrNull(), context.GetSecondCustomButtomCaptionOrNull());
            }                
        }


        /// <summary>
        /// Stores state in Application.Current.Properties, one app-wide dictionary keyed by name,
        /// so equal names from any bundle overwrite each other. Getters return defValue when the
        /// key is missing, and cast the stored object directly, so PutInt("a", 1) followed by
        /// GetString("a", "") throws InvalidCastException.
        /// </summary>
        public class MyBundleForms : MyBundle
        {
            public MyBundleForms()
            {
            }

            public override void PutString(string name, string value)
            {
                Application.Current.Properties[name] = value;
            }

            public override string GetString(string name, string defValue)
            {
                object obj = "";
                if (!Application.Current.Properties.TryGetValue(name, out obj))
                {
                    return defValue;
                }
                return (string)obj;
            }

            public override void PutBoolean(string name, bool value)
            {
                Application.Current.Properties[name] = value;
            }

            public override bool GetBoolean(string name, bool defValue)
            {
                object obj = "";
                if (!Application.Current.Properties.TryGetValue(name, out obj))
                {
                    return defValue;
                }
                return (bool)obj;
            }

            public override void PutInt(string name, int value)
            {
                Application.Current.Properties[name] = value;
            }

            public override int GetInt(string name, int defValue)
            {
                object obj = "";
                if (!Application.Current.Properties.TryGetValue(name, out obj))
                {
                    return defValue;
                }
                return (int)obj;
            }
        }
    }
}

using System;

using System.Net.Sockets; 
using PriroRel.FtvAppWindows;
using PriroRel.UIElements;
using PriroRel.MyViews;

using CPC.PlatformDepended;
using UIC;
using UIC.AppWindows;
using MultiAppWindow = UIC.AppWindows.MultiAppWindow;
using UIC.Managers;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using PriroRel.Code;
using PriroRel.MainWindowModels;

 

 

using Xamarin.Forms;
using System.Windows;

using CPC;

namespace PriroRel.MainForm.LeftMenu
{
    /// <summary>
    /// Manages the slide-in left panel: creates and replaces the page view, and handles the show
    /// and hide animations and the caption model.
    /// </summary>
    class LeftMenuPanelManagerForms : LeftMenuPanelManager
    {
        private AppWindowForms _FtvAppWindow;
        protected Grid _CustomElementsPlaceStackLayout; 
                
        protected MyGridGroupVert _LeftPanelMenuPlace;      
        private View _MenuPanelView;

        public LeftMenuPanelManagerForms(AppWindowForms a)
            : base(a)
        {
            _FtvAppWindow = a;
            _CustomElementsPlaceStackLayout = a.FtvPanelsLayout._LeftPanelMenuPlace;
	        _LeftPanelMenuPlace = new MyGridGroupVert(_CustomElementsPlaceStackLayout);
        }


        /// <summary>
        /// The caption model is destroyed before the base manager tears down.
        /// </summary>
        public override void OnDestroy()
        {
            RaiseDestroyForLeftTopAndSearch();
            base.OnDestroy();
        }

        /// <summary>
        /// Вовзращает true если конкретные элементы списка (item) получили фокус.
        /// Пока  - метод просто выполняет private  _MenuPanel.FindFocus() если _MenuPanel существует и не null
        /// Если еще нужна фокусировка на менюшке -а не её отдельных элементах - написать ее.
        /// </summary>
        /// <returns></returns>
        public bool  FindFocus()
        {
            if(_MenuPanel == null)
            {
                return false;
            }

            if ((_MenuPanel as LeftPageForms).FindFocus())
            {
                return true;                  
            }             
            return false;
        }


        private View GetMenuPanel()
        {
            if (_LeftPanelMenuPlace.GetChildCount() <= 0)
            {
                return null;
            }
            return _LeftPanelMenuPlace.IGroup_GetChild(0) as View;
        }
      

        /// <summary>
        /// Актуально для MenuTop для списка каналов должо пересохранить список.
        /// То есть если кликнуть на другой элемент списка - то все как есть становится неактуально
        /// Однако кэш каналов по id - все равно внутри MenuTop есть.
        /// То-есть - если профиль 1-е нельзя пересоздавать - то почему можно 2й пересоздавать? И почему нельзя пересоздавать профиль, а можно - список каналов
        /// 
        /// </summary>
        public override void UpdateMenuPanelView()
        {
            if (_MenuPanel == null)
            {
                return;
            }

            if (GetMenuPanel() == null)
            {
                return;
            }
            if (_MenuPanel != null)
            {
                _MenuPanel.OnBeforeDestroy();
                _MenuPanel.OnDestroy();
            }
            CreateAndSetMenuPanelView();
            if (OwnerAppWindow.LeftMenuPanelCaptionModel != null)
            {
                OwnerAppWindow.LeftMenuPanelCaptionModel.UpdateState2(this._LeftPanelMode, OwnerAppWindow.IUIMainApi_VideoPanel_GetMode());
            }
        }

        /// <summary>
        /// Pauses the panel layout calculation while the old children are swapped for the new view,
        /// so layout is not recalculated halfway through.
        /// </summary>
        private void CreateAndSetMenuPanelView()
        {
            LeftPageForms leftPage = (_MenuPanel as LeftPageForms);
            if (leftPage == null)
            {
                return;
            }
            // IsChannelList always returns false here, so the else branch is the one that runs.
            if (leftPage.IsChannelList())
            {
                OwnerAppWindow.PanelsLayout.StopLayoutCalculation(); // остальное-  в LeftPanelMenuCaptionForms.

                _LeftPanelMenuPlace.ClearChilds();

                _MenuPanelView = leftPage.CreateView(_InstanceState, _LeftPanelMenuPlace);
                _MenuPanelView.VerticalOptions = LayoutOptions.FillAndExpand;
                _MenuPanelView.HorizontalOptions = LayoutOptions.FillAndExpand;

                OwnerAppWindow.PanelsLayout.ResumeLayoutCalculation();
            }
            else
            {
                _MenuPanelView = leftPage.CreateView(_InstanceState, _LeftPanelMenuPlace);

                if (_MenuPanelView != null)
                {
                    OwnerAppWindow.PanelsLayout.StopLayoutCalculation(); // остальное-  в LeftPanelMenuCaptionForms.

                    _MenuPanelView.VerticalOptions = LayoutOptions.FillAndExpand;
                    _MenuPanelView.HorizontalOptions = LayoutOptions.FillAndExpand;

                    _LeftPanelMenuPlace.ClearChilds();

                    OwnerAppWindow.PanelsLayout.ResumeLayoutCalculation();

                    // The view is added after layout resumes, and AfterAddView is called only once
                    // the view is in the tree.
                    _LeftPanelMenuPlace.AddStarChild(_MenuPanelView, false);
                    _MenuPanel.AfterAddView();


                }
            }

            SetMenuCaption(_MenuPanel.GetCaption());
        }

        
        /// <summary>
        /// Используется для установки как "Null" (тогда значение игнорируется), так и для определиться панелью.
        /// Раньше это был метод было _MenuPanel = panel - но добавился OnDestroy обратной анимаци. Если есть анимация , то вконце идет RestoreParentViewAfterHide - если ему в родителя попадет панель - то она случайно удалится там. Отсюда идея: панель удлаляется только здесь.
        /// </summary>
        /// <param name="panel"></param>
        protected override void DoSetMenuPanel(UicBaseLeftPage panel)
        {          
            lock (this)
            {
                // True only when the panel goes from absent to present or back.
                bool changeVisibility = (_MenuPanel != null) != (panel != null);

                var oldMenuPanelView = GetMenuPanel();
                var oldPanel = _MenuPanel; /// Сохранили старую. Позже ее надо будет уничтожить.

                if (oldMenuPanelView != null && _MenuPanel != null)
                {
                    (OwnerAppWindow as AppWindowForms).FocusManager.OnRemovedFocusedView(_CustomElementsPlaceStackLayout, false);
                    _MenuPanel.ContainerOnDestroy();                   
                     
                    // Must come right after ContainerOnDestroy and before anything else, or
                    // invalidation problems follow.
                    _MenuPanel.OnBeforeDestroy(); // важно вызвать сразу после первого , до второго, иначе возникнут проблемы инвалидации
                }
                if (changeVisibility && OwnerAppWindow.OSD != null)
                {
                    OwnerAppWindow.OSD.OnLeftMenuVisibleChanged(panel != null);
                }

                if (_MenuPanel != null)
                {
                    RaiseDestroyForLeftTopAndSearch();
                }

                _MenuPanel = panel;

                if (panel != null)
                {

                     // Only the Main and ControlAndVideo windows get a caption model.
                     if (OwnerAppWindow.ID == MultiAppWindow.EID.MAIN_WINDOW || OwnerAppWindow.ID == MultiAppWindow.EID.ControlAndVideo)
                     {
                        var panelsLayout = (OwnerAppWindow.PanelsLayout as PanelsLayoutManagerForms);
                        LeftPanelMenuCaptionForms captionModel = new LeftPanelMenuCaptionForms(OwnerAppWindow
						                                                            , false
						                                                            ,null
                                                                                    , panelsLayout.LeftTopCaptionLayout
                                                                                    , OwnerAppWindow);
                        OwnerAppWindow.LeftMenuPanelCaptionModel = captionModel;
                        OwnerAppWindow.LeftMenuPanelCaptionModel.OnResume();
                    }

                    CreateAndSetMenuPanelView();                    
                }
                else
                {
                    _MenuPanelView = null;
                    // Clearing is posted to the UI thread so it can also be called from the
                    // animation callback.
                    Sync.UIRunAsync(() =>
                    {
                        _LeftPanelMenuPlace.ClearChilds();
                    });
                }

                if (oldPanel != null)
                {
                    oldPanel.OnDestroy(); // он только тогда не null - когда были анимации  в DoHideWithAnimation. А тут удаление которое сделано после выполнения анимаций.
                }

                StackLayout panelContainer = (OwnerAppWindow.PanelsLayout as PanelsLayoutManagerForms)._LeftPanel;
                if (panelContainer != null)
                {
                    // Hiding the container when there is no page keeps its border from showing.
                    panelContainer.IsVisible = panel != null; // чтобы не было бордюрчика панели.                    
                }
            }
        }

        private void RaiseDestroyForLeftTopAndSearch()
        {
            if (OwnerAppWindow.LeftMenuPanelCaptionModel != null)
            {
                OwnerAppWindow.LeftMenuPanelCaptionModel.OnDestroy();
                OwnerAppWindow.LeftMenuPanelCaptionModel = null;
            }

           
        }

        /// <summary>
        /// After the hide animation finishes, it clears the page and restores the parent view.
        /// Errors in that callback are ignored.
        /// </summary>
        protected override void DoHideWithAnimation(MenuPanelInitParams imps)
        {
            GradientStackLayout2 panel = (OwnerAppWindow.PanelsLayout as PanelsLayoutManagerForms)._LeftPanel;

            // A mode without a page (the OSD, ChannelTop) has nothing to animate.
            if (!(_MenuPanel is LeftPageForms)) { DoSetMenuPanel(null); return; }
            (_MenuPanel as LeftPageForms).ViewContainer = new ViewContainer(panel.Root2);

            AnimationManagerForms._m.Do((_MenuPanel as LeftPageForms).ViewContainer,GetAnimationDirection(),
                                            AnimationManager.EAction.Hide,
                                            imps != null ? imps.AnimationEffect : AnimationManager.EEffect.None,
                                            (object sender, EventArgs args) => 
                                            {
                                                try
                                                {
                                                    // The menu may have opened again while it hid.
                                                    if (!IsMenuShown)
                                                        DoSetMenuPanel(null);
                                                    AnimationManagerForms.RestoreParentViewAfterHide2(panel.Root2);
                                                }
                                                catch
                                                {
                                                }
                                            });            
        }

        protected override void DoAnimationBeforeShow(bool fade)
        {
            View rootView = (OwnerAppWindow.PanelsLayout as PanelsLayoutManagerForms)._LeftPanel.Root2;
            AnimationManagerForms._m.HideBeforeDo(OwnerAppWindow, rootView ,GetAnimationDirection(),
                                                                                                  fade ? AnimationManager.EEffect.Fade : AnimationManager.EEffect.None);
        }

        protected override void DoAnimationAfterShow(bool fade)
        {
          
            GradientStackLayout2 panel = (OwnerAppWindow.PanelsLayout as PanelsLayoutManagerForms)._LeftPanel;

            (_MenuPanel as LeftPageForms).ViewContainer = new ViewContainer(panel.Root2);

 
            AnimationManagerForms._m.Do((_MenuPanel as LeftPageForms).ViewContainer,GetAnimationDirection(),
                                            AnimationManager.EAction.Show,
                                            fade ? AnimationManager.EEffect.Fade : AnimationManager.EEffect.None,
                                            (object sender, EventArgs args) => 
                                            {
                                                if (_MenuPanel != null)
                                                {
                                                    // Subscriptions are made only after the panel is
                                                    // fully shown, because each show creates a new
                                                    // adapter.
                                                    _MenuPanel.OnAfterShowAnimation(); // подписка аннимаций только после полного появления. Проблема - например - в каждом появлении панели создается новый адаптер.
                                                }
                                            });           
        }


        public override void AfterRefreshChannelList()
        {
            // for focus after reset //NOT NEED for forms
        }

        protected override void CreateAndSetPanel(ELeftPanelMode mode, MenuPanelInitParams imps)
        {
                // ChannelTop gets no page, so this works like hiding the panel.
                DoSetMenuPanel(mode == ELeftPanelMode.ChannelTop ? null : new LeftPageForms(imps, mode, OwnerAppWindow));
        }



        public void ApplySafeArea() 
		{
            _FtvAppWindow.FtvPanelsLayout._LeftPanel.Padding = FTVDisplayState.MenuSafeAreaPadding;          
        }

    }
}

/*
 * Left-menu page that forwards lifecycle, focus, button, command and channel-list calls to one
 * UICLeftMenuFormsWrapper made in its constructor. The wrapper's model exists only between its
 * CreateView and OnDestroy, so most model-based calls here first test it for null. ViewContainer
 * is set by the panel manager's hide and show animations, not at CreateView time, so
 * ContainerOnDestroy accepts it being null.
 */
using System.Net.Sockets; 
using PriroRel.FtvAppWindows;
using PriroRel.UIElements;
using PriroRel.MyViews;
using ProgSharedRes; // для доступа к ресурсам из ресурс-файла!

using CPC.PlatformDepended;
using UIC;
using UIC.AppWindows;
using UIC.Managers;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using Xamarin.Forms;



using CPC;
 
namespace PriroRel.MainForm.LeftMenu
{
    class LeftPageForms : UicBaseLeftPage
	{
        /// <summary>
        /// Нададим при создании панели анимацией. Потому на момент создания CreateView - еще нет.
        /// </summary> 
        public ViewContainer ViewContainer = null;
        /// <summary>
        /// Holds the page's model, views, buttons panel and key handler for the page's whole life.
        /// </summary>
        private UICLeftMenuFormsWrapper _UICLeftMenuFormsWrapper;


        public LeftPageForms(MenuPanelInitParams imps, ELeftPanelMode mode, AppWindow  wnd)
        {
            // Passes false for bRightOptionsMode, so the wrapper's MenuListKeyImp later gets true
            // as its second argument.
            _UICLeftMenuFormsWrapper = new UICLeftMenuFormsWrapper(imps, mode, false, wnd); 
		}

        public View CreateView(MyBundle state, IGroup dbgParent)
        {
            // Each call builds a new model and layout; dbgParent becomes the item parent only when
            // IsChannelList is true, otherwise the wrapper makes its own grid.
            return _UICLeftMenuFormsWrapper.CreateView(state, dbgParent);
        }

        public override void OnBeforeDestroy()
        {
            // Turns keep-screen-on off and runs the model's BeforeDestroy; the wrapper's OnDestroy
            // repeats that only when this step was skipped.
            _UICLeftMenuFormsWrapper.OnBeforeDestroy();
        }

        public override void OnDestroy()
        {
            _UICLeftMenuFormsWrapper.OnDestroy();
        }

        public override void AfterAddView()
        {
            _UICLeftMenuFormsWrapper.AfterAddView();
        }
 
        override protected bool OnDialogButton(EMenuPanelDialogButton btn, bool isHardwareKey)
        {
            // A throw in the model's button handler is logged and reported as false.
            return _UICLeftMenuFormsWrapper.OnDialogButton(btn, isHardwareKey);
        }
      
        public bool FindFocus()
        {
            // True only when the key handler exists and has items, after it selects item 0.
            return _UICLeftMenuFormsWrapper.FindFocus();
        }

        public bool IsChannelList()
        { 
            return _UICLeftMenuFormsWrapper.IsChannelList();
        }

        public override void ContainerOnDestroy()
        {
            // Null until DoHideWithAnimation or DoAnimationAfterShow assigns a container.
            if(ViewContainer!=null)
            {
                ViewContainer.OnDestroy();
            }
        }

        public override bool SendMenuPanelCommand(EMenuPanelCommands cmd)
        {
            // The model gets the command first; otherwise MoveDown jumps to the last item and
            // MoveUp to the first.
            return _UICLeftMenuFormsWrapper.SendMenuPanelCommand(cmd);
        }

        public override string GetCaption()
        {
            return _UICLeftMenuFormsWrapper.Model.GetCaption();
        }

        protected override bool IsCancelBackButton()
        {
            // With no model the back button is not cancelled.
            return _UICLeftMenuFormsWrapper.Model!=null && _UICLeftMenuFormsWrapper.Model.IsCancelBackButton();
        }
         
        public override ChList.Node GetCurrentNodeIfChannelList()
        {
            if( _UICLeftMenuFormsWrapper.Model == null)
            {
                return null;
            }
            return _UICLeftMenuFormsWrapper.Model.GetCurrentNodeIfChannelList();
        }

        public override void UpdateNodeIfChannelList(ChList.Node node)
        {
            if (_UICLeftMenuFormsWrapper.Model != null)
            {
                _UICLeftMenuFormsWrapper.Model.UpdateNodeIfChannelList(node);
            }
        }

        public override void OnSaveInstanceState(MyBundle state)
        {
            if (_UICLeftMenuFormsWrapper.Model != null)
            {
                _UICLeftMenuFormsWrapper.Model.OnSaveInstanceState(state);
            }
        }

        public override void OnUpdateOfParameter(MenuPanelInitParams imps)
        {
            _UICLeftMenuFormsWrapper.OnUpdateOfParameter(imps);
        }

        public override  bool OnMenuButton()
        {
            // The model gets first refusal; the base handling runs when the model is absent or
            // returns false.
            if(_UICLeftMenuFormsWrapper.Model!=null && _UICLeftMenuFormsWrapper.Model.OnMenuButton())
            { 
                return true ;
            }  
            return base.OnMenuButton();
        }

        public override void OnVideoPanelChanged(EVideoPanelMode mode, ChList.Node node)
        {
            if (_UICLeftMenuFormsWrapper.Model != null)
            {
                _UICLeftMenuFormsWrapper.Model.OnVideoPanelChanged(mode, node);
            }
        }
    }
}

using ChList;
using UIC.AppWindows;

namespace UIC.LeftMenuPages
{
    /// <summary>
    /// Values a page keeps for the page shown after it.
    /// </summary>
    public abstract class MyBundle
    {
        public abstract void PutString(string name, string value);
        public abstract string GetString(string name, string defValue);
        public abstract void PutBoolean(string name, bool value);
        public abstract bool GetBoolean(string name, bool defValue);
        public abstract void PutInt(string name, int value);
        public abstract int GetInt(string name, int defValue);
    }

    /// <summary>
    /// A page of the left menu as its manager sees it: its life, caption, commands and dialog
    /// buttons.
    /// </summary>
    public abstract class UicBaseLeftPage
    {
        public virtual void OnBeforeDestroy() { }
        public virtual void OnDestroy() { }
        public virtual void AfterAddView() { }
        /// <summary>
        /// The page's views left the window.
        /// </summary>
        public virtual void ContainerOnDestroy() { }
        /// <summary>
        /// The show animation ended.
        /// </summary>
        public virtual void OnAfterShowAnimation() { }
        public abstract string GetCaption();
        public abstract bool SendMenuPanelCommand(EMenuPanelCommands cmd);
        /// <summary>
        /// True when the page took the button.
        /// </summary>
        protected abstract bool OnDialogButton(EMenuPanelDialogButton btn, bool isHardwareKey);
        /// <summary>
        /// The back button cancels the page's changes.
        /// </summary>
        protected abstract bool IsCancelBackButton();
        public abstract Node GetCurrentNodeIfChannelList();
        public abstract void UpdateNodeIfChannelList(Node node);
        public abstract void OnSaveInstanceState(MyBundle state);
        public abstract void OnUpdateOfParameter(MenuPanelInitParams imps);
        public abstract void OnVideoPanelChanged(EVideoPanelMode mode, Node node);

        /// <summary>
        /// A hardware Back: a page that cancels gets Cancel, the others Back.
        /// </summary>
        public bool DoBackButton(bool isHardwareKey)
        {
            return OnDialogButton(IsCancelBackButton() ? EMenuPanelDialogButton.Cancel : EMenuPanelDialogButton.Back, isHardwareKey);
        }

        /// <summary>
        /// The Menu key on a page that does not take it closes the menu.
        /// </summary>
        public virtual bool OnMenuButton()
        {
            return false;
        }
    }
}

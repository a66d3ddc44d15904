namespace UIC.Layouts
{
    /// <summary>
    /// The guide panel's commands that its toolbars give.
    /// </summary>
    public interface IEpgPanelCommands
    {
        void IEpgPanelCommands_Menu();
    }
}

namespace PritaNix.Controls.Dialogs.AbMessageBox.Interfaces
{
    /// <summary>
    /// A custom message box content with its own buttons. AbMessageBox closes the box with the
    /// result the content reports through ButtonClicked, and shows no buttons of its own.
    /// </summary>
    public interface IAbMessageBoxResultCommand
    {
        event ButtonClicked ButtonClicked;
    }
}

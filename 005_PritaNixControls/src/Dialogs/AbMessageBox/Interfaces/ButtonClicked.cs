namespace PritaNix.Controls.Dialogs.AbMessageBox.Interfaces
{
    /// <summary>
    /// Raised by a custom message box content when one of its own buttons is clicked.
    /// </summary>
    public delegate void ButtonClicked(object sender, MessageBoxResultArgs args);
}

using System.Windows;

namespace PritaNix.Controls.Dialogs.AbMessageBox
{
    /// <summary>
    /// Called with the clicked result when a message box closes.
    /// </summary>
    /// <param name="result">The result of the message box.</param>
    public delegate void ReadyFunc(MessageBoxResult result);
}

using System;
using System.Windows;

namespace PritaNix.Controls.Dialogs.AbMessageBox.Interfaces
{
    /// <summary>
    /// Carries the result chosen inside a custom message box content.
    /// </summary>
    public class MessageBoxResultArgs : EventArgs
    {
        public MessageBoxResult Result { get; }

        public MessageBoxResultArgs(MessageBoxResult result)
        {
            Result = result;
        }
    }
}

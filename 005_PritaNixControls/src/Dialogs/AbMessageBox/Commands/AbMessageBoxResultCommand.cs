using System;
using System.Windows;
using System.Windows.Input;

namespace PritaNix.Controls.Dialogs.AbMessageBox.Commands
{
    /// <summary>
    /// Command of the message box buttons. The command parameter is the clicked MessageBoxResult,
    /// which is handed to the action.
    /// </summary>
    public class AbMessageBoxResultCommand : ICommand
    {
        private readonly Action<MessageBoxResult> _action;

        public event EventHandler CanExecuteChanged;

        public AbMessageBoxResultCommand(Action<MessageBoxResult> action)
        {
            _action = action;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action?.Invoke((MessageBoxResult)parameter);
        }
    }
}

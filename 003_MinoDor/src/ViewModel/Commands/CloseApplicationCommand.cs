using System;
using System.Windows;
using System.Windows.Input;

namespace MinoDor.ViewModel.Commands
{
    /// <summary>
    /// Closes the application through its main window, so the closing handlers (window placement, tip
    /// screen) run as on any other close.
    /// </summary>
    public class CloseApplicationCommand : ICommand
    {
        /// <summary>
        /// Close the main window
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            Application.Current?.MainWindow?.Close();
        }

        /// <summary>
        /// determines if this command can be executed
        /// </summary>
        /// <param name="parameter"></param>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}

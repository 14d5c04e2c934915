using System;
using System.Windows;
using System.Windows.Input;
using AlbeLix.Extensions;
using AlbeLix.Helper;

namespace MinoDor.ViewModel.Commands
{
    /// <summary>
    /// Brings the main window of the running application to the front; SingleInstance executes it from
    /// a thread pool thread when another instance was started.
    /// </summary>
    public class ShowApplicationCommand : ICommand
    {
        /// <summary>
        /// Show the main window on the GUI thread
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            ViewHelper.ExecuteOnGuiThread(() => Application.Current?.MainWindow?.BringToFront());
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

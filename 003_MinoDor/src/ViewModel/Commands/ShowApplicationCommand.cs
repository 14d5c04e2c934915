using System;
using System.Windows;
using System.Windows.Input;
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
        /// Restores a minimized main window, shows a hidden one and activates it.
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            ViewHelper.ExecuteOnGuiThread(() =>
            {
                var window = Application.Current?.MainWindow;
                if (window == null)
                {
                    return;
                }

                if (!window.IsVisible)
                {
                    window.Show();
                }

                if (window.WindowState == WindowState.Minimized)
                {
                    window.WindowState = WindowState.Normal;
                }

                window.Activate();
                // Topmost on and off lifts the window above others even when Windows refuses to activate it.
                window.Topmost = true;
                window.Topmost = false;
                window.Focus();
            });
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

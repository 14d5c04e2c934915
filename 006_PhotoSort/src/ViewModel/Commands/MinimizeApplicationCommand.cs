using System;
using System.Windows;
using System.Windows.Input;

namespace PhotoSort.ViewModel.Commands
{
  public class MinimizeApplicationCommand : ICommand
  {
    /// <summary>
    /// Minimize the application
    /// </summary>
    /// <param name="parameter"></param>
    public void Execute(object parameter)
    {
      // Raising CanExecuteChanged after minimizing lets bound controls disable themselves, since
      // CanExecute is false while minimized. A restore from the taskbar happens outside this
      // command, so every later change of the window state raises it as well.
      Application.Current.MainWindow.StateChanged -= MainWindowStateChanged;
      Application.Current.MainWindow.StateChanged += MainWindowStateChanged;
      Application.Current.MainWindow.WindowState = WindowState.Minimized;
      CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    private void MainWindowStateChanged(object sender, EventArgs e)
    {
      CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// determines if this command can be executed
    /// </summary>
    /// <param name="parameter"></param>
    public bool CanExecute(object parameter)
    {
      // Reads the state on every query, so a change made outside this command shows only after
      // CanExecuteChanged is raised.
      return Application.Current.MainWindow.WindowState != WindowState.Minimized;
    }

    public event EventHandler CanExecuteChanged;
  }
}

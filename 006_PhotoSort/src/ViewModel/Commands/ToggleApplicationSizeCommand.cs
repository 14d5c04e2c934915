using System;
using System.Windows;
using System.Windows.Input;

namespace PhotoSort.ViewModel.Commands
{
    /// <summary>
    /// Toggle the size of the application
    /// </summary>
  public class ToggleApplicationSizeCommand : ICommand
  {
    /// <summary>
    /// Toggle the size of the window
    /// </summary>
    /// <param name="parameter"></param>
    public void Execute(object parameter)
    {
      // Any state other than Maximized, minimized included, goes to Maximized; only Maximized goes
      // back to Normal.
      Application.Current.MainWindow.WindowState = Application.Current.MainWindow.WindowState == WindowState.Maximized
        ? WindowState.Normal
        : WindowState.Maximized;

      // CanExecute is always true, so raising this only makes bound controls query it again.
      CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Determines if this command can be executed
    /// </summary>
    /// <param name="parameter"></param>
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public event EventHandler CanExecuteChanged;
  }
}

using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PhotoSort.Tasks.Commands
{
    /// <summary>
    /// Command for a task that awaits popups or long work (import, export, album and category
    /// dialogs); it cannot be run again while its task is still running.
    /// </summary>
    public class AsyncCommand : ICommand
    {
        private readonly Func<object, Task> execute;
        private bool isExecuting;

        public event EventHandler CanExecuteChanged;

        public AsyncCommand(Func<object, Task> execute)
        {
            this.execute = execute;
        }

        public bool CanExecute(object parameter)
        {
            return !isExecuting;
        }

        public async void Execute(object parameter)
        {
            isExecuting = true;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            try
            {
                await execute(parameter);
            }
            finally
            {
                isExecuting = false;
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

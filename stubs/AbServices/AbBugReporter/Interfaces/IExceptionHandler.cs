// Stand-in for the maker's bug reporter library (AbBugReporter), which no registry serves.
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace AbBugReporter.Interfaces
{
    /// <summary>
    /// Handles the exceptions no code caught, one handler per source.
    /// </summary>
    public interface IExceptionHandler
    {
        /// <summary>Exception on the GUI thread (Application.DispatcherUnhandledException).</summary>
        void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e);

        /// <summary>Exception on any thread (AppDomain.UnhandledException).</summary>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e);

        /// <summary>Any exception when thrown (AppDomain.FirstChanceException).</summary>
        void CurrentDomainOnFirstChanceException(object sender, FirstChanceExceptionEventArgs e);

        /// <summary>Exception on a Windows Forms thread (Application.ThreadException).</summary>
        void Application_ThreadException(object sender, ThreadExceptionEventArgs e);

        /// <summary>Exception of a task nobody awaited (TaskScheduler.UnobservedTaskException).</summary>
        void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e);
    }
}

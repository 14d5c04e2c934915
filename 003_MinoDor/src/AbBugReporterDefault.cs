using System;
using System.Threading.Tasks;
using System.Windows;
using AbBugReporter.Interfaces;
using AbBugReporterDefault;
using MinoDor.Model;

namespace AbBugReporterDefault
{
    /// <summary>
    /// Shows the bug reporter for an exception that no code handled.
    /// </summary>
    public delegate void ShowBugReporter(Exception exception);
}

namespace MinoDor
{
    /// <summary>
    /// Wires the unhandled exception events of the application to an exception handler.
    /// </summary>
    public static class AbBugReporterDefault
    {
        /// <summary>
        /// Hands exceptions of the GUI thread, of other threads, first-chance exceptions and unobserved
        /// task exceptions to the handler.
        /// </summary>
        public static void SetupExceptionHandling(Application application, IExceptionHandler handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }

            if (application != null)
            {
                application.DispatcherUnhandledException += handler.Dispatcher_UnhandledException;
            }

            AppDomain.CurrentDomain.UnhandledException += handler.CurrentDomain_UnhandledException;
            AppDomain.CurrentDomain.FirstChanceException += handler.CurrentDomainOnFirstChanceException;
            TaskScheduler.UnobservedTaskException += handler.TaskScheduler_UnobservedTaskException;
        }

        /// <summary>
        /// The handler that shows the bug reporter through the given action.
        /// </summary>
        public static IExceptionHandler GetDefaultExceptionHandler(ShowBugReporter action)
        {
            return new DefaultExceptionHandler(action);
        }
    }
}

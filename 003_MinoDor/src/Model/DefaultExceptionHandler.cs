/*
 * Routes unhandled exceptions from the WPF dispatcher, the app domain, thread exceptions and
 * unobserved tasks to a ShowBugReporter delegate. First-chance exceptions are only logged at debug
 * level. The delegate is required and the logger is optional.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using AbBugReporter.Interfaces;
using AbBugReporterDefault;
using CytaLin.Commons.Interfaces;

namespace MinoDor.Model
{
    /// <summary>
    /// Handler for unhandled exceptions.
    /// </summary>
    internal class DefaultExceptionHandler : IExceptionHandler
    {
        private readonly ShowBugReporter _action;
        public ICytaLin Logger { get; set; }

        public DefaultExceptionHandler(ShowBugReporter action, ICytaLin logger = null)
        {
            _action = action;
            Logger = logger;
            // A null delegate throws ArgumentNullException, so every handler below can invoke
            // _action without a check.
            if (action == null)
                throw new ArgumentNullException("action", "No ShowBugReporter delegate provided");
        }

        #region Implementation of IExceptionHandler

        public void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the event handled keeps WPF from ending the application after the report is
            // shown.
            e.Handled = true;
            _action.Invoke(e.Exception);
        }

        public void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = (Exception) e.ExceptionObject;
            // The reporter is called synchronously on the UI dispatcher, because this event can
            // arrive on any thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                _action.Invoke(ex);
            });
        }

        public void CurrentDomainOnFirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            Logger?.Debug(e.Exception);
        }

        public void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            _action.Invoke(e.Exception);
        }

        public void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            e.SetObserved();
            // SetObserved keeps the task exception from being rethrown later. Handle then calls
            // the reporter once per inner exception and returns true for each, so an
            // AggregateException holding two failures calls it twice.
            e.Exception.Handle(ex =>
            {
                _action.Invoke(ex);
                return true;
            });
        }

        #endregion
    }
}

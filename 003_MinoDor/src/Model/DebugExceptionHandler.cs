/*
 * Implements every exception hook of the bug-reporter interface by passing the event to one
 * routine that pauses in the debugger. None of the five hooks marks an exception handled or
 * observed. One of them is the first-chance hook, so the break happens for every thrown exception,
 * including ones that are caught later.
 */
using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using AbBugReporter.Interfaces;

namespace MinoDor.Model
{
    public class DebugExceptionHandler : IExceptionHandler
    {
        /// <inheritdoc />
        public void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            BreakOnException(sender, e);
        }

        /// <inheritdoc />
        public void CurrentDomainOnFirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            BreakOnException(sender, e);
        }

        /// <inheritdoc />
        public void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            BreakOnException(sender, e);
        }

        /// <inheritdoc />
        public void Dispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            BreakOnException(sender, e);
        }

        /// <inheritdoc />
        public void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            BreakOnException(sender, e);
        }

        /// <summary>
        /// Each type check pulls the exception out of one of four event-argument types into a
        /// local. ThreadExceptionEventArgs from the thread hook matches none of them and goes
        /// straight to the break.
        /// </summary>
        private void BreakOnException(object sender, EventArgs e)
        {
            // a nice way to check something...
            if (e is DispatcherUnhandledExceptionEventArgs)
            {
                var exceptionEventArg = e as DispatcherUnhandledExceptionEventArgs;
                var exception = exceptionEventArg.Exception;
            }
            if (e is UnobservedTaskExceptionEventArgs)
            {
                var exceptionEventArg = e as UnobservedTaskExceptionEventArgs;
                var exception = exceptionEventArg.Exception;
            }
            if (e is FirstChanceExceptionEventArgs)
            {
                var exceptionEventArg = e as FirstChanceExceptionEventArgs;
                var exception = exceptionEventArg.Exception;
            }
            if (e is UnhandledExceptionEventArgs)
            {
                var exceptionEventArg = e as UnhandledExceptionEventArgs;
                var exception = exceptionEventArg.ExceptionObject;
            }

            // Debugger.Break stops here when a debugger is attached, whichever hook fired.
            Debugger.Break();
        }
    }
}

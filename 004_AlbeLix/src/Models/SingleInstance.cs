using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace AlbeLix.Models
{
    /// <summary>
    /// https://stackoverflow.com/questions/138331/how-to-enforce-a-single-instance-of-a-wpf-application
    /// </summary>
    public static class SingleInstance
    {
        /// <summary>
        /// Shared by every Register call, so a later call replaces the parameter passed to earlier
        /// commands.
        /// </summary>
        private static object _commandParameter;

        public static bool Register(string name, ICommand command, object commandParameter)
        {
            _commandParameter = commandParameter;
            bool createdNew = false;
            EventWaitHandle eventWaitHandle = null;

            //read more: https://stackoverflow.com/questions/229565/what-is-a-good-pattern-for-using-a-global-mutex-in-c?rq=1
            try
            {
                // This succeeds only if another process already created the named event; any
                // failure is taken to mean this is the first instance.
                eventWaitHandle = EventWaitHandle.OpenExisting(name);
            }
            catch
            {
                //eventWaitHandle doesn't exist, so we're the first instance.
                createdNew = true;
            }

            if (createdNew)  //to create new
            {
                // AutoReset, so each Set from a later launch wakes the callback exactly once.
                eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, name);

                //When the EventWaitHandle is signalled (from another instance of the application for example), the WaitOrTimerCallback()
                //method will be called by the ThreadPool.

                ThreadPool.RegisterWaitForSingleObject(eventWaitHandle, WaitOrTimerCallback, command, Timeout.Infinite, false);
                eventWaitHandle.Close();
            }
            else //Signal the 'other' instance to activate itself
            {
                eventWaitHandle.Set();
            }

            // True means the caller is the first instance and should keep running; false means the
            // running one was signalled.
            return createdNew;
        }

        /// <summary>
        /// Runs on a thread pool thread, not the UI thread.
        /// </summary>
        private static void WaitOrTimerCallback(object command, bool timedOut)
        {
            if (command != null && ((ICommand)command).CanExecute(_commandParameter))
                ((ICommand)command).Execute(_commandParameter);
        }
    }
}

// Stand-in for the maker's API event library (AbApi.Helper), which no registry serves.
using System;
using System.Threading.Tasks;
using CytaLin.Commons.Interfaces;

namespace AbApi.Helper
{
    public static class TaskHelper
    {
        /// <summary>
        /// Starts the asynchronous method without waiting for it; whatever it throws is logged.
        /// </summary>
        public static void RunAsyncMethodAndLogErrors(Func<Task> method, ICytaLin logger)
        {
            Task task;
            try
            {
                task = method();
            }
            catch (Exception exception)
            {
                logger?.Error(exception);
                return;
            }

            task.ContinueWith(t => logger?.Error(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}

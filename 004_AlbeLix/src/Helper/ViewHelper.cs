using System;
using System.Windows;
using System.Windows.Threading;
using AlbeLix.Collections;

namespace AlbeLix.Helper
{
    public static class ViewHelper
    {
        /// <summary>
        /// Runs the action on the application's GUI thread and waits for it; without a running
        /// application it runs on the calling thread.
        /// </summary>
        public static void ExecuteOnGuiThread(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
            {
                action();
                return;
            }

            dispatcher.InvokeIfRequired(action, DispatcherPriority.Normal);
        }
    }
}

using System.Threading;
using System.Windows.Threading;

namespace AlbeLix.Collections
{
    /// <summary>
    /// Both paths run the action synchronously; Invoke blocks the caller until the dispatcher
    /// thread has run it at the given priority.
    /// </summary>
    public static class WPFControlThreadingExtensions
    {
        // Check to see if you need to invoke, and then do it.
		public static void InvokeIfRequired(this Dispatcher disp, System.Action action, DispatcherPriority priority)
        {
            // If calling thread isn't the dispatcher thread
            if (!disp.Thread.Equals(Thread.CurrentThread))
                // Invoke this extension again, this time from the proper thread.
                disp.Invoke(priority, action);

            else action.Invoke();
        }
    }
}

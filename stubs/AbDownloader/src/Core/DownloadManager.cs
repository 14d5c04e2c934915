// Stand-in for the maker's downloader library (AbDownloader.Core, also used as DraneRia.Core), which no registry serves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AbDownloader.Data;

namespace AbDownloader.Core
{
    /// <summary>
    /// Downloads a batch of items at once.
    /// </summary>
    public class DownloadManager
    {
        private readonly object _lock = new object();
        private Task[] _tasks = new Task[0];

        /// <summary>The items of the batch.</summary>
        public List<IDownloadItem> DownloadItems { get; } = new List<IDownloadItem>();

        /// <summary>
        /// State of the batch: Finished once every item has finished, the item's state as soon as one fails or stops.
        /// </summary>
        public DownloadStatus State { get; } = new DownloadStatus();

        /// <summary>
        /// Starts all items at once; the task ends when every item has ended.
        /// </summary>
        public Task DownloadAsync()
        {
            var items = DownloadItems.ToArray();
            State.State = DownloadState.Downloading;
            foreach (var item in items)
            {
                item.Stopped += OnItemStopped;
            }
            _tasks = items.Select(i => i.DownloadAsync()).ToArray();
            return Task.WhenAll(_tasks);
        }

        /// <summary>
        /// Stops all items and waits for them to end.
        /// </summary>
        /// <returns>Whether all items ended within the given time.</returns>
        public bool StopAndWait(int millisecondsTimeout)
        {
            foreach (var item in DownloadItems)
            {
                item.Stop();
            }
            try
            {
                return Task.WaitAll(_tasks, millisecondsTimeout);
            }
            catch (AggregateException)
            {
                return true;
            }
        }

        private void OnItemStopped(IDownloadItem sender, EventArgs args)
        {
            sender.Stopped -= OnItemStopped;
            lock (_lock)
            {
                if (State.State != DownloadState.Downloading)
                {
                    return;
                }
                if (sender.State.State != DownloadState.Finished)
                {
                    State.State = sender.State.State;
                }
                else if (DownloadItems.All(i => i.State.State == DownloadState.Finished))
                {
                    State.State = DownloadState.Finished;
                }
            }
        }
    }
}

// Stand-in for the maker's downloader library (AbDownloader.Data, also used as DraneRia.Data), which no registry serves.
using System;
using System.Threading.Tasks;

namespace AbDownloader.Data
{
    /// <summary>
    /// Handler of the <see cref="IDownloadItem.Stopped"/> event; the sender is the item.
    /// </summary>
    public delegate void DownloadItemStoppedHandler(IDownloadItem sender, EventArgs args);

    /// <summary>
    /// A single download.
    /// </summary>
    public interface IDownloadItem
    {
        /// <summary>What is downloaded and where to.</summary>
        DownloadItemData DownloadData { get; }

        /// <summary>Current state of the download.</summary>
        DownloadStatus State { get; }

        /// <summary>Raised once the download has ended, whether finished, failed or stopped.</summary>
        event DownloadItemStoppedHandler Stopped;

        /// <summary>Starts the download; the task ends when the download has ended.</summary>
        Task DownloadAsync();

        /// <summary>Stops a running download.</summary>
        void Stop();
    }
}

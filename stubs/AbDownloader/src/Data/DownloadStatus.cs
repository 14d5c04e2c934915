// Stand-in for the maker's downloader library (AbDownloader.Data, also used as DraneRia.Data), which no registry serves.
namespace AbDownloader.Data
{
    /// <summary>
    /// Current state of a download item or of a download manager.
    /// </summary>
    public class DownloadStatus
    {
        /// <summary>
        /// The state.
        /// </summary>
        public DownloadState State { get; set; }
    }
}

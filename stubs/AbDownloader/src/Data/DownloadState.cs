// Stand-in for the maker's downloader library (AbDownloader.Data, also used as DraneRia.Data), which no registry serves.
namespace AbDownloader.Data
{
    /// <summary>
    /// States of a download item or of a batch of download items.
    /// </summary>
    public enum DownloadState
    {
        /// <summary>Not started yet.</summary>
        Idle,

        /// <summary>The download is running.</summary>
        Downloading,

        /// <summary>The download has been stopped before it ended.</summary>
        Stopped,

        /// <summary>The file has been downloaded completely.</summary>
        Finished,

        /// <summary>The download failed for a reason not listed below.</summary>
        UnknownError,

        /// <summary>The host does not have the file.</summary>
        FileNotFound,

        /// <summary>The host could not be reached.</summary>
        UrlNotReachable,

        /// <summary>The downloaded file is not what the host announced.</summary>
        ChecksumError
    }
}

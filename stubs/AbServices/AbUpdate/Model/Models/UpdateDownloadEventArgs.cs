// Stand-in for the maker's update library (AbUpdate), which no registry serves.
using AbUpdate.Model.Enums;

namespace AbUpdate.Model.Models
{
    /// <summary>
    /// Progress of an update download.
    /// </summary>
    public class UpdateDownloadEventArgs
    {
        public UpdateDownloadEventArgs(UpdateDownloadState updateDownloadState, string filePath)
        {
            UpdateDownloadState = updateDownloadState;
            FilePath = filePath;
        }

        /// <summary>State of the download.</summary>
        public UpdateDownloadState UpdateDownloadState { get; }

        /// <summary>Path of the downloaded file.</summary>
        public string FilePath { get; }
    }
}

// Stand-in for the maker's update library (AbUpdate), which no registry serves.
namespace AbUpdate.Model.Enums
{
    /// <summary>
    /// States of an update download.
    /// </summary>
    public enum UpdateDownloadState
    {
        /// <summary>The download is running.</summary>
        Downloading,

        /// <summary>The update has been downloaded completely.</summary>
        Downloaded,

        /// <summary>The download failed or was stopped.</summary>
        Failed
    }
}

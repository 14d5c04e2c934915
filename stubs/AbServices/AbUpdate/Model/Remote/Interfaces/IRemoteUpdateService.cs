// Stand-in for the maker's update library (AbUpdate), which no registry serves.
using System;
using System.Globalization;
using System.Threading.Tasks;
using AbUpdate.Model.Models;
using AlbeLix.Models;

namespace AbUpdate.Model.Remote.Interfaces
{
    /// <summary>
    /// Fetches update manifests and downloads updates.
    /// </summary>
    public interface IRemoteUpdateService
    {
        /// <summary>
        /// Fetches the update manifest of the application; null when there is none.
        /// </summary>
        Task<UpdateManifest> GetManifestAsync(AppInformation appInformation, CultureInfo cultureInfo, bool isDebug);

        /// <summary>
        /// Downloads the update into the download directory, reporting the download's states to the callback.
        /// </summary>
        /// <returns>Whether the download finished.</returns>
        Task<bool> DownloadAsync(Uri updateUri, Action<UpdateDownloadEventArgs> callback);
    }
}

// Stand-in for the maker's update library (AbUpdate), which no registry serves.
using System;
using System.Globalization;
using System.Threading.Tasks;
using AbUpdate.Model.Models;
using AlbeLix.Models;

namespace AbUpdate.Model.Interfaces
{
    /// <summary>
    /// Checks for and downloads updates of an application.
    /// </summary>
    public interface IAbUpdateManager
    {
        /// <summary>
        /// Asks the update host for the offered version and compares it with the running one.
        /// </summary>
        Task<UpdateCheckResult> CheckForUpdateAsync(AppInformation appInformation, CultureInfo cultureInfo, bool isDebug);

        /// <summary>
        /// Downloads the offered update when it is newer, reporting the download's states to the callback.
        /// </summary>
        /// <returns>Whether an update has been downloaded.</returns>
        Task<bool> RetrieveUpdateAsync(AppInformation appInformation, CultureInfo cultureInfo, bool isDebug, Action<UpdateDownloadEventArgs> callback);
    }
}

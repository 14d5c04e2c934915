// Stand-in for the maker's update library (AbUpdate), which no registry serves.
using System.Globalization;
using System.Threading.Tasks;
using AlbeLix.Models;

namespace AbUpdate.Model.Remote.Interfaces
{
    /// <summary>
    /// The update host.
    /// </summary>
    public interface IRemoteUpdateEndpoint
    {
        /// <summary>
        /// Fetches the update manifest of the application; null when no host is set.
        /// </summary>
        Task<UpdateManifest> GetManifestAsync(AppInformation appInformation, CultureInfo cultureInfo, bool isDebug);
    }
}

// Stand-in for the maker's update library (AbUpdate), which no registry serves.
using System;
using System.Globalization;
using System.Threading.Tasks;
using AbUpdate.Model.Interfaces;
using AbUpdate.Model.Models;
using AbUpdate.Model.Remote.Interfaces;
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;

namespace AbUpdate
{
    /// <summary>
    /// Compares the version the update service offers with the running one and downloads newer ones.
    /// </summary>
    public class AbUpdateManager : IAbUpdateManager
    {
        private readonly ICytaLin _logger;
        private readonly IRemoteUpdateService _service;

        public AbUpdateManager(ICytaLin logger, IRemoteUpdateService service)
        {
            _logger = logger;
            _service = service;
        }

        /// <inheritdoc />
        public async Task<UpdateCheckResult> CheckForUpdateAsync(AppInformation appInformation, CultureInfo cultureInfo, bool isDebug)
        {
            var manifest = await _service.GetManifestAsync(appInformation, cultureInfo, isDebug);
            if (manifest == null)
            {
                return new UpdateCheckResult();
            }

            var result = new UpdateCheckResult
            {
                IsUpdateAvailable = manifest.Version > appInformation.Version,
                UpdateType = manifest.Type,
                UpdateVersion = manifest.Version,
                UpdateUri = string.IsNullOrEmpty(manifest.Url) ? null : new Uri(manifest.Url)
            };
            _logger?.Info(FormattableString.Invariant($"Update check: running {appInformation.Version}, offered {manifest.Version} ({manifest.Type})."));
            return result;
        }

        /// <inheritdoc />
        public async Task<bool> RetrieveUpdateAsync(AppInformation appInformation, CultureInfo cultureInfo, bool isDebug, Action<UpdateDownloadEventArgs> callback)
        {
            var result = await CheckForUpdateAsync(appInformation, cultureInfo, isDebug);
            if (!result.IsUpdateAvailable || result.UpdateUri == null)
            {
                return false;
            }

            return await _service.DownloadAsync(result.UpdateUri, callback);
        }
    }
}

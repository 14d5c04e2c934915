// Stand-in for the maker's update library (AbUpdate), which no registry serves.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using AbDownloader.Core;
using AbDownloader.Data;
using AbUpdate.Model.Enums;
using AbUpdate.Model.Models;
using AbUpdate.Model.Remote.Interfaces;
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;

namespace AbUpdate.Model.Remote
{
    /// <summary>
    /// Fetches update manifests through an endpoint and downloads updates into a directory with the downloader.
    /// </summary>
    public class RemoteUpdateService : IRemoteUpdateService
    {
        private readonly ICytaLin _logger;
        private readonly IRemoteUpdateEndpoint _endpoint;
        private readonly string _downloadDirectory;

        public RemoteUpdateService(ICytaLin logger, IRemoteUpdateEndpoint endpoint, string downloadDirectory)
        {
            _logger = logger;
            _endpoint = endpoint;
            _downloadDirectory = downloadDirectory;
        }

        /// <inheritdoc />
        public Task<UpdateManifest> GetManifestAsync(AppInformation appInformation, CultureInfo cultureInfo, bool isDebug)
        {
            return _endpoint.GetManifestAsync(appInformation, cultureInfo, isDebug);
        }

        /// <inheritdoc />
        public async Task<bool> DownloadAsync(Uri updateUri, Action<UpdateDownloadEventArgs> callback)
        {
            var fileName = Path.GetFileName(updateUri.LocalPath);
            // No resume: a file left by an earlier update under the same name is written anew.
            var item = new DownloadItem(new DownloadItemData(updateUri, _downloadDirectory, string.IsNullOrEmpty(fileName) ? "update" : fileName, false));
            var destination = item.DownloadData.FileDestination;
            callback?.Invoke(new UpdateDownloadEventArgs(UpdateDownloadState.Downloading, destination));

            await item.DownloadAsync();

            var finished = item.State.State == DownloadState.Finished;
            _logger?.Info("Update download of " + updateUri + " ended: " + item.State.State);
            callback?.Invoke(new UpdateDownloadEventArgs(finished ? UpdateDownloadState.Downloaded : UpdateDownloadState.Failed, destination));
            return finished;
        }
    }
}

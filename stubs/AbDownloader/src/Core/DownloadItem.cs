// Stand-in for the maker's downloader library (AbDownloader.Core, also used as DraneRia.Core), which no registry serves.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using AbDownloader.Data;

namespace AbDownloader.Core
{
    /// <summary>
    /// Downloads one file over HTTP. The system proxy settings (e.g. <c>http_proxy</c>) are honoured.
    /// </summary>
    public class DownloadItem : IDownloadItem
    {
        private static readonly HttpClient Client = new HttpClient();

        private CancellationTokenSource _cancellation;

        /// <summary>
        /// Creates a download of the given data.
        /// </summary>
        public DownloadItem(DownloadItemData data)
        {
            DownloadData = data;
        }

        /// <inheritdoc />
        public DownloadItemData DownloadData { get; }

        /// <inheritdoc />
        public DownloadStatus State { get; } = new DownloadStatus();

        /// <inheritdoc />
        public event DownloadItemStoppedHandler Stopped;

        /// <inheritdoc />
        public Task DownloadAsync()
        {
            _cancellation = new CancellationTokenSource();
            State.State = DownloadState.Downloading;
            var token = _cancellation.Token;
            return Task.Run(() => RunAsync(token));
        }

        /// <inheritdoc />
        public void Stop()
        {
            _cancellation?.Cancel();
        }

        private async Task RunAsync(CancellationToken token)
        {
            DownloadState result;
            try
            {
                result = await DownloadFileAsync(token);
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                result = DownloadState.Stopped;
            }
            catch (OperationCanceledException)
            {
                // HttpClient timeout: the host did not answer.
                result = DownloadState.UrlNotReachable;
            }
            catch (HttpRequestException)
            {
                result = DownloadState.UrlNotReachable;
            }
            catch (Exception)
            {
                result = DownloadState.UnknownError;
            }

            State.State = result;
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        private async Task<DownloadState> DownloadFileAsync(CancellationToken token)
        {
            Directory.CreateDirectory(DownloadData.FileDirectory);
            var destination = DownloadData.FileDestination;
            long offset = DownloadData.Resume && File.Exists(destination) ? new FileInfo(destination).Length : 0;

            var response = await SendAsync(offset, token);
            if (response.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
            {
                // The partly written file does not fit the source (anymore): start again.
                response.Dispose();
                offset = 0;
                response = await SendAsync(offset, token);
            }

            using (response)
            {
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return DownloadState.FileNotFound;
                }
                if (!response.IsSuccessStatusCode)
                {
                    return DownloadState.UnknownError;
                }

                var append = offset > 0 && response.StatusCode == HttpStatusCode.PartialContent;
                using (var file = new FileStream(destination, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    await response.Content.CopyToAsync(file, token);
                }
            }
            return DownloadState.Finished;
        }

        private Task<HttpResponseMessage> SendAsync(long offset, CancellationToken token)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, DownloadData.Source);
            if (offset > 0)
            {
                request.Headers.Range = new RangeHeaderValue(offset, null);
            }
            return Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token);
        }
    }
}

// Stand-in for the maker's update library (AbUpdate), which no registry serves.
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using AbUpdate.Model.Remote.Interfaces;
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;
using Newtonsoft.Json;

namespace AbUpdate.Model.Remote
{
    /// <summary>
    /// Fetches update manifests from <c>&lt;host&gt;/&lt;AppName&gt;/update.json</c>.
    /// </summary>
    public class RemoteUpdateEndpoint : IRemoteUpdateEndpoint
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly ICytaLin _logger;
        private readonly string _host;
        private readonly string _token;

        public RemoteUpdateEndpoint(ICytaLin logger, string host, string token)
        {
            _logger = logger;
            _host = host;
            _token = token;
        }

        /// <inheritdoc />
        public async Task<UpdateManifest> GetManifestAsync(AppInformation appInformation, CultureInfo cultureInfo, bool isDebug)
        {
            if (string.IsNullOrEmpty(_host))
            {
                _logger?.Info("No update host set, no update check.");
                return null;
            }

            var query = FormattableString.Invariant($"?version={appInformation.Version}&culture={cultureInfo?.Name}&debug={isDebug}");
            var request = new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(_host.TrimEnd('/') + "/"), Uri.EscapeDataString(appInformation.AppName) + "/update.json" + query));
            if (!string.IsNullOrEmpty(_token))
            {
                request.Headers.Add("X-Update-Token", _token);
            }

            using (var response = await Client.SendAsync(request))
            {
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<UpdateManifest>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}

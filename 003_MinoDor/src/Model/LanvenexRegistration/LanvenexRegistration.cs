/*
 * Decides whether the app counts as registered on this machine and, if it does not, asks the user
 * for a serial in a modal window. The local check accepts an older single-hash file or a newer
 * line-based file, and both are compared with a SHA-256 hash of the machine name. A successful
 * dialog appends a new line to the newer file. SerialOnlineCheck asks a web endpoint whether a
 * serial is valid for an app name and is not called by the rest of this class.
 */
using AlbeLix.Helper;
using AlbeLix.Models;
using MinoDor.View.Controls.LanveNexRegistration;
using CytaLin.Commons.Interfaces;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MinoDor.Model.LanvenexRegistration
{
    /// <summary>
    /// This class handles the local and online-serial checks.
    /// </summary>
    public class LanvenexRegistration
    {
        /// <summary>
        /// Base address, route and query parameter names used by the online serial check.
        /// </summary>
        private static readonly string _url = "https://mobile-coupon-manager-api.example";
        private static readonly string _route = "/mobile-reg.php";
        private static readonly string _appNameParameter = "app";
        private static readonly string _codeParameter = "code";
        private static readonly string _mailParameter = "mail";

        /// <summary>
        /// Check if app is registered. Show RegistrationWindow if app is not yet registered
        /// </summary>
        public static bool CheckLanvenexRegistration(AppInformation appInfo, string userMail, ICytaLin logger, string alternativeAppName = null)
        {
            // A valid local license skips the dialog entirely.
            if (CheckLicense(appInfo, logger))
            {
                return true;
            }

            // The window shows alternativeAppName when one is given, otherwise the app's own name.
            var window = new LanvenexRegistrationWindow(alternativeAppName ?? appInfo.AppName, userMail, logger);
            var activated = window.ShowDialog();
            // ShowDialog returns null or false when the dialog was not confirmed, and only true
            // saves a license.
            if (activated ?? false)
            {
                SaveLicense(appInfo);
            }

            return activated ?? false;
        }

        private static bool CheckLicense(AppInformation appInfo, ICytaLin logger)
        {
            // The older .cblicense file is checked first and wins when it matches.
            if (CheckOldCbActivation(appInfo, logger))
            {
                return true;
            }

            var newLicensePath = Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(appInfo), "cb.license");
            if (File.Exists(newLicensePath))
            {
                var lines = File.ReadAllLines(newLicensePath);
                // An empty file counts as unregistered.
                if (lines.Length == 0)
                {
                    return false;
                }

                var expected = GenerateHashCode();

                foreach (var line in lines)
                {
                    // Lines look like "3:<hash>". A line without ':' or starting with it is
                    // skipped. The version prefix is ignored, so a line saved for any version
                    // matches.
                    var index = line.IndexOf(':');
                    if (index <= 0) continue;
                    var hash = line.Substring(index + 1); //Skip ':'
                    if (hash.Equals(expected))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static void SaveLicense(AppInformation appInfo)
        {
            var licensePath = Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(appInfo), "cb.license");
            // The version is cut to its whole part, so 3.7 becomes 3 and the line reads "3:<64 hex
            // chars>".
            var version = (int) Math.Floor(appInfo.Version);
            var hashCode = GenerateHashCode();
            var content = $"{version}:{hashCode}";
            // Appending keeps earlier lines, so several version lines can build up in one file.
            File.AppendAllText(licensePath, content + Environment.NewLine);
        }

        /// <summary>
        /// Check if a file .cblicense exists in the application's local data directory and if it contains the correct license code based on the current machine.
        /// </summary>
        private static bool CheckOldCbActivation(AppInformation appInfo, ICytaLin logger)
        {
            var licensePath = Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(appInfo), ".cblicense");
            if (File.Exists(licensePath))
            {
                var hashCode = GenerateHashCode();
                // Surrounding whitespace is ignored. A file with any other content is deleted, and
                // the check goes on to the newer file.
                if (File.ReadAllText(licensePath).Trim() != hashCode)
                {
                    File.Delete(licensePath);
                    logger?.Info("Invalid license file found and removed.");
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        private static string GenerateHashCode()
        {
            var alg = new SHA256Managed();
            // Hashes the ASCII bytes of the machine name with SHA-256, so the same machine name
            // always gives the same value.
            var data = alg.ComputeHash(Encoding.ASCII.GetBytes(Environment.MachineName), 0, Encoding.ASCII.GetByteCount(Environment.MachineName));
            // Each byte becomes two lowercase hex digits, which gives a 64-character string.
            var sb = data.Aggregate(string.Empty, (current, bit) => current + bit.ToString("x2"));

            return sb;
        }

        /// <summary>
        /// Performs a call to the API to determine if the given serial is a valid serial for the app.
        /// Exceptions from RestSharp are thrown to the caller.
        /// </summary>
        /// <param name="appName">Name of the app.</param>
        /// <param name="serial">Product code.</param>
        /// <param name="email">Email address (is optional).</param>
        internal static async Task<bool> SerialOnlineCheck(string appName, string serial, string email)
        {
            // A null or empty app name or serial throws ArgumentNullException before any request
            // is made.
            if (string.IsNullOrEmpty(appName)) throw new ArgumentNullException(nameof(appName));
            if (string.IsNullOrEmpty(serial)) throw new ArgumentNullException(nameof(serial));

            var client = new RestClient(_url);
            var request = new RestRequest(_route, Method.GET);
            request.AddParameter(_appNameParameter, appName, ParameterType.QueryString);
            request.AddParameter(_codeParameter, serial, ParameterType.QueryString);
            // The mail parameter is sent only when an address is given.
            if (!string.IsNullOrEmpty(email)) request.AddParameter(_mailParameter, email, ParameterType.QueryString);

            var cancellationTokenSource = new CancellationTokenSource();
            var response = await client.ExecuteTaskAsync(request, cancellationTokenSource.Token);

            // A 200 response must carry JSON with a numeric result. Any value above zero means the
            // serial is valid, and zero or below returns false.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                dynamic rData = JObject.Parse(response.Content);
                if ((int)rData.result > 0)
                {
                    return true;
                }
            }
            else if (response.ErrorException != null)
            {
                // Transport errors recorded by RestSharp are rethrown, while a non-200 response
                // without one just returns false.
                throw response.ErrorException;
            }

            return false;
        }
    }
}

// Stand-in for the maker's telemetry library (AbTelemetry), which no registry serves. Events are kept in a local
// file of the application's local data folder until sent; no telemetry server is had, so sending writes them to the
// log and clears them.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using AlbeLix.Helper;
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AbTelemetry
{
    public static class AbTelemetryFacade
    {
        private static readonly object Lock = new object();

        private static AppInformation _appInformation;
        private static CultureInfo _cultureInfo;
        private static int _maxLocalEntries;
        private static ICytaLin _logger;

        /// <summary>
        /// Sets up the telemetry of the application; at most maxLocalEntries events are kept locally, the oldest
        /// are dropped.
        /// </summary>
        public static void Compose(AppInformation appInformation, CultureInfo cultureInfo, int maxLocalEntries, ICytaLin logger)
        {
            _appInformation = appInformation;
            _cultureInfo = cultureInfo;
            _maxLocalEntries = maxLocalEntries;
            _logger = logger;
        }

        /// <summary>
        /// Keeps an event locally until the next <see cref="SendLocalTelemetry"/>.
        /// </summary>
        public static void AddLocalEventTelemetry(string category, string action, object label = null, long? value = null)
        {
            lock (Lock)
            {
                var entries = ReadEntries();
                entries.Add(CreateEntry(category, action, label, value));
                while (entries.Count > _maxLocalEntries)
                {
                    entries.RemoveAt(0);
                }
                File.WriteAllText(EntriesPath, entries.ToString());
            }
        }

        /// <summary>
        /// Sends an event at once, or keeps it locally when it cannot be sent.
        /// </summary>
        public static void SendOrAddEventTelemetry(string category, string action, object label = null, long? value = null)
        {
            if (!Send(new JArray(CreateEntry(category, action, label, value))))
            {
                AddLocalEventTelemetry(category, action, label, value);
            }
        }

        /// <summary>
        /// Sends the locally kept events and clears them, in the background unless inBackground is false.
        /// </summary>
        public static void SendLocalTelemetry(bool inBackground = true)
        {
            if (inBackground)
            {
                Task.Run(() => SendLocalTelemetry(false));
                return;
            }

            lock (Lock)
            {
                var entries = ReadEntries();
                if (entries.Count > 0 && Send(entries))
                {
                    File.Delete(EntriesPath);
                }
            }
        }

        /// <summary>
        /// The number of locally kept events.
        /// </summary>
        public static int GetTelemetryEntryCount()
        {
            lock (Lock)
            {
                return ReadEntries().Count;
            }
        }

        private static string EntriesPath => Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(_appInformation), "Telemetry.json");

        private static JArray ReadEntries()
        {
            return File.Exists(EntriesPath) ? JArray.Parse(File.ReadAllText(EntriesPath)) : new JArray();
        }

        private static JObject CreateEntry(string category, string action, object label, long? value)
        {
            return new JObject
            {
                ["time"] = DateTime.UtcNow,
                ["app"] = _appInformation.AppName,
                ["version"] = _appInformation.Version,
                ["culture"] = _cultureInfo?.Name,
                ["category"] = category,
                ["action"] = action,
                ["label"] = label == null ? null : JToken.FromObject(label),
                ["value"] = value
            };
        }

        private static bool Send(JArray entries)
        {
            if (_logger == null)
            {
                return false;
            }

            try
            {
                _logger.Info("Telemetry sent: " + entries.ToString(Formatting.None));
                return true;
            }
            catch (InvalidOperationException)
            {
                // the log has been shut down (application exit): the entries stay for the next start
                return false;
            }
        }
    }
}

// Stand-in for the maker's API event service, which no registry serves: reads the events for the application from
// a URL set in AB_API_EVENTS_URL (a host on this machine, such as stubs/DownloadHost) and runs their handlers.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using AbApi.Interfaces;
using AbApi.Models;
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;
using Newtonsoft.Json.Linq;

namespace AbApi.Helper
{
    public static class ApiEventHelper
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// URL of the events, a JSON array of objects with "type" (an <see cref="ApiEventHandler"/> name) and "data";
        /// from the setting AB_API_EVENTS_URL, null when not set.
        /// </summary>
        public static string EventsUrl => Environment.GetEnvironmentVariable("AB_API_EVENTS_URL");

        /// <summary>
        /// Fetches the events from <see cref="EventsUrl"/> and hands each to the handler of its type, an event of
        /// an unknown type to the <see cref="ApiEventHandler.Unknown"/> handler.
        /// </summary>
        /// <returns>The number of events executed.</returns>
        public static async Task<int> ProcessEventsAsync(AppInformation appInformation, Dictionary<ApiEventHandler, IAbApiEventHandler> handlers, ICytaLin logger)
        {
            if (string.IsNullOrEmpty(EventsUrl) || handlers == null)
            {
                logger?.Info("No API events fetched: no events URL or no handlers.");
                return 0;
            }

            var events = JArray.Parse(await Client.GetStringAsync(EventsUrl));
            var executed = 0;
            foreach (var apiEvent in events)
            {
                var type = (string)apiEvent["type"];
                if (!Enum.TryParse(type, true, out ApiEventHandler key) || !handlers.ContainsKey(key))
                {
                    key = ApiEventHandler.Unknown;
                }
                if (!handlers.TryGetValue(key, out var handler))
                {
                    logger?.Warn("No handler for API event " + type);
                    continue;
                }

                handler.Logger = handler.Logger ?? logger;
                handler.Data = new AbApiEventData { Type = type, AppName = appInformation.AppName, Data = apiEvent["data"] as JObject ?? new JObject() };
                try
                {
                    if (handler.Execute())
                    {
                        executed++;
                    }
                }
                catch (Exception exception)
                {
                    logger?.Error("API event " + type + " failed.", exception);
                }
            }

            return executed;
        }
    }
}

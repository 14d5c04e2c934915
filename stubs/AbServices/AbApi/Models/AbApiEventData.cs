// Stand-in for the maker's API event library (AbApi.Models), which no registry serves.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AbApi.Models
{
    /// <summary>
    /// One event received from the API: its type, the application it is for and its data.
    /// </summary>
    public class AbApiEventData
    {
        /// <summary>
        /// The event type as received, e.g. "TextMessage".
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Name of the application the event is handled for.
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// The event's data.
        /// </summary>
        public JObject Data { get; set; }

        public override string ToString()
        {
            return Type + " for " + AppName + ": " + Data?.ToString(Formatting.None);
        }
    }
}

/*
 * Support payload serialized to JSON by ApplicationContactHelper, with lowercase property names
 * and enums written by member name, e.g. OsEnum.windows10 as "windows10".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace AlbeLix.Models
{
    class SupportObject
    {
        [JsonProperty("email", Required = Required.Default)]
        public string Email { get; set; }

        [JsonProperty("os", Required = Required.Default)] 
        [JsonConverter(typeof(StringEnumConverter))]
        public OsEnum Os { get; set; }

        [JsonProperty("version", Required = Required.Default)]
        [JsonConverter(typeof(StringEnumConverter))]
        public VersionEnum Version { get; set; }

        [JsonProperty("product", Required = Required.Default)]
        public int Product { get; set; }

        [JsonProperty("extra", Required = Required.Default)]
        public Dictionary<string, string> Extras { get; set; } = new Dictionary<string, string>();
    }
}

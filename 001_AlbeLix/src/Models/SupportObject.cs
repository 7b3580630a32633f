using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace AlbeLix.Models
{
    internal class SupportObject
    {
        [JsonPropertyName("email")] public string Email { get; set; }

        [JsonPropertyName("os")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public OsEnum Os { get; set; }

        [JsonPropertyName("version")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public VersionEnum Version { get; set; }

        [JsonPropertyName("product")] public int Product { get; set; }

        [JsonPropertyName("extra")] public Dictionary<string, string> Extras { get; set; } = new Dictionary<string, string>();




    }
    
    
    internal enum OsEnum
    {
        windows10,
        windows8,
        windows7,
        windowsvista,
    }

    internal enum VersionEnum
    {
        fullversion,
        promoversion,
        testversion,
        freeversion,
    }
}

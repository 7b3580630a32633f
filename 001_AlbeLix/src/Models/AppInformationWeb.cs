/*
 * Describes the JSON body of a support contact. System.Text.Json writes each property under the
 * lowercase name in its attribute, and writes the two enum properties as their member names rather
 * than as numbers.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace AlbeLix.Models
{
    /// <summary>
    /// The product and system data sent with a support contact (ApplicationContactHelper).
    /// </summary>
    public class AppInformationWeb
    {
        [JsonPropertyName("email")] public string Email { get; set; }

        [JsonPropertyName("os")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public KnownOperationSystems Os { get; set; }

        [JsonPropertyName("version")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public KnownProductVersions Version { get; set; }

        [JsonPropertyName("product")] public int Product { get; set; }

        /// <summary>
        /// Starts as an empty dictionary, so callers can add entries without a null check. A
        /// contact with no extras is written as an empty object.
        /// </summary>
        [JsonPropertyName("extra")] public Dictionary<string, string> Extras { get; set; } = new Dictionary<string, string>();




    }
    
    
    /// <summary>
    /// Because the converter sends member names, renaming a member here changes the text in the
    /// payload.
    /// </summary>
    public enum KnownOperationSystems
    {
        Windows10,
        Windows81,
        Windows7,
        Unknown,
    }

    public enum KnownProductVersions
    {
        PremiumTip,
        Premium,
        Pro,
        Store,
    }
}

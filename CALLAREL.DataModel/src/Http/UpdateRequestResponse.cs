/*
 * Holds whether updates exist, named has_updates when serialized with System.Text.Json.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace CALLAREL.DataModel.Http
{
    public sealed class UpdateRequestResponse
    {
        [JsonPropertyName("has_updates")]
        public bool HasUpdates { get; set; }
    }
}

/*
 * Holds a single access code, named access_code when serialized with System.Text.Json.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace CALLAREL.DataModel.Http
{
    public sealed class TokenRequestBody
    {
        [JsonPropertyName("access_code")]
        public string AccessCode { get; set; }
    }
}

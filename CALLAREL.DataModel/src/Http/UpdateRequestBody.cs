/*
 * Holds the timestamp of the last update, named last_update when serialized with System.Text.Json.
 */
using System;
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace CALLAREL.DataModel.Http
{
    public sealed class UpdateRequestBody
    {
        [JsonPropertyName("last_update")]
        public DateTime LastUpdate { get; set; }
    }
}

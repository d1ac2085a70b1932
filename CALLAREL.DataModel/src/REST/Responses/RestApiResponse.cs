#region Using Directives

using System;
using System.Text.Json.Serialization;

using CALLAREL.DataModel.Definitions;

#endregion

namespace CALLAREL.DataModel.REST.Responses
{
    /// <summary>
    /// Envelope for the status of a REST API call; field names on the wire come from the
    /// JsonPropertyName attributes, so renaming a property does not change the JSON. Messages may
    /// be empty or null.
    /// </summary>
    [Serializable]
    public class RestApiResponse
    {
        #region Properties

        /// <summary>
        /// This name describes the object, that is returned from REST API method (e.g. CALLAREL)
        /// </summary>
        [JsonPropertyName("origin")]
        public string Origin { get; set; }

        /// <summary>
        /// Contains status details from the REST API method (e.g. Success)
        /// </summary>
        [JsonPropertyName("status")]
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the HTTP status code of the response.
        /// </summary>
        [JsonPropertyName("code")]
        public int Code { get; set; }

        /// <summary>
        /// This election is meant for messages/warnings and may be empty
        /// </summary>
        [JsonPropertyName("messages")]
        public string[] Messages { get; set; }

        #endregion
    }
}

using System;

using Newtonsoft.Json;

namespace CALLAREL.DataModel.Serializables
{
    /// <summary>
    /// Connection settings for one REST API; setters are internal so only this assembly can change
    /// them after construction.
    /// </summary>
    [Serializable]
    public class RestApiConfiguration
    {
        #region Properties

        /// <summary>
        ///     Gets the name of the API
        /// </summary>
        public string ApiName { get; internal set; }

        /// <summary>
        /// Gets the url of the API
        /// </summary>
        public string RequestUrl { get; internal set; }

        /// <summary>
        /// Gets the value for an (optional) username
        /// </summary>
        public RestKeyValuePair User { get; internal set; }

        /// <summary>
        /// Gets the value for an (optional) user's password
        /// </summary>
        public RestKeyValuePair Password { get; internal set; }

        /// <summary>
        /// Gets the value for an (optional) authentication token
        /// </summary>
        public RestKeyValuePair Token { get; internal set; }

        /// <summary>
        /// Gets the reference number of the referenced API (e.g. UserConfigAPIRef; "v1_7")
        /// <para>When no reference had been set, it will stay NULL</para>
        /// </summary>
        public string ApiReference { get; internal set; }

        /// <summary>
        ///     Gets a value indicating whether this instance is populated (request url and user and password are set).
        /// </summary>
        [JsonIgnore]
        public bool IsPopulated
        {
            // Only checks the values of User and Password, not their keys; Token is not required.
            // Dereferences User and Password, so an instance built with the parameterless
            // constructor would throw here.
            get { return !string.IsNullOrWhiteSpace(this.RequestUrl) && this.User.ContainsValue && this.Password.ContainsValue; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Parameterless constructor for serializers; leaves User, Password and Token null.
        /// </summary>
        public RestApiConfiguration()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestApiConfiguration"/> class.
        /// </summary>
        /// <param name="apiName">
        /// The name of the API.
        /// </param>
        /// <param name="requestUrl">
        /// The API host url.
        /// </param>
        /// <param name="userKey">
        /// (Optional) a key-name for the username
        /// </param>
        /// <param name="user">
        /// (Optional) the username or the value, when 'userKey' is null or empty
        /// </param>
        /// <param name="passwordKey">
        /// (Optional) a key-name for the user password
        /// </param>
        /// <param name="password">
        /// (Optional) the password or the value, when 'passwordKey' is null or empty
        /// </param>
        /// <param name="tokenKey">
        /// (Optional) a key-name for the token
        /// </param>
        /// <param name="token">
        /// (Optional) the token or the value, when 'tokenKey' is null or empty
        /// </param>
        /// <param name="apiReference">
        /// (Optional) the reference number of the API the request is referring
        /// </param>
        public RestApiConfiguration(string apiName, string requestUrl, string userKey = null, string user = null, string passwordKey = null, string password = null, string tokenKey = null, string token = null, string apiReference = null)
        {
            // Always creates the three pairs, even with null arguments, so IsPopulated can read
            // them.
            this.ApiName = apiName;
            this.RequestUrl = requestUrl;
            this.ApiReference = apiReference;
            this.User = new RestKeyValuePair(userKey, user);
            this.Password = new RestKeyValuePair(passwordKey, password);
            this.Token = new RestKeyValuePair(tokenKey, token);
        }

        #endregion
    }
}

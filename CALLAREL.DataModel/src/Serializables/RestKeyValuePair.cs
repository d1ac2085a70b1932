using System;

using Newtonsoft.Json;

namespace CALLAREL.DataModel.Serializables
{
    /// <summary>
    /// Key/value pair for REST credentials; the key is optional, and when absent the value alone is
    /// used.
    /// </summary>
    [Serializable]
    public class RestKeyValuePair
    {
        #region Properties

        /// <summary>
        /// Gets the key for the value
        /// </summary>
        public string Key { get; internal set; }

        /// <summary>
        /// Gets the value
        /// </summary>
        public string Value { get; internal set; }

        /// <summary>
        ///     Gets a value indicating whether this instance has a key.
        /// </summary>
        [JsonIgnore]
        public bool ContainsKey
        {
            // Whitespace-only counts as missing.
            get { return !string.IsNullOrWhiteSpace(this.Key); }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance has a value.
        /// </summary>
        [JsonIgnore]
        public bool ContainsValue
        {
            // Whitespace-only counts as missing, so IsPopulated in RestApiConfiguration rejects
            // e.g. a password of "  ".
            get { return !string.IsNullOrWhiteSpace(this.Value); }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance has a key and a value
        /// </summary>
        [JsonIgnore]
        public bool ContainsBoth
        {
            // True only when both key and value are non-blank.
            get { return this.ContainsKey && this.ContainsValue; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RestKeyValuePair"/> class.
        /// </summary>
        public RestKeyValuePair()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestKeyValuePair"/> class.
        /// </summary>
        /// <param name="key">
        /// The key name.
        /// </param>
        /// <param name="value">
        /// The value
        /// </param>
        public RestKeyValuePair(string key, string value)
        {
            // Either argument may be null; nothing is validated here.
            this.Key = key;
            this.Value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestKeyValuePair"/> class.
        /// </summary>
        /// <remarks>
        /// The key remains null and has to be set separately.
        /// </remarks>
        /// <param name="value">
        /// The value.
        /// </param>
        public RestKeyValuePair(string value)
        {
            // Key stays null here, so ContainsKey and ContainsBoth are false until a key is set.
            this.Value = value;
        }

        #endregion
    }
}

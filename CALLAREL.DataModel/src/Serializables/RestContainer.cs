using System;
using System.Collections.Generic;
using CALLAREL.DataModel.Definitions;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Devices;

namespace CALLAREL.DataModel.Serializables
{
    /// <summary>
    /// Envelope that wraps a payload with its type, version references and connected devices for
    /// exchange over the API.
    /// </summary>
    [Serializable]
    public class RestContainer
    {
        #region Properties

        /// <summary>
        /// Gets a unique container Id
        /// </summary>
        public string Id { get; internal set; }

        /// <summary>
        ///Gets the type of payload the container contains
        /// </summary>
        public PayloadType PayloadType { get; internal set; }

        /// <summary>
        /// Gets the .NET type of the object the container contains
        /// </summary>
        public string ObjectType { get; internal set; }

        /// <summary>
        ///Gets the reference number of the referenced API (e.g. Main_RestIndex.UserConfigAPIRef)
        ///<para>When no reference had been set, it will stay NULL</para>
        /// </summary>
        public string ApiReference { get; internal set; }

        /// <summary>
        /// Gets the reference number of the json version (e.g. Main_RestIndex.UserConfigJsonVersion)
        ///<para>When no reference had been set, it will stay NULL</para>
        /// </summary>
        public string JsonVersion { get; internal set; }

        /// <summary>
        /// Gets a list of devices the software is connected to
        /// </summary>
        public List<DeviceInfo> Devices { get; internal set; }

        /// <summary>
        ///     Gets the payload.
        /// </summary>
        public object Payload { get; internal set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RestContainer"/> class.
        /// </summary>
        /// <param name="id">
        /// The container Id
        /// </param>
        /// <param name="payloadType">
        /// The payload type.
        /// </param>
        /// <param name="objectType">
        /// The object type.
        /// </param>
        /// <param name="payload">
        /// The payload.
        /// </param>
        /// <param name="apiReference">
        /// (Optional) the reference number of the API the request is referring.
        /// </param>
        /// <param name="jsonVersion">
        /// (Optional) the reference number of the json version.
        /// </param>
        /// <param name="devices">
        /// (Optional) a list of connected devices
        /// </param>
        public RestContainer(string id, PayloadType payloadType, string objectType, object payload, string apiReference = null, string jsonVersion = null, List<DeviceInfo> devices = null)
        {
            // Devices, ApiReference and JsonVersion stay null when not passed.
            this.Id = id;
            this.PayloadType = payloadType;
            this.ObjectType = objectType;
            this.ApiReference = apiReference;
            this.JsonVersion = jsonVersion;
            this.Devices = devices;
            // Payload is held as object; ObjectType is a separate string and is not checked
            // against the payload's actual type.
            this.Payload = payload;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets a value for API version reference
        /// </summary>
        /// <param name="apiReference">
        /// The value to set.
        /// </param>
        public void SetApiReference(string apiReference)
        {
            // Public setter counterpart to the internal property setter, so callers outside the
            // assembly can set the reference after construction.
            this.ApiReference = apiReference;
        }

        /// <summary>
        /// Sets a value for json version reference
        /// </summary>
        /// <param name="jsonVersion">
        /// The value to set.
        /// </param>
        public void SetJsonVersion(string jsonVersion)
        {
            // Public way to set JsonVersion after construction; null clears it.
            this.JsonVersion = jsonVersion;
        }

        #endregion
    }
}

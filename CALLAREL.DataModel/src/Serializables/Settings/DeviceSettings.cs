using System;

using CALLAREL.DataModel.Attributes;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings.Base;

namespace CALLAREL.DataModel.Serializables.Settings
{
    /// <summary>
    /// Device timing, scaling and naming settings. The three device names are excluded from JSON
    /// serialization by the attribute, so they fall back to defaults after a round trip.
    /// </summary>
    [Serializable]
    public class DeviceSettings : ApplicationSettingsBase, IEquatable<DeviceSettings>
    {
        #region Properties

        /// <summary>
        ///     The timer of the DeviceSebumeterAndMoistureMini measuring time in seconds
        /// </summary>
        public uint SebumTimer { get; set; }

        /// <summary>
        ///     VisioskopPigmentation and Visioscope redness use the same red scale, in case it is true. In case it is false, they
        ///     use different scalings.
        /// </summary>
        public bool SyncPigmentationRedness { get; set; }

        /// <summary>
        ///     The scaling for the pigmentation/redness measurements.
        /// </summary>
        public PigmentationScale PigmentationScale { get; set; }

        /// <summary>
        ///     The timer of the SebuFix measuring time in seconds.
        /// </summary>
        public uint SebufixTimer { get; set; }

        /// <summary>
        ///     A range for the hue value indicating porphyrine within the emerging image
        /// </summary>
        public VisioporColorParameter VisioporParameter { get; set; }

        /// <summary>
        ///     Gets or sets the name of the Visioscope device
        /// </summary>
        [JsonIgnoreSerialization]
        public string VisioscopeName { get; set; }

        /// <summary>
        ///     Gets or sets the name of the Visiopor device
        /// </summary>
        [JsonIgnoreSerialization]
        public string VisioporName { get; set; }

        /// <summary>
        ///     Gets or sets the name of the VisioFace device
        /// </summary>
        [JsonIgnoreSerialization]
        public string VisiofaceName { get; set; }

        /// <summary>
        ///     The network address of the MDS 3000 measurement device
        /// </summary>
        public string Mds3kIPAddress { get; set; } = "10.3.142.1";

        #endregion

        #region Constructors

        /// <summary>
        /// Sets default device names, since the names are not restored from JSON.
        /// </summary>
        public DeviceSettings()
        {
            this.InitializeDeviceNames();
        }

        /// <summary>
        /// Chains to this() first so the default names are set; this overload never overrides them.
        /// </summary>
        public DeviceSettings(
            uint sebumTimer,
            bool syncPigmentationRedness,
            PigmentationScale pigmentationScale,
            uint sebufixTimer,
            VisioporColorParameter visioporParameter)
            : this()
        {
            this.SebumTimer = sebumTimer;
            this.SyncPigmentationRedness = syncPigmentationRedness;
            this.PigmentationScale = pigmentationScale;
            this.SebufixTimer = sebufixTimer;
            this.VisioporParameter = visioporParameter;
        }

        /// <summary>
        /// Defaults are set by this() first, then replaced by the given names, which may be null or
        /// blank.
        /// </summary>
        public DeviceSettings(
            uint sebumTimer,
            bool syncPigmentationRedness,
            PigmentationScale pigmentationScale,
            uint sebufixTimer,
            VisioporColorParameter visioporParameter,
            string visioscopeName,
            string visioporName,
            string visiofaceName)
            : this()
        {
            this.SebumTimer = sebumTimer;
            this.SyncPigmentationRedness = syncPigmentationRedness;
            this.PigmentationScale = pigmentationScale;
            this.SebufixTimer = sebufixTimer;
            this.VisioporParameter = visioporParameter;
            this.VisioscopeName = visioscopeName;
            this.VisioporName = visioporName;
            this.VisiofaceName = visiofaceName;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fills only blank names, so a name already set is kept.
        /// </summary>
        private void InitializeDeviceNames()
        {
            if (string.IsNullOrWhiteSpace(this.VisioscopeName))
            {
                this.VisioscopeName = "Visioscope®";
            }

            if (string.IsNullOrWhiteSpace(this.VisioporName))
            {
                this.VisioporName = "Visiopor®";
            }

            if (string.IsNullOrWhiteSpace(this.VisiofaceName))
            {
                this.VisiofaceName = "VisioFace®";
            }
        }

        /// <inheritdoc />
        public override bool Equals(ApplicationSettingsBase other)
        {
            // False for null or for another settings type.
            var otherSettings = other as DeviceSettings;
            return otherSettings != null && this.Equals(otherSettings);
        }

        /// <inheritdoc />
        public bool Equals(DeviceSettings other)
        {
            // Dereferences VisioporParameter, so a null parameter here throws; device names are
            // compared by ordinal string equality.
            return this.SebumTimer == other.SebumTimer &&
                   this.SyncPigmentationRedness == other.SyncPigmentationRedness &&
                   this.PigmentationScale == other.PigmentationScale && this.SebufixTimer == other.SebufixTimer &&
                   this.VisioporParameter.Equals(other.VisioporParameter) && this.VisioscopeName == other.VisioscopeName &&
                   this.VisioporName == other.VisioporName && this.VisiofaceName == other.VisiofaceName &&
                   this.Mds3kIPAddress == other.Mds3kIPAddress;
        }

        #endregion
    }
}

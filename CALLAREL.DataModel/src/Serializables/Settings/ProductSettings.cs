using JALDATIX.Standard.Helpers;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.DataModel.Serializables.Settings
{
    [Serializable]
    public class ProductSettings : ApplicationSettingsBase, IEquatable<ProductSettings>
    {
        #region PROPERTIES

        /// <summary>
        /// TRUE - if products recommendations should be included in PDF reports; FALSE - otherwise.
        /// </summary>
        public bool UseProductRecommendation { get; set; }

        /// <summary>
        /// TRUE - if CALLAREL should connect to service and check if there is an update; FALSE - otherwise.
        /// </summary>
        public bool AutomaticOnlineUpdate { get; set; }

        /// <summary>
        /// Access code to receiving updates from our service.
        /// </summary>
        public String OnlineUpdateAccessCode { get; set; }

        /// <summary>
        /// Last time CALLAREL connected to service and check if there is an update.
        /// </summary>
        public DateTime? LastOnlineUpdate { get; set; }

        /// <summary>
        /// List of device types that are used when application start. With given devices will be initiated.
        /// </summary>
        public List<CALLARELDeviceType> UsedDevices { get; set; }

        #endregion PROPERTIES

        /// <summary>
        /// The parameterless constructor leaves the access code and last update time null but
        /// always gives an empty device list, so callers can add devices without a null check.
        /// </summary>
        public ProductSettings()
        {
            UsedDevices = new List<CALLARELDeviceType>();
        }

        public ProductSettings(bool useProductRecommendations, bool automaticOnlineUpdate, string onlineUpdateAccessCode,
            DateTime? lastOnlineUpdate, IEnumerable<CALLARELDeviceType> usedDevices)
        {
            this.UseProductRecommendation = useProductRecommendations;
            this.AutomaticOnlineUpdate = automaticOnlineUpdate;
            this.OnlineUpdateAccessCode = onlineUpdateAccessCode;
            this.LastOnlineUpdate = lastOnlineUpdate;
            // The device list is copied into a new list, so later changes to the caller's sequence
            // do not reach these settings; a null sequence throws here.
            this.UsedDevices = usedDevices.ToList();
        }

        /// <summary>
        /// Any settings object of another derived type compares unequal, because the pattern match
        /// fails before the typed comparison runs.
        /// </summary>
        public override bool Equals(ApplicationSettingsBase other)
        {
            return other is ProductSettings settings
                && Equals(settings);
        }

        /// <summary>
        /// Check if the given <see cref="ProductSettings"/> object contains the same values.
        /// </summary>
        public bool Equals(ProductSettings other)
        {
            // A null argument throws here instead of returning false. The device lists are
            // compared by content through the helper, not by reference.
            return other.UseProductRecommendation == this.UseProductRecommendation
                && other.AutomaticOnlineUpdate == this.AutomaticOnlineUpdate
                && other.OnlineUpdateAccessCode == this.OnlineUpdateAccessCode
                && other.LastOnlineUpdate == this.LastOnlineUpdate
                && EnumerableHelper.CheckIfEqualContent(this.UsedDevices, other.UsedDevices);
        }
    }
}

using System;

using CALLAREL.DataModel.Serializables.Settings.Base;

namespace CALLAREL.DataModel.Serializables.Settings
{
    /// <summary>
    /// General behaviour flags and the privacy policy link.
    /// </summary>
    [Serializable]
    public class GeneralSettings : ApplicationSettingsBase, IEquatable<GeneralSettings>
    {
        #region Properties

        /// <summary>
        ///     Gets or sets a value indicating whether animations can be displayed or not
        ///     <para>
        ///         NOTE: Just a hint, the GUI or other application modules may not take this setting into account
        ///     </para>
        /// </summary>
        public bool UseAnimations { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the application may take or display customer pictures
        ///     <para>
        ///         NOTE: Just a hint, the GUI or other application modules may not take this setting into account
        ///     </para>
        /// </summary>
        public bool UseCustomerPictures { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether sound or audio signals can be played
        ///     <para>
        ///         NOTE: Just a hint, the GUI or other application modules may not take this setting into account
        ///     </para>
        /// </summary>
        public bool UseAudioSignals { get; set; }

        /// <summary>
        ///     Gets or sets the privacy policy URL, that will be shown to the customer before it is allowed to
        ///     capture any pictures.
        /// </summary>
        public string PrivacyPolicyUrl { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the device handling information will be shown
        ///     during the SkinTour.
        /// </summary>
        public bool ShowDeviceHandlingInfo { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Parameterless constructor for serializers; all flags start false and the URL null.
        /// </summary>
        public GeneralSettings()
        {
        }

        /// <summary>
        /// Values are stored as given; the URL is not validated.
        /// </summary>
        public GeneralSettings(
            bool useAnimations,
            bool useCustomerPictures,
            bool useAudioSignals,
            string privacyPolicyUrl,
            bool showDeviceHandlingInfo)
        {
            this.UseAnimations = useAnimations;
            this.UseCustomerPictures = useCustomerPictures;
            this.UseAudioSignals = useAudioSignals;
            this.PrivacyPolicyUrl = privacyPolicyUrl;
            this.ShowDeviceHandlingInfo = showDeviceHandlingInfo;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public override bool Equals(ApplicationSettingsBase other)
        {
            // False for null or for another settings type.
            var otherSettings = other as GeneralSettings;
            return otherSettings != null && this.Equals(otherSettings);
        }

        /// <inheritdoc />
        public bool Equals(GeneralSettings other)
        {
            // All five properties take part, with ordinal string equality on the URL.
            return this.UseAnimations == other.UseAnimations && this.UseCustomerPictures == other.UseCustomerPictures &&
                   this.UseAudioSignals == other.UseAudioSignals &&
                   this.PrivacyPolicyUrl == other.PrivacyPolicyUrl && 
                   this.ShowDeviceHandlingInfo == other.ShowDeviceHandlingInfo;
        }

        #endregion
    }
}

using System;

using CALLAREL.DataModel.Serializables.Settings.Base;

namespace CALLAREL.DataModel.Serializables.Settings
{
    /// <summary>
    /// Holds the language chosen at first start.
    /// </summary>
    [Serializable]
    public class FirstStartSettings : ApplicationSettingsBase, IEquatable<FirstStartSettings>
    {
        #region Properties

        /// <summary>
        ///     Gets or sets the language shortcut. 
        ///     <example>
        ///         Currently (07/2018) supported language shortcut are:
        ///         DE, ES, FR, GR, IT, PL, RU, TR, GB, CN
        ///     </example>
        /// </summary>
        public string Language { get; set; }

        #endregion

        #region Constructors

        public FirstStartSettings()
        {
        }

        /// <summary>
        /// Stored as given; no check against a list of supported codes.
        /// </summary>
        public FirstStartSettings(string language)
        {
            this.Language = language;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public override bool Equals(ApplicationSettingsBase other)
        {
            // False for null or for another settings type.
            var otherSettings = other as FirstStartSettings;
            return otherSettings != null && this.Equals(otherSettings);
        }

        /// <inheritdoc />
        public bool Equals(FirstStartSettings other)
        {
            // Ordinal, case-sensitive comparison, so "de" and "DE" differ.
            return this.Language == other.Language;
        }

        #endregion
    }
}

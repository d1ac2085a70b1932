using System;

using JALDATIX.Standard.Helpers;

using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings.Base;

namespace CALLAREL.DataModel.Serializables.Settings
{
    /// <summary>
    /// Controls use of skin concerns; a null or empty ShownConcerns means all concerns are used.
    /// </summary>
    [Serializable]
    public class ConcernSettings : ApplicationSettingsBase, IEquatable<ConcernSettings>
    {
        #region Properties

        /// <summary>
        ///     When set to true, concerns are included in the questionnaire and adjust the presentation of skin data.
        /// </summary>
        public bool UseConcerns { get; set; }

        /// <summary>
        ///     List of SkinConcerns that are used within the application. Null or an empty list means, that all
        ///     SkinConcerns are used.
        /// </summary>
        public System.Collections.Generic.List<SkinConcern> ShownConcerns { get; set; }

        /// <summary>
        ///     When set to true, additional information about that particular skin matter is shown
        /// </summary>
        public bool ShowInformation { get; set; }

        /// <summary>
        ///     When set to true, a recommendation alongside a certain care product is shown
        /// </summary>
        public bool ShowRecommendation { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// ShownConcerns stays null here, which counts as all concerns.
        /// </summary>
        public ConcernSettings()
        {
        }

        public ConcernSettings(
            bool useConcerns,
            System.Collections.Generic.List<SkinConcern> shownConcerns,
            bool showInformation,
            bool showRecommendation)
        {
            this.UseConcerns = useConcerns;
            this.ShownConcerns = shownConcerns;
            this.ShowInformation = showInformation;
            this.ShowRecommendation = showRecommendation;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public override bool Equals(ApplicationSettingsBase other)
        {
            // False for null or for another settings type.
            var otherSettings = other as ConcernSettings;
            return otherSettings != null && this.Equals(otherSettings);
        }

        /// <inheritdoc />
        public bool Equals(ConcernSettings other)
        {
            // List equality goes through CheckIfEqualContent on this instance's list, which may be
            // null after the parameterless constructor.
            return this.UseConcerns == other.UseConcerns && this.ShownConcerns.CheckIfEqualContent(other.ShownConcerns) &&
                   this.ShowInformation == other.ShowInformation && this.ShowRecommendation == other.ShowRecommendation;
        }

        #endregion
    }
}

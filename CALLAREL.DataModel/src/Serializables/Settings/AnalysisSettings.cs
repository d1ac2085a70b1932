using System;
using System.Collections.Generic;

using JALDATIX.Standard.Helpers;

using Newtonsoft.Json;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings.Base;

namespace CALLAREL.DataModel.Serializables.Settings
{
    /// <summary>
    /// Selects which analyses and explanations the application shows; for each list, null or empty
    /// means all entries are used.
    /// </summary>
    [Serializable]
    public class AnalysisSettings : ApplicationSettingsBase, IEquatable<AnalysisSettings>
    {
        #region Properties

        /// <summary>
        ///     When set to true, the FacialSkinTour is displayed
        /// </summary>
        public bool UseFacialSkinTour { get; set; }

        /// <summary>
        ///     List of FacialSkinTour Measurements that shall be shown within the Tour. An empty list or null means, that all
        ///     measures shall be taken
        /// </summary>
        public List<SkinAnalysisType> UsedFacialSkinTourMeasurements { get; set; }

        /// <summary>
        ///     When set to true, the FaceBodyMeasurements are displayed
        /// </summary>
        public bool UseFaceBodyMeasurements { get; set; }

        /// <summary>
        ///     List of Measurements that shall be shown within the measurements. An empty list or null means, that all
        ///     measurements
        ///     shall be displayed
        /// </summary>
        public List<SkinAnalysisType> UsedFaceBodyMeasurementMeasurements { get; set; }

        /// <summary>
        ///     When set to true, the visioface measurement is displayed
        /// </summary>
        public bool UseVisioface { get; set; }

        /// <summary>
        ///     When set to true, the visioface magnification images are shown
        /// </summary>
        public bool UseVisiofaceMagnify { get; set; }

        /// <summary>
        ///     List of Visioface Measurements that shall be shown. An empty list or null means, that all visiofaceMeasurements
        ///     shall be displayed
        /// </summary>
        public List<SkinAnalysisType> UsedVisiofaceMeasurements { get; set; }

        /// <summary>
        ///     When set to true, the Porphyrine measurement is displayed
        /// </summary>
        public bool UsePorphyrine { get; set; }

        /// <summary>
        ///     When set to true, the sun protection is displayed
        /// </summary>
        public bool UseSunProtection { get; set; }

        /// <summary>
        /// When set to true hair analyzing is used
        /// </summary>
        public bool UseHairAnalysis { get; set; }

        /// <summary>
        ///     When set to true, the explanation of an analysis is displayed after it has been measured within the FacialSkinTour
        /// </summary>
        public bool ShowAnalysisExplanation { get; set; }

        /// <summary>
        ///     List of AnalysisTypes where the explanation is displayed. When it is null or empty and previously
        ///     ShowAnalysisExplanation is set to true, all explanations are displayed.
        /// </summary>
        public List<SkinAnalysisType> ShownAnalysisExplanations { get; set; }

        /// <summary>
        ///     When set to true, the interpreted result is displayed after it has been measured within the FacialSkinTour
        /// </summary>
        public bool ShowInterpretation { get; set; }

        /// <summary>
        ///     List of interpretations that are displayed.
        /// </summary>
        public List<SkinTypeInterpretation> ShownInterpretations { get; set; }

        /// <summary>
        /// When set to true the general recommendations are displayed after a measurement protocol was successfully created.
        /// </summary>
        public bool ShowGeneralRecommendations { get; set; }

        #endregion

        /// <summary>
        /// Lists start empty, which under the null-or-empty rule means all are used; they also give
        /// Equals a non-null receiver.
        /// </summary>
        public AnalysisSettings()
        {
            this.UsedFacialSkinTourMeasurements = new List<SkinAnalysisType>();
            this.UsedFaceBodyMeasurementMeasurements = new List<SkinAnalysisType>();
            this.UsedVisiofaceMeasurements = new List<SkinAnalysisType>();
            this.ShownAnalysisExplanations = new List<SkinAnalysisType>();
            this.ShownInterpretations = new List<SkinTypeInterpretation>();
        }

        /// <summary>
        /// Lists are stored as given and may be null, unlike with the parameterless constructor.
        /// </summary>
        public AnalysisSettings(bool useFacialSkinTour, List<SkinAnalysisType> usedFacialSkinTourMeasurements, bool useFaceBodyMeasurements, List<SkinAnalysisType> usedFaceBodyMeasurementMeasurements, bool useVisioface, bool useVisiofaceMagnify, List<SkinAnalysisType> usedVisiofaceMeasurements, bool usePorphyrine, bool useSunProtection, bool useHairAnalysis, bool showAnalysisExplanation, List<SkinAnalysisType> shownAnalysisExplanations, bool showInterpretation, List<SkinTypeInterpretation> shownInterpretations, bool showGeneralRecommendations)
        {
            this.UseFacialSkinTour = useFacialSkinTour;
            this.UsedFacialSkinTourMeasurements = usedFacialSkinTourMeasurements;
            this.UseFaceBodyMeasurements = useFaceBodyMeasurements;
            this.UsedFaceBodyMeasurementMeasurements = usedFaceBodyMeasurementMeasurements;
            this.UseVisioface = useVisioface;
            this.UseVisiofaceMagnify = useVisiofaceMagnify;
            this.UsedVisiofaceMeasurements = usedVisiofaceMeasurements;
            this.UsePorphyrine = usePorphyrine;
            this.UseSunProtection = useSunProtection;
            this.UseHairAnalysis = useHairAnalysis;
            this.ShowAnalysisExplanation = showAnalysisExplanation;
            this.ShownAnalysisExplanations = shownAnalysisExplanations;
            this.ShowInterpretation = showInterpretation;
            this.ShownInterpretations = shownInterpretations;
            this.ShowGeneralRecommendations = showGeneralRecommendations;
        }

        #region Methods

        /// <inheritdoc />
        public override bool Equals(ApplicationSettingsBase other)
        {
            // Returns false for null or for a settings object of another type.
            var otherSettings = other as AnalysisSettings;
            return otherSettings != null && this.Equals(otherSettings);
        }

        /// <inheritdoc />
        public bool Equals(AnalysisSettings other)
        {
            // Each list is compared through CheckIfEqualContent on this instance's list, so a null
            // list here depends on that helper's null handling.
            return this.UseFacialSkinTour == other.UseFacialSkinTour &&
                this.UsedFacialSkinTourMeasurements.CheckIfEqualContent(other.UsedFacialSkinTourMeasurements) &&
                this.UseFaceBodyMeasurements == other.UseFaceBodyMeasurements &&
                this.UsedFaceBodyMeasurementMeasurements.CheckIfEqualContent(other.UsedFaceBodyMeasurementMeasurements) &&
                this.UseVisioface == other.UseVisioface &&
                this.UseVisiofaceMagnify == other.UseVisiofaceMagnify &&
                this.UsedVisiofaceMeasurements.CheckIfEqualContent(other.UsedVisiofaceMeasurements) &&
                this.UsePorphyrine == other.UsePorphyrine &&
                this.UseSunProtection == other.UseSunProtection &&
                this.UseHairAnalysis == other.UseHairAnalysis &&
                this.ShowAnalysisExplanation == other.ShowAnalysisExplanation &&
                this.ShownAnalysisExplanations.CheckIfEqualContent(other.ShownAnalysisExplanations) &&
                this.ShowInterpretation == other.ShowInterpretation &&
                this.ShownInterpretations.CheckIfEqualContent(other.ShownInterpretations) &&
                this.ShowGeneralRecommendations == other.ShowGeneralRecommendations;
        }

        #endregion
    }
}

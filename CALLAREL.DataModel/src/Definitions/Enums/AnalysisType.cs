/*
 * Lists the six kinds of analysis, each labelled through a localized resource key.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CALLAREL.Localization;

namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    /// Serialized by name, so the member names are part of the stored format.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AnalysisType
    {
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_FacialSkinTour))]
        FacialSkinTour,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_FaceBodyMeasurements))]
        FaceBodyMeasurements,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_SunProtectionCounselling))]
        SunProtection,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_PorphyrinAnalysis))]
        Porphyrine,
        /// <summary>
        /// Unlike the other members, this one uses a format-style resource key as its label.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.FormatLabel_Analysis))]
        Visioface,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_HairAnalysis))]
        Hair
    }
}

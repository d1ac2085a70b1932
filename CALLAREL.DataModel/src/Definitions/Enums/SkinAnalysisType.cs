/*
 * Lists the measurement and image-capture analyses a session can run. Each member except Undefined
 * gets a localized label through a Display attribute whose Name is a key on UIText.
 * StringEnumConverter writes the member name to JSON, so renaming a member changes stored and
 * exchanged JSON. Reordering members only changes their implicit integers, which run from
 * Undefined 0 to Porphyrin 18.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using CALLAREL.Localization;

namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    /// Represents an analysis type corresponding to the
    /// skin analysis function, e.g.:
    /// - Corneofix (Scaliness)
    /// - SebuFix (Sebum Areas)
    /// - Free Image Capture
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SkinAnalysisType
    {
        /// <summary>
        /// Undefined is 0, so it is also the value of default(SkinAnalysisType). It is the only
        /// member here without a Display attribute, so it carries no label.
        /// </summary>
        Undefined,
        [Display(ResourceType = typeof(UIText), Name = "Label_Moisture")]
        Moisture,
        [Display(ResourceType = typeof(UIText), Name = "Label_TEWLIndexSkinBarrier")]
        Barrier,
        [Display(ResourceType = typeof(UIText), Name = "Label_SebumAmount")]
        Sebum,
        [Display(ResourceType = typeof(UIText), Name = "Label_Elasticity")]
        Elasticity,
        [Display(ResourceType = typeof(UIText), Name = "Label_Redness")]
        Redness,
        [Display(ResourceType = typeof(UIText), Name = "Label_Pigmentation")]
        Pigmentation,
        [Display(ResourceType = typeof(UIText), Name = "Label_Temperature")]
        Temperature,
        [Display(ResourceType = typeof(UIText), Name = "Label_MicrocirculationTemperature")]
        Microcirculation,
        [Display(ResourceType = typeof(UIText), Name = "Label_PhValue")]
        PhValue,
        [Display(ResourceType = typeof(UIText), Name = "Label_Pores")]
        Pores,
        [Display(ResourceType = typeof(UIText), Name = "Label_ComplexionEvenness")]
        Complexion,
        [Display(ResourceType = typeof(UIText), Name = "Label_Spots")]
        Spots,
        [Display(ResourceType = typeof(UIText), Name = "Label_Wrinkles")]
        Wrinkles,
        [Display(ResourceType = typeof(UIText), Name = "Label_CrowsFeet")]
        CrowsFeet,
        [Display(ResourceType = typeof(UIText), Name = "Label_ScalinessCorneofix")]
        Scaliness,
        [Display(ResourceType = typeof(UIText), Name = "Label_SebumArea")]
        Sebufix,
        [Display(ResourceType = typeof(UIText), Name = "Label_FreeImageCapture")]
        FreeImageCapture,
        /// <summary>
        /// Porphyrin is last and implicitly 18. A member added after it would take 19 without
        /// moving any existing value.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_PorphyrinFluorescence")]
        Porphyrin
    }
}

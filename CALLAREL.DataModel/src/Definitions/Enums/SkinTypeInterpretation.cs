/*
 * Names the interpreted result categories that appear with SkinTypeInterpretationRange in a
 * product's usage and blocked selections. It is finer than SkinAnalysisType: sebum, pores, spots
 * and scaliness each split into several members. Every member except FreeImageCapture takes its
 * label from a UIText key. Values run implicitly from Undefined 0 to Porphyrin 24, so inserting a
 * member shifts the integer of every member after it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using CALLAREL.Localization;

namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    ///  Represents a skin type interpretation of an analysis result.
    /// </summary>
    [JsonConverter(typeof(CustomConverter))]
    public enum SkinTypeInterpretation
    {
        /// <summary>
        /// This enum uses CustomConverter instead of StringEnumConverter, so its
        /// JSON form depends on that converter and not on these member names alone.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_Undefined")]
        Undefined,
        [Display(ResourceType = typeof(UIText), Name = "Label_Moisture")]
        Moisture,
        [Display(ResourceType = typeof(UIText), Name = "Label_TEWLIndexSkinBarrier")]
        Barrier,
        [Display(ResourceType = typeof(UIText), Name = "Label_Pigmentation")]
        Pigmentation,
        [Display(ResourceType = typeof(UIText), Name = "Label_SkinTone")]
        PigmentationSkinTone,
        [Display(ResourceType = typeof(UIText), Name = "Label_Redness")]
        Redness,
        [Display(ResourceType = typeof(UIText), Name = "Label_SebumAmount")]
        Sebum,
        /// <summary>
        /// SebumCombined uses Label_Sebum while Sebum uses Label_SebumAmount, so the two members
        /// show different texts.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_Sebum")]
        SebumCombined,
        [Display(ResourceType = typeof(UIText), Name = "Label_Elasticity")]
        Elasticity,
        [Display(ResourceType = typeof(UIText), Name = "Label_Temperature")]
        Temperature,
        /// <summary>
        /// Uses Label_TemperatureDifference rather than the Label_MicrocirculationTemperature key
        /// of SkinAnalysisType.Microcirculation. The same member name therefore shows different
        /// text in the two enums.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_TemperatureDifference")]
        Microcirculation,
        [Display(ResourceType = typeof(UIText), Name = "Label_PhValue")]
        PhValue,
        [Display(ResourceType = typeof(UIText), Name = "Label_CoarsePores")]
        PoresCoarse,
        [Display(ResourceType = typeof(UIText), Name = "Label_FinePores")]
        PoresFine,
        [Display(ResourceType = typeof(UIText), Name = "Label_Pores")]
        PoresCombined,
        [Display(ResourceType = typeof(UIText), Name = "Label_ComplexionEvenness")]
        Complexion,
        [Display(ResourceType = typeof(UIText), Name = "Label_DistinctSpots")]
        SpotsDistinct,
        [Display(ResourceType = typeof(UIText), Name = "Label_SpotStructures")]
        SpotStructures,
        [Display(ResourceType = typeof(UIText), Name = "Label_Wrinkles")]
        Wrinkles,
        [Display(ResourceType = typeof(UIText), Name = "Label_CrowsFeet")]
        CrowsFeet,
        [Display(ResourceType = typeof(UIText), Name = "Label_AmountScaliness")]
        ScalinessAmount,
        [Display(ResourceType = typeof(UIText), Name = "Label_ScalinessEvenness")]
        ScalinessEvenness,
        [Display(ResourceType = typeof(UIText), Name = "Label_SebumArea")]
        SebufixSebum,
        /// <summary>
        /// A Display attribute without ResourceType makes the label the literal "-" instead of a
        /// resource lookup.
        /// </summary>
        [Display(Name = "-")]
        FreeImageCapture,
        /// <summary>
        /// Porphyrin is implicitly 24, the highest value.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_PorphyrinFluorescence")]
        Porphyrin
    }
}

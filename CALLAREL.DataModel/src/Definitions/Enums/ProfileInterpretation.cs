/*
 * Names fourteen properties, plus Undefined, that a profile interpretation can refer to. Each has
 * a localized label, and the enum is serialized to JSON by name.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CALLAREL.Localization;

namespace CALLAREL.DataModel.Definitions.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ProfileInterpretation
    {
        /// <summary>
        /// Undefined is value 0, the default for an unset field.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Undefined))]
        Undefined,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Moisture))]
        Moisture,
        /// <summary>
        /// Several members use a label key named differently from the member: Barrier shows the
        /// TEWL index label and Microcirculation shows the temperature label. Searching by member
        /// name will not find these resource keys.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_TEWLIndexSkinBarrier))]
        Barrier,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_SkinTone))]
        PigmentationSkinTone,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Redness))]
        Redness,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Sebum))]
        Sebum,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Elasticity))]
        Elasticity,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_MicrocirculationTemperature))]
        Microcirculation,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_PhValue))]
        PhValue,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Pores))]
        Pores,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_ComplexionEvenness))]
        Complexion,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Spots))]
        Spots,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_Wrinkles))]
        Wrinkles,
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_ScalinessEvenness))]
        ScalinessEvenness,
        /// <summary>
        /// Porphyrin is the last member; members are serialized by name, so appending or reordering
        /// does not affect JSON, but renaming does.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = nameof(UIText.Label_PorphyrinFluorescence))]
        Porphyrin,
    }
}

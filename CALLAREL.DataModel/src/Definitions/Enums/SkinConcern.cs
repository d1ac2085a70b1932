/*
 * Lists the skin concerns that can be recorded on a measuring session and set as usage or blocked
 * concerns on products. Each is labeled through a UIText resource key and written to JSON by
 * member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using CALLAREL.Localization;

namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    /// Represents a skin concern of a subject in the context of a test session of  analysis.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SkinConcern
    {
        /// <summary>
        /// No member means "none", so SensitiveSkin, as value 0, is what an unset field or
        /// default(SkinConcern) reads as. A concern is left out by leaving it out of a list.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_SensitiveSkin")]
        SensitiveSkin,
        /// <summary>
        /// Shares the Label_Redness key with the Redness members of the analysis and interpretation
        /// enums, so all of them show the same text.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_Redness")]
        Redness,
        [Display(ResourceType = typeof(UIText), Name = "Label_DullSkin")]
        DullSkin,
        [Display(ResourceType = typeof(UIText), Name = "Label_EyeBags")]
        EyeBags,
        [Display(ResourceType = typeof(UIText), Name = "Label_Cellulite")]
        Cellulite, 
        [Display(ResourceType = typeof(UIText), Name = "Label_LinesAndWrinkles")]
        LinesWrinkles,
        [Display(ResourceType = typeof(UIText), Name = "Label_SaggingSkin")]
        SaggingSkin,
        [Display(ResourceType = typeof(UIText), Name = "Label_LargeCoarsePores")]
        LargeCoarsePores,
        [Display(ResourceType = typeof(UIText), Name = "Label_HyperPigmentation")]
        HyperPigmentation, 
        [Display(ResourceType = typeof(UIText), Name = "Label_OilySkin")]
        OilySkin,
        [Display(ResourceType = typeof(UIText), Name = "Label_Impurities")]
        Impurities,
        [Display(ResourceType = typeof(UIText), Name = "Label_DryTensionFeeling")]
        DryTensionFeeling, 
        [Display(ResourceType = typeof(UIText), Name = "Label_StressedSkin")]
        StressedSkin,
        [Display(ResourceType = typeof(UIText), Name = "Label_ChappedLips")]
        ChappedLips,
        /// <summary>
        /// UnevenSkinTone is 14, the last of 15 implicitly numbered members.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_UnevenSkinTone")]
        UnevenSkinTone
    }
}

/*
 * Lists the named result bands for interpretations, grouped by a name prefix that echoes a
 * SkinTypeInterpretation member. Many bands share UIText keys such as Label_Few, Label_Medium and
 * Label_Many. Explicit initializers on five members fix where each following group starts and
 * leave unused gaps between groups. StringEnumConverter writes member names to JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using CALLAREL.Localization;

namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    /// Represents a specific low, medium, or high range within the range of a specific interpretation of skin type.
    /// A range would be, for example, "dry" or "slightly dry" for Moisture,
    /// "low oil" for Sebum or "pronounced" for Spots.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SkinTypeInterpretationRange
    {
        /// <summary>
        /// Undefined is 0 and is default(SkinTypeInterpretationRange). The members after it count
        /// up implicitly, so MoistureDry is 1 and SebumLowOil reaches 16.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_Undefined")]
        Undefined,
        [Display(ResourceType = typeof(UIText), Name = "Label_Dry")]
        MoistureDry,
        [Display(ResourceType = typeof(UIText), Name = "Label_SlightlyDry")]
        MoistureSlightlyDry,
        [Display(ResourceType = typeof(UIText), Name = "Label_PreventLoss")]
        MoisturePreventLoss,
        [Display(ResourceType = typeof(UIText), Name = "Label_PreventiveBarrierProtection")]
        BarrierPreventiveProtection,
        [Display(ResourceType = typeof(UIText), Name = "Label_BarrierProtectionRecommended")]
        BarrierProtectionRecommended,
        /// <summary>
        /// Pigmentation has two groups: Fair and Dark (6 and 7), then the SkinTone bands Even,
        /// Medium and Uneven (8 to 10), matching Pigmentation and PigmentationSkinTone by name.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_Fair")]
        PigmentationFair,
        [Display(ResourceType = typeof(UIText), Name = "Label_Dark")]
        PigmentationDark,
        [Display(ResourceType = typeof(UIText), Name = "Label_Even")]
        PigmentationSkinToneEven,
        [Display(ResourceType = typeof(UIText), Name = "Label_Medium")]
        PigmentationSkinToneMedium,
        [Display(ResourceType = typeof(UIText), Name = "Label_Uneven")]
        PigmentationSkinToneUneven,

        /// <summary>
        /// The blank lines only separate groups. The Redness bands continue the count at 11, 12 and
        /// 13.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_Barely")]
        RednessBarely,
        [Display(ResourceType = typeof(UIText), Name = "Label_SlightlyIncreased")]
        RednessSlightyIncreased,
        [Display(ResourceType = typeof(UIText), Name = "Label_Increased")]
        RednessIncreased,
        [Display(ResourceType = typeof(UIText), Name = "Label_Oily")]
        SebumOily,
        [Display(ResourceType = typeof(UIText), Name = "Label_Balanced")]
        SebumBalanced,
        [Display(ResourceType = typeof(UIText), Name = "Label_LowOil")]
        SebumLowOil,
        /// <summary>
        /// The initializer skips 17: SebumCombinedBalancedOily is 18, and the two members after it
        /// are 19 and 20. Adding two members above this line would make the second of them 18 as
        /// well, which C# accepts silently, leaving two names on one value.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_BalancedToOily")]
        SebumCombinedBalancedOily = 18,
        [Display(ResourceType = typeof(UIText), Name = "Label_CombinationSkin")]
        SebumCombinedCombinationSkin,
        [Display(ResourceType = typeof(UIText), Name = "Label_BalancedToLowOil")]
        SebumCombinedBalancedLowOil,

        /// <summary>
        /// Jumps to 23, leaving 21 and 22 unused, so the Elasticity bands are 23 to 25.
        /// Label_PreventLoss is shared with MoisturePreventLoss.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_PreventLoss")]
        ElasticityPreventLoss = 23,
        [Display(ResourceType = typeof(UIText), Name = "Label_SlightlyReduced")]
        ElasticitySlightlyReduced,
        [Display(ResourceType = typeof(UIText), Name = "Label_Reduced")]
        ElasticityReduced,

        /// <summary>
        /// Starts at 28, leaving 26 and 27 unused. From here the count runs with no further breaks
        /// through Microcirculation (28 to 30), PhValue (31 to 33), the three pore groups (34 to
        /// 45), Complexion (46 to 48) and Spots (49 to 51).
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_Reduced")]
        MicrocirculationReduced = 28,
        [Display(ResourceType = typeof(UIText), Name = "Label_SlightlyReduced")]
        MicrocirculationSlightlyReduced,
        [Display(ResourceType = typeof(UIText), Name = "Label_Normal")]
        MicrocirculationNormal,

        [Display(ResourceType = typeof(UIText), Name = "Label_Low")]
        PhValueAcidicRange,
        [Display(ResourceType = typeof(UIText), Name = "Label_Normal")]
        PhValueNormal,
        [Display(ResourceType = typeof(UIText), Name = "Label_Increased")]
        PhValueIncreased,

        [Display(ResourceType = typeof(UIText), Name = "Label_Few")]
        PoresFineFew,
        [Display(ResourceType = typeof(UIText), Name = "Label_Medium")]
        PoresFineMedium,
        [Display(ResourceType = typeof(UIText), Name = "Label_Many")]
        PoresFineMany,
        [Display(ResourceType = typeof(UIText), Name = "Label_Few")]
        PoresCoarseFew,
        [Display(ResourceType = typeof(UIText), Name = "Label_Medium")]
        PoresCoarseMedium,
        [Display(ResourceType = typeof(UIText), Name = "Label_Many")]
        PoresCoarseMany,
        /// <summary>
        /// PoresCombined has six bands, not three. Their integers (40 to 45) do not follow the
        /// few-to-many order of their labels, so comparing the values does not rank the bands.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_Few")]
        PoresCombinedFew,
        [Display(ResourceType = typeof(UIText), Name = "Label_MediumToMany")]
        PoresCombinedMediumMany,
        [Display(ResourceType = typeof(UIText), Name = "Label_ManyFinePores")]
        PoresCombinedManyFine,
        [Display(ResourceType = typeof(UIText), Name = "Label_FewToMedium")]
        PoresCombinedFewMedium,
        [Display(ResourceType = typeof(UIText), Name = "Label_Many")]
        PoresCombinedMany,
        [Display(ResourceType = typeof(UIText), Name = "Label_Medium")]
        PoresCombinedMedium,

        [Display(ResourceType = typeof(UIText), Name = "Label_Even")]
        ComplexionEven,
        [Display(ResourceType = typeof(UIText), Name = "Label_Medium")]
        ComplexionMedium,
        [Display(ResourceType = typeof(UIText), Name = "Label_Uneven")]
        ComplexionUneven,

        [Display(ResourceType = typeof(UIText), Name = "Label_Few")]
        SpotsFew,
        [Display(ResourceType = typeof(UIText), Name = "Label_Medium")]
        SpotsMedium,
        [Display(ResourceType = typeof(UIText), Name = "Label_Pronounced")]
        SpotsPronounced,

        /// <summary>
        /// Jumps to 55, leaving 52 to 54 unused. Wrinkles runs 55 to 57, then ScalinessAmount 58 to
        /// 60 and ScalinessEvenness 61 to 63.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_Few")]
        WrinklesFew = 55,
        [Display(ResourceType = typeof(UIText), Name = "Label_Medium")]
        WrinklesMedium,
        [Display(ResourceType = typeof(UIText), Name = "Label_Many")]
        WrinklesMany,

        [Display(ResourceType = typeof(UIText), Name = "Label_Low")]
        ScalinessAmountLow,
        [Display(ResourceType = typeof(UIText), Name = "Label_Medium")]
        ScalinessAmountMedium,
        [Display(ResourceType = typeof(UIText), Name = "Label_High")]
        ScalinessAmountHigh,

        [Display(ResourceType = typeof(UIText), Name = "Label_Even")]
        ScalinessEvennessEven,
        [Display(ResourceType = typeof(UIText), Name = "Label_Medium")]
        ScalinessEvennessMedium,
        [Display(ResourceType = typeof(UIText), Name = "Label_Uneven")]
        ScalinessEvennessUneven,

        /// <summary>
        /// Jumps to 67, leaving 64 to 66 unused, so the Porphyrin bands are 67 to 69.
        /// </summary>
        [Display(ResourceType = typeof(UIText), Name = "Label_Few")]
        PorphyrinFew = 67,
        [Display(ResourceType = typeof(UIText), Name = "Label_Medium")]
        PorphyrinMedium,
        [Display(ResourceType = typeof(UIText), Name = "Label_Many")]
        PorphyrinMany,
    }
}

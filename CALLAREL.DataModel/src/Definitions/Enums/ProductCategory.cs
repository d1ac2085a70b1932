/*
 * Sorts care products into twenty-five categories covering facial care, make-up, body care, sun
 * care and hair care, each shown with a localized label. The resource type is written with its
 * full namespace because no using directive imports it.
 */
using System.ComponentModel.DataAnnotations;

namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    /// Has no converter attribute, so the numbers follow declaration order from Other = 0 to
    /// HairTreatment = 24. New members belong at the end so that existing numbers stay unchanged.
    /// </summary>
    public enum ProductCategory
    {
        /// <summary>
        /// Other comes first, so it is the default for an unset field.
        /// </summary>
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_Other))]
        Other,
        /// <summary>
        /// Cleansing through OtherFacialCare, values 1 to 8, cover facial care.
        /// </summary>
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_Cleansing))]
        Cleansing,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_Daycare))]
        Daycare,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_Nightcare))]
        Nightcare,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_RefreshmentToning))]
        RefreshmentToning,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_SupplementaryFacialCare))]
        SupplementaryFacialCare,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_NutritionalSupplement))]
        NutritionalSupplement,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_FacialTreatment))]
        FacialTreatment,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_OtherFacialCare))]
        OtherFacialCare,
        /// <summary>
        /// MakeUpCosmetics (9) stands alone between the facial group and the body group.
        /// </summary>
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_MakeUpCosmetics))]
        MakeUpCosmetics,
        /// <summary>
        /// BodyCare through BodyTreatment, values 10 to 14, cover body, hand and nail care.
        /// </summary>
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_BodyCare))]
        BodyCare,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_HandCare))]
        HandCare,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_NailCare))]
        NailCare,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_OtherBodyCare))]
        OtherBodyCare,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_BodyTreatment))]
        BodyTreatment,
        /// <summary>
        /// SunProtection through NutritionalSupplementSun, values 15 to 18, form the sun care
        /// group.
        /// </summary>
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_SunProtection))]
        SunProtection,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_AfterSun))]
        AfterSun,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_SupplementarySunCare))]
        SupplementarySunCare,
        /// <summary>
        /// The sun and hair groups each have their own supplement member, separate from the general
        /// NutritionalSupplement (6) in the first group.
        /// </summary>
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_NutritionalSupplementSun))]
        NutritionalSupplementSun,
        /// <summary>
        /// Shampoo through HairTreatment, values 19 to 24, cover hair care; the trailing comma lets
        /// new members be appended.
        /// </summary>
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_Shampoo))]
        Shampoo,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_Conditioner))]
        Conditioner,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_IntensiveHairCare))]
        IntensiveHairCare,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_Styling))]
        Styling,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_NutritionalSupplementHair))]
        NutritionalSupplementHair,
        [Display(ResourceType = typeof(CALLAREL.Localization.UIText), Name = nameof(CALLAREL.Localization.UIText.Label_HairTreatment))]
        HairTreatment,
    }
}

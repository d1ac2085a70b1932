/*
 * Classifies ProductCategory values with stateless switch expressions: whether a category is in
 * the sun-care group, whether a sun protection factor applies, and which ProductVisual stands for
 * it. The three methods don't call each other and share no state. Any category without its own arm
 * falls to the default, which gives false for the two checks and CanOpen for the visual.
 */
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.DataModel.Extensions
{
    public static class ProductCategoryExtensions
    {
        /// <summary>
        /// True for exactly four categories: SunProtection, AfterSun, SupplementarySunCare and
        /// NutritionalSupplementSun.
        /// </summary>
        public static bool IsSunCategory(this ProductCategory category)
        {
            return category switch
            {
                ProductCategory.SunProtection => true,
                ProductCategory.AfterSun => true,
                ProductCategory.SupplementarySunCare => true,
                ProductCategory.NutritionalSupplementSun => true,
                _ => false,
            };
        }

        /// <summary>
        /// Determines if category is one where a sun protection factor is relevant.
        /// </summary>
        public static bool IsSPFCategory(this ProductCategory category)
        {
            // Only SunProtection returns true, so this is a strict subset of IsSunCategory:
            // AfterSun, for instance, counts as a sun category but gives false here.
            return category switch
            {
                ProductCategory.SunProtection => true,
                _ => false,
            };
        }

        /// <summary>
        /// Gets the <see cref="ProductVisual"/> which corresponds to the given <see cref="ProductCategory"/>.
        /// </summary>
        public static ProductVisual ToProductVisual(this ProductCategory category)
        {
            // Many categories share one visual: Other, Daycare, Nightcare and OtherFacialCare all
            // give CanOpen, and the three nutritional supplement categories all give Supplements.
            // The mapping therefore can't be reversed to recover a category. Because the default
            // arm also returns CanOpen, a category without an arm here shows the same visual as
            // Other instead of failing.
            return category switch
            {
                ProductCategory.Other => ProductVisual.CanOpen,
                ProductCategory.Cleansing => ProductVisual.Dispenser,
                ProductCategory.Daycare => ProductVisual.CanOpen,
                ProductCategory.Nightcare => ProductVisual.CanOpen,
                ProductCategory.RefreshmentToning => ProductVisual.Vaporizer,
                ProductCategory.SupplementaryFacialCare => ProductVisual.Serum,
                ProductCategory.NutritionalSupplement => ProductVisual.Supplements,
                ProductCategory.FacialTreatment => ProductVisual.TreatmentHair,
                ProductCategory.OtherFacialCare => ProductVisual.CanOpen,
                ProductCategory.MakeUpCosmetics => ProductVisual.Makeup,
                ProductCategory.BodyCare => ProductVisual.Dispenser,
                ProductCategory.HandCare => ProductVisual.TubeDiagonal,
                ProductCategory.NailCare => ProductVisual.NailPolish,
                ProductCategory.OtherBodyCare => ProductVisual.Dispenser,
                ProductCategory.BodyTreatment => ProductVisual.Treatment,
                ProductCategory.SunProtection => ProductVisual.TubeSun,
                ProductCategory.AfterSun => ProductVisual.Containers,
                ProductCategory.SupplementarySunCare => ProductVisual.TubeSun,
                ProductCategory.NutritionalSupplementSun => ProductVisual.Supplements,
                ProductCategory.Shampoo => ProductVisual.Containers,
                ProductCategory.Conditioner => ProductVisual.Containers,
                ProductCategory.IntensiveHairCare => ProductVisual.Tube,
                ProductCategory.Styling => ProductVisual.Spray,
                ProductCategory.NutritionalSupplementHair => ProductVisual.Supplements,
                ProductCategory.HairTreatment => ProductVisual.TreatmentHair,
                _ => ProductVisual.CanOpen,
            };
        }
    }
}

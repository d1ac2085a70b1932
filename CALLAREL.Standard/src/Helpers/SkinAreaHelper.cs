/*
 * Each product category is mapped to one of three fixed area arrays or a concatenation of them.
 * ProductCategoryHelper calls GetSkinAreasByCategories with one category at a time and keeps a
 * category when its areas intersect the requested ones.
 */
using System.Collections.Generic;
using System.Linq;
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Standard.Helpers
{
    /// <summary>
    /// Tells which skin areas the products of a category are meant for.
    /// </summary>
    public static class SkinAreaHelper
    {
        /// <summary>
        /// Both the single cheeks and the combined Cheeks are listed, so a measurement on any of
        /// them matches facial categories.
        /// </summary>
        private static readonly PhysicalMeasurePoint[] FaceAreas = { PhysicalMeasurePoint.Face, PhysicalMeasurePoint.Forehead, PhysicalMeasurePoint.EyeRegion, PhysicalMeasurePoint.Temple,
                                                                     PhysicalMeasurePoint.LeftCheek, PhysicalMeasurePoint.RightCheek, PhysicalMeasurePoint.Cheeks, PhysicalMeasurePoint.Chin };
        /// <summary>
        /// Hands belongs to the body areas and is also the only area of hand and nail care.
        /// </summary>
        private static readonly PhysicalMeasurePoint[] BodyAreas = { PhysicalMeasurePoint.NeckDecollete, PhysicalMeasurePoint.Chest, PhysicalMeasurePoint.Back, PhysicalMeasurePoint.Arms,
                                                                     PhysicalMeasurePoint.Hands, PhysicalMeasurePoint.Legs, PhysicalMeasurePoint.Feet };
        private static readonly PhysicalMeasurePoint[] HairAreas = { PhysicalMeasurePoint.HairScalp };

        /// <summary>
        /// Example: {HandCare, BodyCare} gives Hands, then the seven body areas. Distinct drops the
        /// second Hands, leaving seven areas. An empty input gives an empty sequence.
        /// </summary>
        public static IEnumerable<PhysicalMeasurePoint> GetSkinAreasByCategories(IEnumerable<ProductCategory> categories)
        {
            return categories.SelectMany(GetSkinAreasByCategory).Distinct();
        }

        private static IEnumerable<PhysicalMeasurePoint> GetSkinAreasByCategory(ProductCategory category)
        {
            // The discard arm catches every category not listed, including Other, and maps it to
            // all face, body and hair areas.
            return category switch
            {
                ProductCategory.Cleansing or ProductCategory.Daycare or ProductCategory.Nightcare or ProductCategory.RefreshmentToning
                    or ProductCategory.SupplementaryFacialCare or ProductCategory.NutritionalSupplement or ProductCategory.FacialTreatment
                    or ProductCategory.OtherFacialCare or ProductCategory.MakeUpCosmetics => FaceAreas,
                ProductCategory.BodyCare or ProductCategory.OtherBodyCare or ProductCategory.BodyTreatment => BodyAreas,
                ProductCategory.HandCare or ProductCategory.NailCare => new[] { PhysicalMeasurePoint.Hands },
                ProductCategory.SunProtection or ProductCategory.AfterSun or ProductCategory.SupplementarySunCare
                    or ProductCategory.NutritionalSupplementSun => FaceAreas.Concat(BodyAreas),
                ProductCategory.Shampoo or ProductCategory.Conditioner or ProductCategory.IntensiveHairCare or ProductCategory.Styling
                    or ProductCategory.NutritionalSupplementHair or ProductCategory.HairTreatment => HairAreas,
                _ => FaceAreas.Concat(BodyAreas).Concat(HairAreas),
            };
        }
    }
}

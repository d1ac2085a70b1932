using System.Collections.Generic;
using System.Linq;
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Standard.Helpers
{
    public static class ProductCategoryHelper
    {
        /// <summary>
        /// The categories whose products are meant for any of the given skin areas.
        /// </summary>
        public static IEnumerable<ProductCategory> GetFaceBodyCategoriesBySkinAreas(IEnumerable<PhysicalMeasurePoint> skinAreas)
        {
            return JALDATIX.Standard.Helpers.EnumHelper.GetAllValues<ProductCategory>()
                .Where(c => SkinAreaHelper.GetSkinAreasByCategories(new[] { c }).Intersect(skinAreas).Any())
                .ToList();
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Standard.Helpers
{
    public static partial class SortOrderHelper
    {
        /// <summary>
        /// Categories in the order of their enum (face, body, sun, hair), with Other last.
        /// </summary>
        public static IEnumerable<ProductCategory> SortProductCategories(IEnumerable<ProductCategory> categories)
        {
            return categories.OrderBy(c => c == ProductCategory.Other).ThenBy(c => c).ToList();
        }
    }
}

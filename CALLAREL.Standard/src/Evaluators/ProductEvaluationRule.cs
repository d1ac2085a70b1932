using CALLAREL.DataModel.Definitions.Enums;
using System.Collections.Generic;

namespace CALLAREL.Standard.Evaluators
{
    /// <summary>
    /// The criteria of a product evaluation: the categories considered (null for all) and the
    /// number of brand groups kept per category.
    /// </summary>
    public sealed class ProductEvaluationRule
    {
        public IEnumerable<ProductCategory> UsedCategories { get; private set; }

        public int MaxGroupsPerCategory { get; private set; }

        public ProductEvaluationRule(IEnumerable<ProductCategory> usedCategories, int maxGroupsPerCategory)
        {
            UsedCategories = usedCategories;
            MaxGroupsPerCategory = maxGroupsPerCategory;
        }
    }
}

/*
 * Groups product groups under one category and records whether the user added the category by
 * hand. The constructor copies the given groups, and AddGroup appends more later.
 */
using CALLAREL.DataModel.Definitions.Enums;
using System.Collections.Generic;

namespace CALLAREL.Standard.Evaluators
{
    /// <summary>
    /// Holds the product groups of several brands for one category.
    /// </summary>
    public sealed class CategoryProductGroupList
    {
        private ProductCategory _category;
        public ProductCategory Category
        {
            get { return _category; }
            private set { _category = value; }
        }

        private List<ProductGroup> _groups;
        public List<ProductGroup> Groups
        {
            get { return _groups; }
            private set { _groups = value; }
        }

        /// <summary>
        /// True for a category the user added by hand.
        /// </summary>
        private bool _isManualRecommendation;
        public bool IsManualRecommendation
        {
            get { return _isManualRecommendation; }
            private set { _isManualRecommendation = value; }
        }

        public CategoryProductGroupList(ProductCategory category, IEnumerable<ProductGroup> groups, bool isManual)
        {
            Category = category;
            // Copies into a new list so later changes to the caller's collection do not show up
            // here; a null argument makes the List constructor throw.
            Groups = new List<ProductGroup>(groups);
            IsManualRecommendation = isManual;
        }

        public void AddGroup(ProductGroup group)
        {
            // Appends without a duplicate check, so adding the same group twice lists it twice.
            Groups.Add(group);
        }
    }
}

/*
 * Collects the product groups of one brand and reports their mean points.
 */
using CALLAREL.DataModel.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.Standard.Evaluators
{
    public sealed class ProductGroupList
    {
        private EBrandBase _brand;
        public EBrandBase Brand
        {
            get { return _brand; }
            private set { _brand = value; }
        }

        private List<ProductGroup> _groups;
        public List<ProductGroup> Groups
        {
            get { return _groups; }
            private set { _groups = value; }
        }

        /// <summary>
        /// Mean of the groups' points: groups with 10 and 20 give 15. With no groups, the double
        /// division 0.0 / 0 gives NaN.
        /// </summary>
        public double TotalPoints
        {
            get { return Groups.Sum(a => a.TotalPoints) / Groups.Count(); }
        }

        public ProductGroupList(EBrandBase brand, IEnumerable<ProductGroup> groups)
        {
            Brand = brand;
            Groups = new List<ProductGroup>(groups);
        }

        /// <summary>
        /// Replaces the whole list with a copy of the given groups.
        /// </summary>
        public void SetGroups(IEnumerable<ProductGroup> groups)
        {
            Groups = new List<ProductGroup>(groups);
        }

        public void AddGroup(ProductGroup group)
        {
            Groups.Add(group);
        }
    }
}

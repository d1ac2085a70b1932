/*
 * Decides whether an EProductBase meets a set of adjustable criteria, and filters sequences of
 * products with that decision. Each criterion sits in a FilterSetting whose Setting the private
 * check methods read. Check combines their Passed, Skipped or Failed results, and Apply runs Check
 * on each element. ResetFilter writes back the same values the constructor starts with, so the two
 * must be changed together.
 */
using System.Collections.Generic;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using System.Linq;

namespace CALLAREL.DataModel.Filters
{
    public class EProductBaseFilter : FilterBase<EProductBase>
    {
        public FilterSetting<IBrand> Brand { get; set; }
        public FilterSetting<ProductCategory?> Category { get; set; }
        public FilterSetting<Gender?> GenderSpecification { get; set; }
        public FilterSetting<AgeGroup> MinAgeGroup { get; set; }
        public FilterSetting<AgeGroup> MaxAgeGroup { get; set; }
        public FilterSetting<IEnumerable<PhysicalMeasurePoint>> SkinAreas { get; set; }
        public FilterSetting<bool> IsFavorite { get; set; }
        public FilterSetting<bool> IsHidden { get; set; }

        /// <summary>
        /// With these starting values the brand, category, gender, favorite and hidden checks are
        /// skipped. The age check has no skipped state and always compares against MinAgeGroup and
        /// MaxAgeGroup.
        /// </summary>
        public EProductBaseFilter()
        {
            Brand = new FilterSetting<IBrand>(null);
            Category = new FilterSetting<ProductCategory?>(null);
            GenderSpecification = new FilterSetting<Gender?>(null);
            MinAgeGroup = new FilterSetting<AgeGroup>(AgeGroup.AgeGroupUnder20);
            MaxAgeGroup = new FilterSetting<AgeGroup>(AgeGroup.AgeGroup80plus);
            SkinAreas = new FilterSetting<IEnumerable<PhysicalMeasurePoint>>(null);
            IsFavorite = new FilterSetting<bool>(false);
            IsHidden = new FilterSetting<bool>(false);
        }

        /// <summary>
        /// Every check runs before the results are inspected. The product is accepted unless at
        /// least one check returns Failed, and Skipped counts the same as Passed. A product with
        /// all optional settings off still has to pass the age check.
        /// </summary>
        public override bool Check(EProductBase product)
        {
            List<FilterResult> results = new List<FilterResult>();

            results.Add(CheckBrand(product.Brand));
            results.Add(CheckProductType(product.Categories));
            results.Add(CheckGenderSpecification(product.GenderSpecification));
            results.Add(CheckAgeGroup(product.MinAgeGroup, product.MaxAgeGroup));
            results.Add(CheckIsFavorite(product.IsFavorite));
            results.Add(CheckIsHidden(product.IsHidden));

            if (results.Any(r => r == FilterResult.Failed))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Where is deferred, so Check runs only while the result is enumerated. It uses the
        /// settings as they are at that moment, and runs again on each new enumeration.
        /// </summary>
        public override IEnumerable<EProductBase> Apply(IEnumerable<EProductBase> values)
        {
            return values.Where(v => Check(v));
        }

        public override void ResetFilter()
        {
            Brand.Setting = null;
            Category.Setting = null;
            GenderSpecification.Setting = null;
            MinAgeGroup.Setting = AgeGroup.AgeGroupUnder20;
            MaxAgeGroup.Setting = AgeGroup.AgeGroup80plus;
            SkinAreas.Setting = null;
            IsFavorite.Setting = false;
            IsHidden.Setting = false;
        }

        private FilterResult CheckBrand(IBrand brand)
        {
            if (Brand.Setting == null)
            {
                return FilterResult.Skipped;
            }

            // A product without a brand fails whenever a brand is set. Equality follows the
            // configured brand's Equals.
            if (brand != null && Brand.Setting.Equals(brand))
            {
                return FilterResult.Passed;
            }

            return FilterResult.Failed;
        }

        private FilterResult CheckProductType(IEnumerable<ProductCategory> productTypes)
        {
            if (Category.Setting == null)
            {
                return FilterResult.Skipped;
            }

            // Passes if any of the product's categories equals the setting, so an empty category
            // list fails.
            if (productTypes.Any(productType => productType == Category.Setting))
            {
                return FilterResult.Passed;
            }

            return FilterResult.Failed;
        }

        private FilterResult CheckGenderSpecification(Gender genderSpecification)
        {
            Gender? genderSpecificationFilter = GenderSpecification.Setting;
            if (genderSpecificationFilter == null)
            {
                return FilterResult.Skipped;
            }

            if (genderSpecificationFilter == genderSpecification)
            {
                return FilterResult.Passed;
            }

            return FilterResult.Failed;
        }

        private FilterResult CheckAgeGroup(AgeGroup minAgeGroup, AgeGroup maxAgeGroup)
        {
            // The enum values are compared by their underlying order, so the product's range must
            // lie inside the configured one. With the default settings a product passes when its
            // MinAgeGroup is not below AgeGroupUnder20 and its MaxAgeGroup is not above
            // AgeGroup80plus in that order.
            if (MinAgeGroup.Setting <= minAgeGroup && MaxAgeGroup.Setting >= maxAgeGroup)
            {
                return FilterResult.Passed;
            }

            return FilterResult.Failed;
        }

        private FilterResult CheckIsFavorite(bool isFavorite)
        {
            // A false setting ignores the flag rather than requiring non-favorites, so only a true
            // setting narrows the list to favorites.
            if (!IsFavorite.Setting)
            {
                return FilterResult.Skipped;
            }

            if (isFavorite)
            {
                return FilterResult.Passed;
            }

            return FilterResult.Failed;
        }

        private FilterResult CheckIsHidden(bool isHidden)
        {
            // Same pattern as the favorite check: false ignores the flag, and true keeps only
            // hidden products.
            if (!IsHidden.Setting)
            {
                return FilterResult.Skipped;
            }

            if (isHidden)
            {
                return FilterResult.Passed;
            }

            return FilterResult.Failed;
        }
    }
}

using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.Standard.Evaluators;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using CALLAREL.Standard.ViewModels.Entities.Take;
using System.Collections.Generic;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Encapsulates parameters for the product recommendation dialog view model.
    /// </summary>
    public class ProductRecommendationDialogVMParameters
    {
        /// <summary>
        /// Every input field holds exactly the reference the caller passed, with no copy. Changes
        /// either side makes to a list show up on the other.
        /// </summary>
        private AnalysisType? _analysisType;
        private ESubjectViewModel _customer;
        /// <summary>
        /// Kept as a plain IEnumerable and never materialized. A lazy query passed here runs again
        /// each time SkinConcerns is enumerated.
        /// </summary>
        private IEnumerable<SkinConcern> _skinConcerns;
        /// <summary>
        /// Like SkinConcerns, a deferred sequence here is re-evaluated on every enumeration, so its
        /// contents can differ between reads.
        /// </summary>
        private IEnumerable<SkinAnalysisETakeViewModelBase> _takes;
        private List<ProductGroupList> _allProductGroups;
        private List<CategoryProductGroupList> _categorizedProductGroups;
        private List<EProductBase> _remainingProducts;
        /// <summary>
        /// The three result fields are not touched by the constructor and stay null until something
        /// assigns them. Readers must treat null as "no result set".
        /// </summary>
        private List<ProductGroupList> _resultAllCategorizedProductGroups;
        private List<CategoryProductGroupList> _resultCategorizedProductGroups;
        private List<EProductBase> _resultRemainingProducts;


        /// <summary>
        /// Gets or sets the analysis type.
        /// </summary>
        public AnalysisType? AnalysisType
        {
            get { return _analysisType; }
            set
            {
                _analysisType = value;
            }
        }
        /// <summary>
        /// Gets or sets the customer.
        /// </summary>
        public ESubjectViewModel Customer
        {
            get { return _customer; }
            set
            {
                _customer = value;
            }
        }
        /// <summary>
        /// Gets or sets the skin concerns.
        /// </summary>
        public IEnumerable<SkinConcern> SkinConcerns
        {
            get { return _skinConcerns; }
            set
            {
                // No null check. A null passed to the constructor is stored as is.
                _skinConcerns = value;
            }
        }
        /// <summary>
        /// Gets or sets the skin analysis takes.
        /// </summary>
        public IEnumerable<SkinAnalysisETakeViewModelBase> Takes
        {
            get { return _takes; }
            set
            {
                _takes = value;
            }
        }

        /// <summary>
        /// Gets or sets all product groups.
        /// </summary>
        public List<ProductGroupList> AllProductGroups
        {
            get { return _allProductGroups; }
            set
            {
                _allProductGroups = value;
            }
        }
        /// <summary>
        /// Gets or sets the categorized product groups.
        /// </summary>
        public List<CategoryProductGroupList> CategorizedProductGroups
        {
            get { return _categorizedProductGroups; }
            set
            {
                _categorizedProductGroups = value;
            }
        }
        /// <summary>
        /// Gets or sets the remaining products.
        /// </summary>
        public List<EProductBase> RemainingProducts
        {
            get { return _remainingProducts; }
            set
            {
                _remainingProducts = value;
            }
        }

        /// <summary>
        /// Gets or sets all result categorized product groups.
        /// </summary>
        public List<ProductGroupList> ResultAllCategorizedProductGroups
        {
            get { return _resultAllCategorizedProductGroups; }
            set
            {
                // The type matches AllProductGroups (ProductGroupList), not the categorized lists,
                // despite the name. Assign values of that type here.
                _resultAllCategorizedProductGroups = value;
            }
        }
        /// <summary>
        /// Gets or sets the result categorized product groups.
        /// </summary>
        public List<CategoryProductGroupList> ResultCategorizedProductGroups
        {
            get { return _resultCategorizedProductGroups; }
            set
            {
                _resultCategorizedProductGroups = value;
            }
        }
        /// <summary>
        /// Gets or sets the result remaining products.
        /// </summary>
        public List<EProductBase> ResultRemainingProducts
        {
            get { return _resultRemainingProducts; }
            set
            {
                _resultRemainingProducts = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductRecommendationDialogVMParameters"/> class.
        /// </summary>
        /// <param name="analysisType">The analysis type.</param>
        /// <param name="customer">The customer.</param>
        /// <param name="skinConcerns">The skin concerns.</param>
        /// <param name="takes">The skin analysis takes.</param>
        /// <param name="allProductGroups">All product groups.</param>
        /// <param name="categorizedProductGroups">The categorized product groups.</param>
        /// <param name="remainingProducts">The remaining products.</param>
        public ProductRecommendationDialogVMParameters(AnalysisType? analysisType,
            ESubjectViewModel customer,
            IEnumerable<SkinConcern> skinConcerns,
            IEnumerable<SkinAnalysisETakeViewModelBase> takes,
            List<ProductGroupList> allProductGroups,
            List<CategoryProductGroupList> categorizedProductGroups,
            List<EProductBase> remainingProducts)
        {
            // Inputs are assigned in one pass through the property setters. The setters only store
            // the value, so the order of these lines does not matter.
            AnalysisType = analysisType;
            Customer = customer;
            SkinConcerns = skinConcerns;
            Takes = takes;
            AllProductGroups = allProductGroups;
            CategorizedProductGroups = categorizedProductGroups;
            // No result property is initialized here. A dialog that closes without assigning them
            // leaves the caller reading null.
            RemainingProducts = remainingProducts;
        }
    }
}

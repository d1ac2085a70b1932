using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Filters;
using System.Collections.Generic;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Encapsulates parameters for the product selection dialog view model.
    /// </summary>
    public class ProductSelectionDialogVMParameters
    {
        private IEnumerable<EProductBase> _products;
        private IEnumerable<EProductBase> _defaultProducts;
        private IEnumerable<EBrandBase> _brands;
        private EProductBaseFilter _filter;
        /// <summary>
        /// SelectedProducts is never set by the constructor, so it stays null until assigned.
        /// </summary>
        private IEnumerable<EProductBase> _selectedProducts;
        /// <summary>
        /// Unlike the other fields, this one is always non-null after construction because the
        /// constructor creates an empty list for it.
        /// </summary>
        private List<EProductBase> _addedProducts;

        /// <summary>
        /// Gets or sets the products.
        /// </summary>
        public IEnumerable<EProductBase> Products
        {
            get { return _products; }
            set
            {
                // Stored by reference. A lazy sequence here is re-evaluated on every enumeration.
                _products = value;
            }
        }
        /// <summary>
        /// Gets or sets the default products.
        /// </summary>
        public IEnumerable<EProductBase> DefaultProducts
        {
            get { return _defaultProducts; }
            set
            {
                _defaultProducts = value;
            }
        }
        /// <summary>
        /// Gets or sets the brands.
        /// </summary>
        public IEnumerable<EBrandBase> Brands
        {
            get { return _brands; }
            set
            {
                _brands = value;
            }
        }
        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        public EProductBaseFilter Filter
        {
            get { return _filter; }
            set
            {
                _filter = value;
            }
        }
        /// <summary>
        /// Gets or sets the selected products.
        /// </summary>
        public IEnumerable<EProductBase> SelectedProducts
        {
            get { return _selectedProducts; }
            set
            {
                _selectedProducts = value;
            }
        }
        /// <summary>
        /// Gets or sets the added products.
        /// </summary>
        public List<EProductBase> AddedProducts
        {
            get { return _addedProducts; }
            set
            {
                _addedProducts = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductSelectionDialogVMParameters"/> class.
        /// </summary>
        /// <param name="products">The products.</param>
        /// <param name="defaultProducts">The default products.</param>
        /// <param name="brands">The brands.</param>
        /// <param name="filter">The filter.</param>
        public ProductSelectionDialogVMParameters(
            IEnumerable<EProductBase> products,
            IEnumerable<EProductBase> defaultProducts = null,
            IEnumerable<EBrandBase> brands = null,
            EProductBaseFilter filter = null)
        {
            // Only products is required. The other inputs default to null, so readers must handle
            // a missing default list, brand list or filter.
            Products = products;
            DefaultProducts = defaultProducts;
            Brands = brands;
            Filter = filter;
            // The list starts empty so callers can add to it at once without a null check.
            // Assigning null through the setter would undo this.
            AddedProducts = new List<EProductBase>();
        }
    }
}

using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.DataModel.Serializables.Product
{
    public class ProductReportGroup
    {
        public ProductCategory Category { get; private set; }

        public List<EProductBase> Products { get; private set; }

        /// <summary>
        /// Creates new instance of <see cref="ProductReportGroup"/> class based on given data.
        /// </summary>
        /// <param name="category">Category of products.</param>
        /// <param name="products">List of products which are members of this group.</param>
        public ProductReportGroup(ProductCategory category, IEnumerable<EProductBase> products)
        {
            Category = category;

            // For a null or empty product sequence, Products stays null rather than an empty list,
            // so readers have to check for null.
            if (products is not null
                && products.Any())
            {
                Products = products.ToList();
            }
        }
    }
}

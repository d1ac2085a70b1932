/*
 * Holds the product groups and leftover products from a recommendation pass, and derives two
 * results from the categorized groups. The first is a flat sequence of every selected product. The
 * second is one report group per category that has any selection. The constructor stores the three
 * inputs and then derives both results. RecommendedProductGroups is built only when at least one
 * selected product exists; otherwise it stays null.
 */
using System.Collections.Generic;
using System.Linq;
using CALLAREL.Standard.Evaluators;
using CALLAREL.DataModel.Serializables.Product;
using CALLAREL.DataModel.Entities;


namespace CALLAREL.Standard.Containers
{
    public class ProductRecommendationData
    {
        public List<ProductGroupList> AllProductGroups { get; private set; }       
        public List<CategoryProductGroupList> CategorizedProductGroups { get; private set; }       
        public List<EProductBase> RemainingProducts { get; private set; }
        public IEnumerable<EProductBase> RecommendedProducts { get; private set; }
        public IEnumerable<ProductReportGroup> RecommendedProductGroups { get; private set; }

        public ProductRecommendationData(List<ProductGroupList> allSelections, List<CategoryProductGroupList> categorizedSelections, List<EProductBase> remainingProducts)
        {

            AllProductGroups = allSelections;
            CategorizedProductGroups = categorizedSelections;
            RemainingProducts = remainingProducts;

            // A null CategorizedProductGroups makes this null through the ?. operator. The LINQ
            // query is deferred, so it is rerun on each enumeration.
            RecommendedProducts = CategorizedProductGroups?.SelectMany(a => a.Groups).SelectMany(a => a.SelectedProducts);
            // Guards both the null case and the case where categories exist but none of their
            // groups has a selected product.
            if (RecommendedProducts != null && RecommendedProducts.Any())
            {
                RecommendedProductGroups = generateProductGroups(CategorizedProductGroups);
            }
        }
        
        #region Helper
        /// <summary>
        /// Categories with no selected products are skipped. For example, three categories where
        /// one is empty yield two report groups, in input order.
        /// </summary>
        IEnumerable<ProductReportGroup> generateProductGroups(IEnumerable<CategoryProductGroupList> catProdGroupList)
        {
            List<ProductReportGroup> prodReportGroupList = new List<ProductReportGroup>();
            foreach (var item in catProdGroupList)
            {
                var prods = item.Groups.SelectMany(a => a.SelectedProducts);
                if (prods.Any())
                {
                    ProductReportGroup prg = new ProductReportGroup(item.Category, prods);
                    prodReportGroupList.Add(prg);
                }                
            }
            return prodReportGroupList;
        }
        #endregion
    }
}

/*
 * Wraps one product group, which the constructor stores as given and the public setter can later
 * replace.
 */
using CALLAREL.Standard.Evaluators;

namespace CALLAREL.Standard.ViewModels
{
    public class ProductGroupDialogVMParameters
    {
        public ProductGroup ProductGroup { get; set; }

        public ProductGroupDialogVMParameters(ProductGroup productGroup)
        {
            ProductGroup = productGroup;
        }
    }
}

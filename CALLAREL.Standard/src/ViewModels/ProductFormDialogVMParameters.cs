/*
 * Bundles an optional product to edit, a brand collection and a separate slot for a result
 * product.
 */
using System.Collections.Generic;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.Standard.ViewModels
{
    public class ProductFormDialogVMParameters
    {
        public EProduct ProductForEdit { get; set; }
        public IEnumerable<EBrandBase> Brands { get; set; }

        public EProduct ResultProduct { get; set; }

        /// <summary>
        /// Both arguments default to null and ResultProduct is left unset, so calling this with no
        /// arguments leaves all three properties null.
        /// </summary>
        public ProductFormDialogVMParameters(EProduct product = null, IEnumerable<EBrandBase> brands = null)
        {
            ProductForEdit = product;
            Brands = brands;
        }
    }
}

/*
 * Carries a brand to edit, plus a separate result slot; the constructor fills only the brand to
 * edit.
 */
using JALDATIX.Standard;
using CALLAREL.DataModel.Entities;
using CALLAREL.Localization;
using CALLAREL.Standard.Services;

namespace CALLAREL.Standard.ViewModels
{
    public class BrandFormDialogVMParameters
    {
        public EBrand BrandForEdit { get; set; }

        /// <summary>
        /// Left null by the constructor; nothing in this class assigns it.
        /// </summary>
        public EBrand ResultBrand { get; set; }

        public BrandFormDialogVMParameters(EBrand brand = null)
        {
            BrandForEdit = brand;
        }
    }
}

/*
 * Wraps the product report groups for a report-groups dialog. The constructor stores the given
 * sequence reference as is, without copying it or checking for null.
 */
using CALLAREL.DataModel.Serializables.Product;
using System.Collections.Generic;

namespace CALLAREL.Standard.ViewModels
{
    public class ShowProductReportGroupsDialogVMParameters 
    {
        public ShowProductReportGroupsDialogVMParameters(IEnumerable<ProductReportGroup> groups)
        {
            this.Groups = groups;
        }

        public IEnumerable<ProductReportGroup> Groups { get; set; }
    }
}

/*
 * Holds the customer passed into the customer form dialog and receives the accepted result back on
 * the same instance.
 */
using CALLAREL.Standard.ViewModels.Entities.Subject;

namespace CALLAREL.Standard.ViewModels
{
    public class CustomerFormDialogVMParameters
    {
        public ESubjectViewModel CustomerForEdit { get; set; }
        public ESubjectViewModel ResultCustomer { get; set; }

        public CustomerFormDialogVMParameters(ESubjectViewModel customer = null)
        {
            CustomerForEdit = customer;
        }
    }
}

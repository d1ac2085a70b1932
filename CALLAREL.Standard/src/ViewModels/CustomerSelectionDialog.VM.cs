/*
 * Holds a settable selected customer subject view model, with no logic.
 */
using CALLAREL.Standard.ViewModels.Entities.Subject;

namespace CALLAREL.Standard.ViewModels
{
    public class CustomerSelectionDialogVMParameters
    {
        public ESubjectViewModel SelectedCustomer { get; set; }
    }
}

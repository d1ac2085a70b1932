/*
 * Bundles one colour parameter given at construction with a second one assigned separately; both
 * properties stay publicly settable.
 */
using CALLAREL.DataModel.Serializables.Settings;

namespace CALLAREL.Standard.ViewModels
{
    public class EditVisioporParameterDialogVMParameters
    {
        public VisioporColorParameter VisioporParameter { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public VisioporColorParameter ChangedVisioporParameter { get; set; }
        
        public EditVisioporParameterDialogVMParameters(VisioporColorParameter visioporParameter)
        {
            VisioporParameter = visioporParameter;
        }
    }
}

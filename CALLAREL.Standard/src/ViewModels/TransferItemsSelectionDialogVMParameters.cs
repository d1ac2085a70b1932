using System;
using System.Collections.Generic;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Parameter object for the transfer items selection dialog; the dialog writes the user's
    /// picks back into SelectedItems on accept.
    /// </summary>
    public class TransferItemsSelectionDialogVMParameters
    {
        public IEnumerable<Object> Items { get; set; }

        public IEnumerable<Object> PreselectedItems { get; set; }

        public IEnumerable<Object> SelectedItems { get; set; }
    }
}

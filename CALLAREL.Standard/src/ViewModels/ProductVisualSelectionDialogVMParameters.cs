/*
 * Holds one optional ProductVisual value as the outcome of a selection dialog, with no validation
 * or change notification.
 */
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Standard.ViewModels {
    public class ProductVisualSelectionDialogVMParameters {

        #region ResultVisual

        /// <summary>
        /// Starts null until something assigns it, so readers must handle the empty case.
        /// </summary>
        private ProductVisual? resultVisual;

        public ProductVisual? ResultVisual {
            get {
                return resultVisual;
            }
            set {
                resultVisual = value;
            }
        }

        #endregion

        public ProductVisualSelectionDialogVMParameters() {
        }
    }
}

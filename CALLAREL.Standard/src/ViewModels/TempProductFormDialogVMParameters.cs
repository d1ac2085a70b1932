/*
 * Carries an optional product into the product form dialog and brings the accepted product back to
 * the caller.
 */
#region Using Directives

using CALLAREL.DataModel.Entities;

#endregion

namespace CALLAREL.Standard.ViewModels
{
	public class TempProductFormDialogVMParameters
	{
		public EProduct? ProductForEdit { get; set; }
		public EProduct? ResultProduct { get; set; }

		/// <summary>
		/// Leaving the product null opens the form in create mode. ResultProduct stays unset until
		/// the dialog is accepted.
		/// </summary>
		public TempProductFormDialogVMParameters(EProduct? product = null)
		{
			ProductForEdit = product;
		}
	}
}

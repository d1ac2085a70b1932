using MvvmCross;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CALLAREL.Standard.Helpers
{
    /// <summary>
    /// Helper class for presenting custom dialogs.
    /// </summary>
    public static class DialogHelper
    {
        /// <summary>
        /// Performs the dialog with to given <paramref name="title"/> asynchronously.
        /// </summary>
        /// <param name="title">The title of the dialog.</param>
        /// <param name="text">The text of the dialog (optional).</param>
        /// <returns>Returns <see langword="true"/>, if yes was selected, returns <see langword="false"/> otherwise.</returns>
        public static async Task<bool> PerformYesNoDialogAsync(string title, string text = null) {
            // The navigation service is resolved on each call, so the MvvmCross IoC container must
            // be set up before any helper runs.
            var navigationService = Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>();

            List<JALDATIX.Standard.Mvx.ViewModels.SelectionDialogItem> selection = new List<JALDATIX.Standard.Mvx.ViewModels.SelectionDialogItem>()
            {
                new JALDATIX.Standard.Mvx.ViewModels.SelectionDialogItem(DialogSelection.Yes, null),
                new JALDATIX.Standard.Mvx.ViewModels.SelectionDialogItem(DialogSelection.No, null)
            };

            // Cancel and search are off, so Yes and No are the only ways to leave the dialog by
            // choice.
            var dialogParameters = new SelectionDialogVMParameters(selection, title, text, false, false, SelectionStructure.Stack);
            // The dialog writes the choice into dialogParameters.SelectedItem, so this same
            // instance must be read after the await instead of only the returned flag.
            var result = await navigationService.Navigate<SelectionDialogViewModel, SelectionDialogVMParameters>(dialogParameters).ConfigureAwait(false);

            // Yes counts only when the dialog reports true and the item the user chose is
            // DialogSelection.Yes; a dismissed dialog or a null or non-DialogSelection item yields
            // false.
            return (result is true) && dialogParameters.SelectedItem is DialogSelection selectedItem && selectedItem == DialogSelection.Yes;
        }

        /// <summary>
        /// Shows a dialog with a title and an Ok button.
        /// </summary>
        public static async Task PerformOkDialogAsync(string title, string text = null)
        {
            var navigationService = Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>();

            List<JALDATIX.Standard.Mvx.ViewModels.SelectionDialogItem> selection = new List<JALDATIX.Standard.Mvx.ViewModels.SelectionDialogItem>()
            {
                new JALDATIX.Standard.Mvx.ViewModels.SelectionDialogItem(DialogSelection.Ok, null)
            };

            var dialogParameters = new SelectionDialogVMParameters(selection, title, text, false, false, SelectionStructure.Stack);
            // The navigation result is ignored, since a single Ok button carries no decision to
            // return.
            await navigationService.Navigate<SelectionDialogViewModel, SelectionDialogVMParameters>(dialogParameters).ConfigureAwait(false);
        }

        /// <summary>
        /// Performs the custom dialog with the given parameters asynchronously.
        /// </summary>
        /// <param name="selections">The selection IDs holding a string for display, an ID for later identification and an optional value.</param>
        /// <param name="title">The optional title of the dialog.</param>
        /// <param name="text">The optional text of the dialog.</param>
        /// <param name="useCancel">If set to <see langword="true"/>, the dialog will offer the user the option to abort the decision.</param>
        /// <param name="structure">See <see cref="SelectionStructure"/> for the structure optionalities.</param>
        /// <returns>Returns the selected item, or <see langword="null"/> if nothing was selected.</returns>
        public async static Task<object> PerformCustomDialogAsync(IEnumerable<JALDATIX.Standard.Mvx.ViewModels.SelectionDialogItem> selections, string title = null, string text = null, bool useCancel = false, bool useSearch = false, SelectionStructure structure = SelectionStructure.Stack) {
            var navigationService = Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>();

            // Items are passed as given; an empty sequence opens a dialog with nothing to pick,
            // which then returns null.
            var dialogParameters = new SelectionDialogVMParameters(selections, title, text, useCancel, useSearch, structure);
            var result = await navigationService.Navigate<SelectionDialogViewModel, SelectionDialogVMParameters>(dialogParameters).ConfigureAwait(false);

            // A true result with no selected item is still treated as no selection, so callers see
            // null for both cancel and empty choice.
            if(result is true && dialogParameters.SelectedItem != null) {
                return dialogParameters.SelectedItem;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Performs a selection dialog for the items given by <paramref name="availableItems"/> present as a multiselection process.
        /// </summary>
        /// <param name="availableItems">Items which are displayed in the selection dialog.</param>
        /// <param name="minSelections">The minimum selections the user has to select.</param>
        /// <param name="maxSelections">The maximum selections which are possible to select by the user.</param>
        /// <param name="structure">Which kind of stack behaviour is demanded from the multi selection dialog.</param>
        /// <returns>Returns <see langword="null"/> if the selection was cancelled. Else the selected items are returned.</returns>
        public async static Task<IEnumerable<T>> PerformMultiSelectionDialogAsync<T>(IEnumerable<T> availableItems, IEnumerable<T> preselectedItems = null, int? minSelections = null, int? maxSelections = null, string title = null, SelectionStructure structure = SelectionStructure.Stack, string text = null, bool useCancel = false, bool useSearch = false) {
            var navigationService = Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>();

            // Text, useCancel and useSearch are accepted but not passed to the dialog parameters,
            // so they have no effect on the multi-selection dialog.
            var dialogParameters = new ItemsSelectionDialogVMParameters<T>(availableItems, preselectedItems, minSelections, maxSelections, title, structure); 
            var result = await navigationService.Navigate<ItemsSelectionDialogViewModel, ItemsSelectionDialogVMParameters<T>>(dialogParameters).ConfigureAwait(false);

            // The selection is read back from the parameters object that the dialog fills in.
            var selectedItems = dialogParameters.SelectedItems;
            // Null means cancelled; a non-null empty sequence is a confirmed selection of zero
            // items, which is possible when minSelections allows it.
            if (result is true && selectedItems != null) {
                return selectedItems;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Prompts the SelectMeasurePointsDialog to let the user select measure points.
        /// </summary>
        /// <param name="availableMeasurePoints">The measure points offered in the selection dialog.</param>
        /// <param name="preselectedMeasurePoints">The measure points selected when the dialog opens.</param>
        /// <param name="gender">If the gender is set, only the measure points permitted for it are avaiable. All are available if <see cref="Gender.NotDefined"/> is set.</param>
        /// <param name="title">The title of the selection dialog.</param>
        /// <returns>A <see cref="IEnumerable{T}"/> of the selected measure points if everything went right, else <see langword="null"/>.</returns>
        public static async Task<IEnumerable<PhysicalMeasurePoint>> SelectMeasurePointsAsync(IEnumerable<PhysicalMeasurePoint> availableMeasurePoints, IEnumerable<PhysicalMeasurePoint> preselectedMeasurePoints, Gender gender = Gender.Undefined, string title = null) {
            var navigationService = Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>();
            // The gender filter is applied by the dialog view model; Gender.NotDefined leaves all
            // available measure points selectable.
            var dialogParameters = new SelectMeasurePointsDialogVMParameters(availableMeasurePoints, preselectedMeasurePoints, gender, title);

            var result = await navigationService.Navigate<SelectMeasurePointsDialogViewModel, SelectMeasurePointsDialogVMParameters>(dialogParameters).ConfigureAwait(false);
            // Only a true result together with a filled selection counts, so callers can treat
            // null as cancellation.
            if(result is true && dialogParameters.SelectedMeasurePoints is not null) {
                return dialogParameters.SelectedMeasurePoints;
            } else {
                return null;
            }
        }
    }
}

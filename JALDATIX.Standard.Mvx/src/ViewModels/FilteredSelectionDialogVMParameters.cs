using System.Collections.Generic;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    /// <summary>
    /// Model object that wraps the parameters of the FilteredSelectionDialog view model.
    /// This object is useful for passing parameters with the strongly typed view model builder.
    /// </summary>
    public class FilteredSelectionDialogVMParameters
    {
        /// <summary>
        /// List of the items to filter
        /// </summary>
        public IEnumerable<object> SelectionList { get; set; }
        /// <summary>
        /// Title displayed at the top of the view
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Label to display on the button to create a new selectable item
        /// This button is optionnal. If this label is null, this button is not displayed.
        /// </summary>
        public string AddNewItemCommandLabel { get; set; }
        /// <summary>
        /// User selected element. null if the user didn't pick and item
        /// </summary>
        public object SelectedItem { get; set; }
        /// <summary>
        /// true if the user canceled the selection or add a new item
        /// </summary>
        public bool IsAddNewItemCommandSelected { get; set; }
        /// <summary>
        /// parameter of the AddNewItemAction if it is not null
        /// </summary>
        public object AddNewItemCommandParameter { get; set; }

        /// <summary>
        /// The selection list is stored as given, with no null check. A null addNewItemCommandLabel
        /// hides the add button, as the property comment says.
        /// </summary>
        public FilteredSelectionDialogVMParameters(IEnumerable<object> selectionList, string title = null, string addNewItemCommandLabel = null)
        {
            // SelectedItem starts null and IsAddNewItemCommandSelected starts false. The dialog
            // result is read from these two properties after it closes.
            SelectionList = selectionList;
            Title = title;
            AddNewItemCommandLabel = addNewItemCommandLabel;
        }
    }
}

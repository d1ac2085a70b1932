using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    /// <summary>
    /// Model object that wraps the actual parameters of the view.
    /// Version that manipulates untyped objects
    /// </summary>
    public abstract class FilteredMultiSelectionDialogVMParameters
    {
        /// <summary>
        /// The backing field starts as an empty sequence, so SelectedItems is never null until a
        /// caller assigns null to it.
        /// </summary>
        private IEnumerable<object> _selectedItems = Enumerable.Empty<object>();
        /// <summary>
        /// List of all items to display to the user to make the selection.
        /// </summary>
        public IEnumerable<object> Selections { get; set; }

        /// <summary>
        /// Set of items that must be preselected.
        /// </summary>
        public IEnumerable<object> Preselected { get; set; }

        /// <summary>
        /// Localized title displayed at the top of the view
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Localized label for expressing an empty selection,
        /// when no items are selected AND the filter is empty.
        /// You should set this with your application's own "None" localization value
        /// </summary>
        public string NoneLocalizedLabel { get; set; }

        /// <summary>
        /// Localized label used to display the number of user selected items
        /// (this should use plural localization)
        /// </summary>
        public string SelectedLocalizedLabel { get; set; }

        /// <summary>
        /// Localized label used to allow the user does quickly select all the displayed items
        /// </summary>
        public string SelectAllLocalizedLabel { get; set; }

        /// <summary>
        /// Localized label used to allow the user does quickly unselect all the displayed items
        /// </summary>
        public string DeselectAllLocalizedLabel { get; set; }

        /// <summary>
        /// Localized label used to validate the selection and close the dialog
        /// </summary>
        public string AcceptLocalizedLabel { get; set; }

        /// <summary>
        /// Localized label used to cancel the selection and close the dialog
        /// </summary>
        public string CancelLocalizedLabel { get; set; }

        /// <summary>
        /// Flag that indicates if the filter should be displayed to the user.
        /// </summary>
        public bool IsFilterAvailable { get; set; }

        /// <summary>
        /// List of items selected by the user
        /// </summary>
        public IEnumerable<object> SelectedItems
        {
            get { return _selectedItems; }
            set { _selectedItems = value; }
        }

        /// <summary>
        /// Only the typed subclass swaps a null preselected for an empty sequence; through this
        /// constructor Preselected stays null when it is omitted.
        /// </summary>
        public FilteredMultiSelectionDialogVMParameters(IEnumerable<object> selections,
            IEnumerable<object> preselected = null,
            bool isFilterAvailable = true,
            string title = null,
            string noneLocalizedLabel = null,
            string selectedLocalizedLabel = null,
            string selectAllLocalizedLabel = null,
            string deselectAllLocalizedLabel = null,
            string acceptLocalizedLabel = null,
            string cancelLocalizedLabel = null)
        {
            // The sequences are stored as passed, not copied. A lazy query passed in is evaluated
            // again on each enumeration and reflects later changes to its source.
            Selections = selections;
            Preselected = preselected;
            Title = title;
            IsFilterAvailable = isFilterAvailable;
            NoneLocalizedLabel = noneLocalizedLabel;
            SelectedLocalizedLabel = selectedLocalizedLabel;
            SelectAllLocalizedLabel = selectAllLocalizedLabel;
            DeselectAllLocalizedLabel = deselectAllLocalizedLabel;
            AcceptLocalizedLabel = acceptLocalizedLabel;
            CancelLocalizedLabel = cancelLocalizedLabel;
        }
    }

    /// <summary>
    /// Model object that wraps the actual parameters of the view.
    /// Version that manipulates typed objects. Adds runtime checks that the lists are correctly typed.
    /// </summary>
    public sealed class FilteredMultiSelectionDialogVMParameters<T> : FilteredMultiSelectionDialogVMParameters
    {
        /// <summary>
        /// List of all items to display to the user to make the selection.
        /// </summary>
        public new IEnumerable<T> Selections
        {
            // Cast is deferred, so reading this never copies the list; a wrongly typed element
            // throws InvalidCastException only when the sequence is enumerated. A null base list
            // gives null rather than an empty sequence.
            get { return base.Selections?.Cast<T>(); }
            // Assigning null throws here, because Cast is called on the value; pass an empty
            // sequence to clear the list instead.
            set { base.Selections = value.Cast<object>(); }
        }

        /// <summary>
        /// Set of items that must be preselected.
        /// </summary>
        public new IEnumerable<T> Preselected
        {
            get { return base.Preselected?.Cast<T>(); }
            // Null is rejected here too, even though the constructor accepts a null preselection
            // and replaces it with an empty sequence.
            set { base.Preselected = value.Cast<object>(); }
        }

        /// <summary>
        /// List of items selected by the user
        /// </summary>
        public new IEnumerable<T> SelectedItems
        {
            get { return base.SelectedItems?.Cast<T>(); }
            // The dialog may write the base property as untyped objects, so elements are checked
            // against T only when this getter's result is enumerated.
            set { base.SelectedItems = value.Cast<object>(); }
        }

        /// <summary>
        /// The typed constructor needs a non-null selections argument, because Cast is called on it
        /// before the base constructor runs.
        /// </summary>
        public FilteredMultiSelectionDialogVMParameters(IEnumerable<T> selections,
            IEnumerable<T> preselected = null,
            bool isFilterAvailable = true,
            string title = null,
            string noneLocalizedLabel = null,
            string selectedLocalizedLabel = null,
            string selectAllLocalizedLabel = null,
            string deselectAllLocalizedLabel = null,
            string acceptLocalizedLabel = null,
            string cancelLocalizedLabel = null)
            : base(selections.Cast<object>(),
                preselected != null ? preselected.Cast<object>() : Enumerable.Empty<object>(),
                isFilterAvailable,
                title,
                noneLocalizedLabel,
                selectedLocalizedLabel,
                selectAllLocalizedLabel,
                deselectAllLocalizedLabel,
                acceptLocalizedLabel,
                cancelLocalizedLabel 
            )
        {
        }
    }

    /// <summary>
    /// Wrapper that allows to select any object.
    /// Also allows to hide the item through a Filter needed on logical transformation (like the alliance of 2 bool properties - example employer or consultant = 'is a provider')
    /// </summary>
    public class SelectionWrapper : JALDATIX.Standard.Wrapper.SelectionWrapperBase
    {
        private object _value;
        private bool _isVisible;

        /// <summary>
        /// Wrapped value
        /// </summary>
        public object Value
        {
            get { return _value; }
            // SetProperty raises a change notification only when the new value differs from the
            // current one, so bound views update when an item is replaced.
            set { SetProperty(ref _value, value); }
        }

        /// <summary>
        /// Flag that indicates if the item is displayed
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetProperty(ref _isVisible, value); }
        }

        public SelectionWrapper(object value)
        {
            Value = value;
            // Items start visible, so a new wrapper is displayed until a filter sets IsVisible to
            // false.
            IsVisible = true;
        }

        protected override object GetWrappedValue() => Value;

        public override string ToString()
        {
            // This throws if Value is null. The constructor accepts null, so a null item can only
            // be shown if the view never calls ToString.
            return Value.ToString();
        }
    }
}

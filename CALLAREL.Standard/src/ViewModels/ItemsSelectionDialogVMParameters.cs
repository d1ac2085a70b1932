/*
 * Holds the input and output of an item-selection dialog: the candidate items, preselected items,
 * selection bounds, title and ordering mode go in, and the chosen items come back through
 * SelectedItems. The generic subclass keeps no state of its own: it stores every sequence in the
 * base object properties and casts on read, so both views share one set of values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.Standard.ViewModels
{
    public class ItemsSelectionDialogVMParameters
    {
        public IEnumerable<Object> Items { get; set; }

        /// <summary>
        /// Bereits (im Vorfeld) ausgewählte Items
        /// </summary>
        public IEnumerable<Object> PreselectedItems { get; set; }
        /// <summary>
        /// Mindestanzahl der auszuwählenden Elemente
        /// </summary>
        public int MinSelection { get; set; }
        /// <summary>
        /// Anzahl der maximal auszuwählenden Elemente;
        /// </summary>
        public int MaxSelection { get; set; }
        /// <summary>
        /// Titel;
        /// </summary>
        public String Title { get; set; }
        /// <summary>
        /// Art wie die Reihenfolge der ausgewählten Elemente behandelt werden soll.
        /// </summary>
        public SelectionStructure Structure { get; set; }

        /// <summary>
        /// Ausgewählte Items
        /// </summary>
        public IEnumerable<Object> SelectedItems { get; set; }
        public ItemsSelectionDialogVMParameters()
        {
        }
        /// <summary>
        /// When maxSelection is null, MaxSelection becomes the number of items, so items must not
        /// be null here; for example, five items with no limits give MinSelection 0 and
        /// MaxSelection 5.
        /// </summary>
        public ItemsSelectionDialogVMParameters(IEnumerable<Object> items, IEnumerable<Object> preselectedItems = null, int? maxSelection = null, int? minSelection = null, String title = null, SelectionStructure structure = SelectionStructure.Stack)
        {
            Items = items;
            PreselectedItems = preselectedItems;
            Title = title;
            if (minSelection != null)
                MinSelection = minSelection.Value;
            else
                MinSelection = 0;
            // Count() enumerates items once at this point, so a lazy sequence is evaluated during
            // construction.
            if (maxSelection != null)
                MaxSelection = maxSelection.Value;
            else
                MaxSelection = items.Count();
            this.Structure = structure;
        }
    }
    /// <summary>
    /// Each hiding property reads and writes the matching base property, so code holding a
    /// base-typed reference sees the same sequences as object.
    /// </summary>
    public class ItemsSelectionDialogVMParameters<T> : ItemsSelectionDialogVMParameters
    {
        new public IEnumerable<T> Items
        {
            // Cast is lazy, so an element that is not a T throws InvalidCastException only when
            // the result is enumerated.
            get => base.Items?.Cast<T>();
            // A null value makes Cast throw ArgumentNullException, so Items must be given a
            // sequence.
            set => base.Items = value.Cast<object>();
        }
        /// <summary>
        /// Gibt die bereits zuvor ausgewählten Datenobjekte an
        /// </summary>
        new public IEnumerable<T> PreselectedItems
        {
            get => base.PreselectedItems?.Cast<T>();
            set => base.PreselectedItems = value?.Cast<object>();
        }

        /// <summary>
        /// Ausgewählte Items
        /// </summary>
        new public IEnumerable<T> SelectedItems
        {
            get => base.SelectedItems?.Cast<T>();
            set => base.SelectedItems = value?.Cast<object>();
        }
        /// <summary>
        /// This constructor takes minSelection before maxSelection, the reverse of the base
        /// constructor's order, so positional arguments bind differently; the defaults are the
        /// same, MinSelection 0 and MaxSelection the item count.
        /// </summary>
        public ItemsSelectionDialogVMParameters(IEnumerable<T> items, IEnumerable<T> preselectedItems = null, int? minSelection = null, int? maxSelection = null, String title = null, SelectionStructure structure = SelectionStructure.Stack)
        {
            // This goes through the typed setter, which wraps the sequence in Cast<object> before
            // storing it in the base property.
            Items = items;
            PreselectedItems = preselectedItems;
            Title = title;
            if (minSelection != null)
                MinSelection = minSelection.Value;
            else
                MinSelection = 0;
            if (maxSelection != null)
                MaxSelection = maxSelection.Value;
            else
                MaxSelection = items.Count();
            this.Structure = structure;
        }
    }
}

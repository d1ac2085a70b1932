/*
 * Wraps arbitrary tag values for display in a combo box and carries the inputs for a tag-like
 * selection dialog. TagComboBoxWrapper exposes a value's string form through Name and ToString and
 * flags entries marked as new. It raises change notifications for Value and IsNew. The parameters
 * class holds the current and recommended item lists, optional title and hint texts, and
 * SelectedItems and NewItems lists.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    public class TagComboBoxWrapper : MvxViewModel
    {
        object value;
        bool isNew;

        public string Name
        {
            // Calls ToString on Value, so a null Value throws here; Name raises no change
            // notification of its own when Value changes.
            get => Value.ToString();
        }

        public object Value { get => value; set => SetProperty(ref this.value, value); }   
        
        public bool IsNew { get => isNew; set => SetProperty(ref this.isNew, value); }

        public TagComboBoxWrapper(object value, bool isNew = false)
        {
            this.Value = value;
            this.IsNew = isNew;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    public class TagLikeSelectionDialogComboBoxVMParameters
    {
        private IEnumerable<object> currentList;

        private IEnumerable<object> recommendationList;

        private string title;

        private string wrongInputHint;

        private string searchHint;

        private List<object> selectedItems;

        private List<object> newItems;

        public IEnumerable<object> CurrentList { get => currentList; set => currentList = value; }

        public IEnumerable<object> RecommendationList { get => recommendationList; set => recommendationList = value; }

        public string Title { get => title; set => title = value; }
        
        public string WrongInputHint { get => wrongInputHint; set => wrongInputHint = value; }

        public string SearchHint { get => searchHint; set => searchHint = value; }

        public List<object> SelectedItems { get => selectedItems; set => selectedItems = value; }
        
        public List<object> NewItems { get => newItems; set => newItems = value; }


        /// <summary>
        /// Arguments come as title, searchHint, wrongInputHint, so positional callers must follow
        /// that order. SelectedItems and NewItems are left null here and must be set through their
        /// properties.
        /// </summary>
        public TagLikeSelectionDialogComboBoxVMParameters(IEnumerable<object> currentList, IEnumerable<object> recommendationList, string title = null, string searchHint = null, string wrongInputHint = null)
        {
            this.CurrentList = currentList;
            this.RecommendationList = recommendationList;
            this.Title = title;
            this.WrongInputHint = wrongInputHint;
            this.SearchHint = searchHint;
        }
    }
}

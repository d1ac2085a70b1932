/*
 * Holds the inputs and results of a tag-like selection dialog. The constructor sets the two source
 * sequences and the optional title and search hint, while SelectedItems and NewItems stay null
 * until assigned.
 */
using MvvmCross.ViewModels;
using System.Collections.Generic;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    public class TagLikeSelectionDialogVMParameters
    {
        public IEnumerable<object> CurrentList { get; set; }
        public IEnumerable<object> RecommendationList { get; set; }
        public string Title { get; set; }
        public string SearchHint { get; set; }
        public List<object> SelectedItems { get; set; }
        public List<object> NewItems { get; set; }

        /// <summary>
        /// Title and SearchHint are null when the caller omits them.
        /// </summary>
        public TagLikeSelectionDialogVMParameters(IEnumerable<object> currentList, IEnumerable<object> recommendationList, string title = null, string searchHint = null)
        {
            CurrentList = currentList;
            RecommendationList = recommendationList;
            Title = title;
            SearchHint = searchHint;
        }
    }
}

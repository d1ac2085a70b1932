/*
 * Bundles the settings for a selection dialog: title, message text, the list of
 * SelectionDialogItem choices, whether cancel and search are offered, a SelectionStructure value,
 * and a SelectedItem slot. The constructor fills every property except SelectedItem from its
 * arguments and copies the choices into a new list. SelectedItem stays null until assigned. All
 * properties are plain get/set with no validation or change notification.
 */
using System.Collections.Generic;
using System.Linq;

namespace CALLAREL.Standard.ViewModels
{
    public class SelectionDialogVMParameters
    {
        #region Title
        private string title;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
            }
        }
        #endregion


        #region Text
        private string text;
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }
        #endregion

        #region Selections
        /// <summary>
        /// The constructor builds this as a new List, so later changes to the caller's source
        /// sequence do not show up here; the setter stores whatever list it is given without
        /// copying.
        /// </summary>
        private List<JALDATIX.Standard.Mvx.ViewModels.SelectionDialogItem> selections;
        public List<JALDATIX.Standard.Mvx.ViewModels.SelectionDialogItem> Selections
        {
            get
            {
                return selections;
            }
            set
            {
                selections = value;
            }
        }
        #endregion

        #region UseCancel
        private bool useCancel;
        public bool UseCancel
        {
            get
            {
                return useCancel;
            }
            set
            {
                useCancel = value;
            }
        }
        #endregion

        #region UseSearch
        private bool useSearch;
        public bool UseSearch
        {
            get
            {
                return useSearch;
            }
            set
            {
                useSearch= value;
            }
        }
        #endregion

        #region Structure
        private SelectionStructure structure;
        public SelectionStructure Structure
        {
            get
            {
                return structure;
            }
            set
            {
                structure=value;
            }
        }
        #endregion

        #region SelectedItem
        /// <summary>
        /// Typed as object, so readers must cast it; the constructor never sets it, so it starts
        /// null.
        /// </summary>
        private object selectedItem;
        public object SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
            }
        }


        #endregion

        /// <summary>
        /// Only selections is required; title and text default to null, cancel and search to false,
        /// and structure to Stack.
        /// </summary>
        public SelectionDialogVMParameters(IEnumerable<JALDATIX.Standard.Mvx.ViewModels.SelectionDialogItem> selections, string title = null, string text = null, bool useCancel = false, bool useSearch = false, SelectionStructure structure = SelectionStructure.Stack)
        {
            this.Title = title;
            // ToList enumerates the sequence once into a new list (System.Linq is needed for it);
            // a null sequence throws ArgumentNullException here.
            this.Selections = selections.ToList();
            this.Text = text;
            this.UseCancel = useCancel;
            this.UseSearch = useSearch;
            this.Structure = structure;
        }
    }       
}

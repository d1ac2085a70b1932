using JALDATIX.Standard.Extensions;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    /// <summary>
    /// This dialog view model edits a tag selection. It holds the chosen tags and the suggestions,
    /// validates typed names, and on accept splits the chosen tags into existing and new ones.
    /// </summary>
    public class TagLikeSelectionDialogComboBoxViewModel : MvxViewModel<TagLikeSelectionDialogComboBoxVMParameters>
    {
        private readonly IMvxNavigationService _navigationService;
        private TagLikeSelectionDialogComboBoxVMParameters _parameters;
        private bool _isAcceptButtonActivated;
        private TagComboBoxWrapper _selectedItem;
        private bool _tagNameLengthValidation;
        private ObservableCollection<TagComboBoxWrapper> _selectedItemsList;
        private ObservableCollection<TagComboBoxWrapper> _recommendedItemsList;

        public TagLikeSelectionDialogComboBoxVMParameters Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }

        /// <summary>
        /// Boolean that tells the view to activate or deactivate the accept button
        /// </summary>
        public bool IsAcceptButtonActivated
        {
            get => _isAcceptButtonActivated;
            set => SetProperty(ref _isAcceptButtonActivated, value);
        }

        /// <summary>
        /// Nullable object, is set only if ItemSource object is correctly picked from the suggested list
        /// </summary>
        public TagComboBoxWrapper SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);
                AddItem(value);
            }
        }

        /// <summary>
        /// Custom validation of the tag name length
        /// </summary>
        public bool TagNameLengthValidation
        {
            get => _tagNameLengthValidation;
            set => SetProperty(ref _tagNameLengthValidation, value);
        }

        public ObservableCollection<TagComboBoxWrapper> SelectedItemsList
        {
            get => _selectedItemsList;
            set => SetProperty(ref _selectedItemsList, value);
        }

        public ObservableCollection<TagComboBoxWrapper> RecommendedItemsList
        {
            get => _recommendedItemsList;
            set => SetProperty(ref _recommendedItemsList, value);
        }

        public TagLikeSelectionDialogComboBoxViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }
        
        /// <summary>
        /// Copy old tag list + copy recommended tag list
        /// </summary>
        public override void Prepare(TagLikeSelectionDialogComboBoxVMParameters parameters)
        {
            Parameters = parameters;
            SelectedItemsList = new ObservableCollection<TagComboBoxWrapper>();
            RecommendedItemsList = new ObservableCollection<TagComboBoxWrapper>();
            //If there is an initial list then copy it to the new Selected list
            if (parameters.CurrentList != null)
            {
                foreach (var tagLikeObject in parameters.CurrentList)
                {
                    // Existing tags are wrapped with IsNew false, so Accept returns them in
                    // SelectedItems and not in NewItems.
                    SelectedItemsList.Add(new TagComboBoxWrapper(tagLikeObject, false));
                }
            }
            // Copy the recommendation list and feed the Recommended list
            if (Parameters.RecommendationList != null)
            {
                var fixedLists = new List<TagComboBoxWrapper>();
                foreach (var tagLikeObject in Parameters.RecommendationList)
                {
                    fixedLists.Add(new TagComboBoxWrapper(tagLikeObject, false));
                }
                // The collection is replaced rather than filled, which raises a single property
                // change for the suggestion list.
                RecommendedItemsList = new ObservableCollection<TagComboBoxWrapper>(fixedLists);
            }
            //Accept button stays disabled until the selected list changes
            IsAcceptButtonActivated = false;
            // The handler is attached only after the initial copy, so filling the list in Prepare
            // does not enable the accept button. Any later add or remove enables it, and nothing
            // disables it again.
            SelectedItemsList.CollectionChanged += ObservableCollectionOnCollectionChanged;
        }


        private void ObservableCollectionOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsAcceptButtonActivated = true;
        }

        public IMvxCommand AcceptCommand => new MvxCommand(Accept);

        /// <summary>
        /// Split List into 2 groups : new items / old items
        /// Copy those 2 list into the vm parameter
        /// </summary>
        public async void Accept()
        {
            var existingOldItems = new List<object>();
            var newItems = new List<object>();
            foreach (var tagCbwrapper in SelectedItemsList)
            {
                // IsNew is true only for wrappers built from typed strings. Entries copied from
                // CurrentList or RecommendationList are false and go to SelectedItems.
                if (tagCbwrapper.IsNew) newItems.Add(tagCbwrapper.Value);
                else existingOldItems.Add(tagCbwrapper.Value);
            }
            // Results are written onto the shared parameters object before closing, so the caller
            // reads them from the instance it passed in.
            Parameters.SelectedItems = existingOldItems;
            Parameters.NewItems = newItems;
            await this._navigationService.Close(this);
        }

        public IMvxCommand AddItemCommand => new MvxCommand<object>(AddItem);

        /// <summary>
        /// <para>Contains 3 adding process</para>
        /// <para>Adding object of type Recommendation (if existing return)</para>
        /// <para>Adding object of type NewTag (if already exist in SelectedList return)</para>
        /// <para>Adding string (if object exist in Recommendation return),(if string is valid and doesn’t exist in SelectedList add)</para>
        /// <para>At the end make SelectedItem = null</para>
        /// </summary>
        public void AddItem(object param)
        {
            //If the object is of type TagComboBoxWrapper then add to the SelectedItemsList
            if (param is TagComboBoxWrapper selectedItem)
            {
                //If the selected value already exist in the User Selected list then do not add it
                if (SelectedItemsList.Where(c => c.ToString().ToLower().Equals(selectedItem.ToString().ToLower())).FirstOrDefault() == null)
                {
                    // A copy is added rather than the suggestion instance itself, so the selected
                    // entry does not share a reference with the suggestion list.
                    SelectedItemsList.Add(selectedItem.DeepCopy());
                }

                // Assigning null re-enters AddItem through the SelectedItem setter. Null matches
                // neither the wrapper branch nor the string branch, so the recursion stops after
                // one call and the combo box selection is cleared.
                SelectedItem = null;
            }

            // object param can be of type string only for newObject
            if (param is string text)
            {
                //Validation length tag name
                if (text.Length > 25)
                {
                    // The value is toggled false then true so a change notification fires even
                    // when it is already true. This lets the view show the length warning again on
                    // every rejected input.
                    TagNameLengthValidation = false;
                    TagNameLengthValidation = true;
                    return;
                }

                // Comparing param with 'TagName' of RecommendedTag list
                var existingTagMatch = Parameters.RecommendationList?.Where(c => c.ToString().ToLower().Equals(text.ToLower())).FirstOrDefault();
                // If exist in the recommended list then add it to the user selected list
                if (existingTagMatch != null)
                {
                    // Duplicates are compared by ToString in lower case. For example, "Work" is
                    // not added when "work" is already selected.
                    if (SelectedItemsList.Where(c => c.ToString().ToLower().Equals(existingTagMatch.ToString().ToLower())).FirstOrDefault() == null)
                    {
                        SelectedItemsList.Add(new TagComboBoxWrapper(existingTagMatch.DeepCopy(), false));
                    }
                }
                // If not proceed with other checks
                else
                {
                    //Check if the string is not just a paragraph of space(s)
                    if(string.IsNullOrWhiteSpace(text)) return;
                    //If comparing the two string does not match with the current list then add newItem
                    if (SelectedItemsList.Where(c => c.ToString().ToLower().Equals((text.ToLower()))).FirstOrDefault() == null)
                    {
                        SelectedItemsList.Add(new TagComboBoxWrapper(text, true));
                        // A newly typed tag is also added to the suggestions, marked new, so it
                        // can be picked again. If it is removed and re-picked, the copy keeps
                        // IsNew and Accept still reports it as new.
                        RecommendedItemsList.Add(new TagComboBoxWrapper(text, true));
                    }
                }
                //Clean user input
                SelectedItem = null;
            }
        }

        public IMvxCommand AddCommand => new MvxCommand(Add);

        /// <summary>
        /// Close the VM
        /// </summary>
        public async void Add()
        {
            await this._navigationService.Close(this);
        }

        public IMvxCommand CancelCommand => new MvxCommand(Cancel);

        /// <summary>
        /// Do not transfer anything and close the VM
        /// </summary>
        public async void Cancel()
        {
            await this._navigationService.Close(this);
        }

        public IMvxCommand RemoveItemCommand => new MvxCommand<object>(RemoveItem);

        /// <summary>
        /// Remove Item form selected List
        /// </summary>
        public void RemoveItem(object param)
        {
            if (param is TagComboBoxWrapper currentSelectedItem)
            {
                SelectedItemsList.Remove(currentSelectedItem);
            }
        }
    }
}

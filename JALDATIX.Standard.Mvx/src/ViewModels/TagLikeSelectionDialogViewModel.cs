using JALDATIX.Standard.Extensions;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JALDATIX.Standard.Mvx.ViewModels
{
    /// <summary>
    /// Dialog view model for choosing tags. The caller reads the result from the same parameters
    /// object it passed in: Accept fills SelectedItems and NewItems, while Add and Cancel close
    /// without setting them.
    /// </summary>
    public class TagLikeSelectionDialogViewModel : MvxViewModel<TagLikeSelectionDialogVMParameters>
    {
        public TagLikeSelectionDialogVMParameters Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }
        public ObservableCollection<TagWrapper> SelectedItemsList
        {
            get => _selectedList;
            set => SetProperty(ref _selectedList, value);
        }

        public bool IsAcceptButtonActivated
        {
            get => _isAcceptButtonActivated;
            set => SetProperty(ref _isAcceptButtonActivated, value);
        }

        public ObservableCollection<TagWrapper> RecommendedItemsList
        {
            get => _recomendedList;
            set => SetProperty(ref _recomendedList, value);
        }

        public string TextFilter
        {
            get => _textFilter;
            set
            {
                SetProperty(ref _textFilter, value);
                // The filter is recomputed on every assignment, including the reset to an empty
                // string after an item is added.
                GenerateFilteredList();
            }
        }

        public int FilteredItemsCount
        {
            get => _filteredItemsCount;
            set => SetProperty(ref _filteredItemsCount, value);
        }

        // services
        private readonly IMvxNavigationService _navigationService;

        // fields
        private TagLikeSelectionDialogVMParameters _parameters;
        private ObservableCollection<TagWrapper> _selectedList;
        private bool _isAcceptButtonActivated;
        private ObservableCollection<TagWrapper> _recomendedList;
        private string _textFilter;
        private int _filteredItemsCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="TagLikeSelectionDialogViewModel" /> class.
        /// </summary>
        /// <param name="navigationService">The mvvmcross navigation service</param>
        /// <exception cref="System.ArgumentNullException">navigationService</exception>
        public TagLikeSelectionDialogViewModel(IMvxNavigationService navigationService)
        {
            // Fails at construction rather than when a command first tries to close the dialog.
            _navigationService = navigationService ?? throw new System.ArgumentNullException(paramName: nameof(navigationService));
        }

        /// <summary>
        /// Method executed once the mvvmcross ViewModel is beign Prepared
        /// </summary>
        /// <param name="parameters">The parameters obtained from the navigation from the previous view</param>
        public override void Prepare(TagLikeSelectionDialogVMParameters parameters)
        {
            Parameters = parameters;
            // Fresh collections are created on each Prepare, so the change handler is attached to
            // the new selected list only.
            SelectedItemsList = new ObservableCollection<TagWrapper>();
            RecommendedItemsList = new ObservableCollection<TagWrapper>();
            if (parameters.CurrentList != null)
            {
                foreach(var item in parameters.CurrentList)
                {
                    // Tags passed in by the caller are wrapped as existing (not new) tags.
                    SelectedItemsList.Add(new TagWrapper(item , false));
                }
            }

            // Must follow the seeding loop and come before the subscription, so the initial items
            // do not enable Accept.
            IsAcceptButtonActivated = false;
            SelectedItemsList.CollectionChanged += OnSelectedItemsListChanged;

            GenerateFilteredList();
        }

        private void OnSelectedItemsListChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any add or remove enables Accept. It stays enabled even if the list is edited back
            // to its starting contents.
            IsAcceptButtonActivated = true;
        }

        /// <summary>
        /// Method executed after Prepare, on which the algorithm of the ViewModel should be placed
        /// </summary>
        /// <returns>The task that handles this method</returns>
        public override Task Initialize() => base.Initialize();

        // --------------------- Commands -------------------------

        /// <summary>
        /// Gets the <see cref="IMvxCommand" /> that handles the Add button clicked action
        /// </summary>
        /// <value>The add command.</value>
        public IMvxCommand AddCommand => new MvxCommand(Add);

        /// <summary>
        /// Executes the Add button action by closing the dialog
        /// </summary>
        public async void Add()
        {
            await _navigationService.Close(this);
        }

        /// <summary>
        /// Gets the <see cref="IMvxCommand" /> that handles the Cancel button clicked action
        /// </summary>
        /// <value>The cancel command.</value>
        public IMvxCommand CancelCommand => new MvxCommand(Cancel);

        /// <summary>
        /// Executes the Cancel button action by closing the dialog
        /// </summary>
        public async void Cancel()
        {
            await _navigationService.Close(this);
        }

        /// <summary>
        /// Gets the <see cref="IMvxCommand" /> that handles the Accept button clicked action
        /// </summary>
        /// <value>The accept command.</value>
        public IMvxCommand AcceptCommand => new MvxCommand(Accept);

        /// <summary>
        /// Executes the Accept button action, storing the selected and new items before closing the dialog
        /// </summary>
        public async void Accept()
        {
            // Tags are split by their IsNew flag. For example, starting items "a" and "b" plus a
            // typed "c" give SelectedItems [a, b] and NewItems [c].
            List<object> selectedItems = new List<object>();
            List<object> newItems = new List<object>();
            foreach (var item in SelectedItemsList)
            {
                if (item.IsNew)
                {
                    newItems.Add(item.Value);
                    continue;
                }
                selectedItems.Add(item.Value);
            }

            Parameters.SelectedItems = selectedItems;
            Parameters.NewItems = newItems;

            await _navigationService.Close(this);
        }

        /// <summary>
        /// Gets the <see cref="IMvxCommand" /> that handles the add item action
        /// </summary>
        /// <value>The add item command.</value>
        public IMvxCommand AddItemCommand => new MvxCommand<object>(AddItem);

        /// <summary>
        /// Adds a new object item to the current item list
        /// </summary>
        /// <param name="param">The object selected</param>
        public void AddItem(object param)
        {
            // A wrapper is added as a deep copy, so the selected entry is not the same instance as
            // the one shown in the recommendation list.
            if (param is TagWrapper obj)
            {
                // Duplicates are found by comparing ToString lowercased, so "Tag" and "tag" count
                // as the same entry.
                if (SelectedItemsList.Where(d => d.ToString().ToLower().Equals(obj.ToString().ToLower())).FirstOrDefault() == null)
                {
                    SelectedItemsList.Add(obj.DeepCopy<TagWrapper>());
                }
            }
            else if (param is string text) {
                // Typed text that matches a recommendation, ignoring case, becomes that existing
                // tag rather than a new one.
                var recomendedItem = Parameters.RecommendationList.Where(d => d.ToString().ToLower().Equals(text.ToLower())).FirstOrDefault();
                if (recomendedItem != null)
                {
                    if (SelectedItemsList.Where(d => d.ToString().ToLower().Equals(recomendedItem.ToString().ToLower())).FirstOrDefault() == null)
                    {
                        SelectedItemsList.Add(new TagWrapper(recomendedItem.DeepCopy<object>(), false));
                    }
                }
                else {
                    // Blank text is ignored, and the early return also leaves the filter and the
                    // recommendations as they were.
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        return;
                    }

                    if (SelectedItemsList.Where(d => d.ToString().ToLower().Equals(text.ToLower())).FirstOrDefault() == null)
                    {
                        // Text that matches no recommendation is kept as a new tag and is reported
                        // through NewItems on Accept.
                        SelectedItemsList.Add(new TagWrapper(text, true));
                    }
                }
            }

            // Clears the input. Its setter also starts a filter pass, and an empty filter yields
            // an empty list.
            TextFilter = string.Empty;
            RecommendedItemsList = new ObservableCollection<TagWrapper>();
        }

        /// <summary>
        /// Gets the <see cref="IMvxCommand" /> that handles the remove item action
        /// </summary>
        /// <value>The remove item command.</value>
        public IMvxCommand RemoveItemCommand => new MvxCommand<object>(RemoveItem);

        /// <summary>
        /// Removes an existing object item from the current item list
        /// </summary>
        /// <param name="param">The object selected</param>
        public void RemoveItem(object param)
        {
            var model = param as TagWrapper;

            if (model != null)
            {
                // Remove uses the wrapper's equality, so it only takes out an entry that compares
                // equal to the one passed.
                SelectedItemsList.Remove(model);
            }
        }

        // --------------------- Methods -------------------------

        private readonly object _filterLock = new object();

        /// <summary>
        /// Generates the filter list.
        /// </summary>
        private async void GenerateFilteredList()
        {
            // Filtering runs on a thread-pool thread, one run at a time. The void method returns
            // before the lists are updated.
            await Task.Run(() => { lock (_filterLock) GenerateFilteredAlternativeList(); });
        }

        private void GenerateFilteredAlternativeList()
        {
            var list = new ObservableCollection<TagWrapper>();
            // With a null filter the previous recommendations are kept, and only the count is
            // refreshed.
            if (TextFilter != null)
            {
                // A whitespace-only filter produces an empty list instead of matching every tag.
                if (!string.IsNullOrWhiteSpace(TextFilter))
                {
                    foreach (var recommendation in Parameters.RecommendationList)
                    {
                        // This is a case-insensitive substring match. For example, "ag" matches
                        // both "Tag" and "Bag".
                        if (recommendation.ToString().ToLower().Contains(TextFilter.ToLower()))
                        {
                            list.Add(new TagWrapper(recommendation, false));
                        }
                    }
                }

                RecommendedItemsList = list;
            }

            // The count is read after the assignment, so it reflects the list that is now shown.
            FilteredItemsCount = RecommendedItemsList.Count();
        }
    }
}

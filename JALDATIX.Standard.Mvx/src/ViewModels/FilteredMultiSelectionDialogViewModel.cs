/*
 * Drives a multi-choice dialog. Prepare wraps each incoming selection in a
 * SelectionWrapper<object>, marks the preselected ones, and keeps that list as the unfiltered
 * source. ApplyTextFilter builds ItemList from that source, either copying it whole or, when
 * filtering is on, matching each wrapped value's text against TextFilter on a background task.
 * Setting TextFilter reruns the filter. Accept copies the wrapped values of the selected items in
 * the current ItemList into Parameters.SelectedItems and closes, while Cancel closes without
 * setting them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JALDATIX.Standard.Wrapper;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace JALDATIX.Standard.Mvx.ViewModels;

/// <summary>
/// This View-Model displays a simple FilteredMultiple-Choice-Dialog. Selectable Items must be wrapped
/// in a <see cref="JALDATIX.Standard.Wrapper.SelectionWrapper{T}"/> object.
/// </summary>
public sealed class FilteredMultiSelectionDialogViewModel : MvxViewModel<FilteredMultiSelectionDialogVMParameters>
{
    private readonly IMvxNavigationService _navigationService;
    /// <summary>
    /// Filtered lists hold these same wrapper objects, so selection flags set through ItemList
    /// survive later filter changes.
    /// </summary>
    private IEnumerable<SelectionWrapperBase> _initialSelectionList;

    private FilteredMultiSelectionDialogVMParameters _parameters;
    private IEnumerable<SelectionWrapperBase> _itemList;
    private string _textFilter;
    private int _filteredItemsCount;
    private int _showItemsCount;
    /// <summary>
    /// Each filtered run increments this counter and keeps its own value; a run whose value is
    /// stale when its task finishes is dropped, so a slow older search cannot overwrite a newer
    /// one.
    /// </summary>
    private int _filterVersion;

    public FilteredMultiSelectionDialogVMParameters Parameters
    {
        get => _parameters;
        set => SetProperty(ref _parameters, value);
    }

    public IEnumerable<SelectionWrapperBase> ItemList
    {
        get => _itemList;
        set
        {
            SetProperty(ref _itemList, value);

            // SelectedItemList is computed from ItemList, so it is announced as changed too.
            RaisePropertyChanged(() => SelectedItemList);
        }
    }

    /// <summary>
    /// Reevaluated on every enumeration and throws while ItemList is still null, before Prepare.
    /// </summary>
    public IEnumerable<SelectionWrapperBase> SelectedItemList => ItemList.Where(d => d.IsSelected);

    public string TextFilter
    {
        get => _textFilter;
        set
        {
            SetProperty(ref _textFilter, value);

            // ApplyTextFilter reads Parameters, so this needs Prepare to have run first.
            ApplyTextFilter();
        }
    }

    public int FilteredItemsCount
    {
        get => _filteredItemsCount;
        set
        {
            SetProperty(ref _filteredItemsCount, value);
        }
    }

    public int ShowItemsCount
    {
        get => _showItemsCount;
        set
        {
            SetProperty(ref _showItemsCount, value);
        }
    }

    public FilteredMultiSelectionDialogViewModel(IMvxNavigationService navigationService)
    {
        _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
    }

    public override void Prepare(FilteredMultiSelectionDialogVMParameters parameters)
    {
        Parameters = parameters;

        if (parameters.IsFilterAvailable)
        {
            // show the whole item list and enable the scroll function
            ShowItemsCount = parameters.Selections.Count();
        }
        else
        {
            // show a maximum of 6 items without scrolling
            ShowItemsCount = 6;
        }

        // ToList creates the wrappers once, so their IsSelected flags are not lost to
        // re-enumeration.
        _initialSelectionList = parameters.Selections.Select(d => new SelectionWrapper<object>(d)).ToList();

        if (parameters.Preselected != null)
        {
            foreach (var item in _initialSelectionList)
            {
                // Matches raw values with the sequence's Contains, using default equality.
                if (parameters.Preselected.Contains(item.WrappedValue))
                {
                    item.IsSelected = true;
                }
            }
        }

        // Produces the first ItemList; until then ItemList is null.
        ApplyTextFilter();
    }


    public IMvxCommand SelectAllCommand => new MvxCommand(SelectAll);

    /// <summary>
    /// Acts only on the current ItemList, so items hidden by the filter keep their state.
    /// </summary>
    public async void SelectAll()
    {
        // Second Thread for fast UI-Changes
        await Task.Run(() =>
        {
            foreach (var v in ItemList)
            {
                v.IsSelected = true;
            }
        });
    }

    public IMvxCommand DeselectAllCommand => new MvxCommand(DeselectAll);

    public async void DeselectAll()
    {
        // Second Thread for fast UI-Changes
        await Task.Run(() =>
        {
            foreach (var v in ItemList)
            {
                v.IsSelected = false;
            }
        });
    }


    public IMvxCommand CancelCommand => new MvxCommand(Cancel);

    public async void Cancel()
    {
        await _navigationService.Close(this);
    }


    public IMvxCommand AcceptCommand => new MvxCommand(Accept);

    public async void Accept()
    {
        // Example: with filter "ab", items "Abc" and "xyz" both selected yield only "Abc", because
        // "xyz" is not in ItemList.
        var selectedItems = ItemList
                            .Where(d => d.IsSelected)
                            .Select(d => d.WrappedValue)
                            .ToList();

        if (selectedItems != null)
        {
            Parameters.SelectedItems = selectedItems;
            await _navigationService.Close(this);
        }
    }



    /// <summary>
    /// Force an update of the applied text filter.
    /// </summary>
    private async void ApplyTextFilter()
    {
        // With filtering off, TextFilter is ignored and the full list is copied without a
        // background task.
        if (Parameters.IsFilterAvailable == false)
        {
            ItemList = _initialSelectionList.ToList();
            FilteredItemsCount = ItemList.Count();
            // filtering not enabled => update not necessary
            return;
        }

        // The filter and version are captured before awaiting, so later edits do not change this
        // run.
        var filter = TextFilter;
        var version = ++_filterVersion;

        // Second Thread for fast UI-Changes
        var result = await Task.Run(() =>
        {
            if (filter != null)
            {
                // Example: filter "an" keeps "Banana" and "ANT" but not "bat"; an empty filter
                // keeps every item.
                return _initialSelectionList.Where(d => d.WrappedValue.ToString().Contains(filter, StringComparison.OrdinalIgnoreCase))
                                   .ToList();
            }
            else
            {
                return _initialSelectionList.ToList();
            }
        });

        // A newer call incremented the counter while this one ran, so this result is discarded.
        if (version != _filterVersion)
        {
            return;
        }

        ItemList = result;
        FilteredItemsCount = ItemList.Count();
    }

}

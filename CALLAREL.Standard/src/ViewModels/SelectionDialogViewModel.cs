/*
 * Shows a list of items taken from the parameters, lets the user narrow it by a text filter, and
 * records the chosen item back into those parameters before closing. Prepare copies
 * Parameters.Selections into SelectionItems. Each TextFilter change queues, through a shared
 * debouncer, a rebuild of SelectionItems from the full Selections list. Because of that, a longer
 * filter never searches an already filtered list. Close leaves SelectedItem untouched.
 */
using JALDATIX.Standard.Classes;
using JALDATIX.Standard.Mvx.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;

namespace CALLAREL.Standard.ViewModels;

public class SelectionDialogViewModel : MvxViewModel<SelectionDialogVMParameters>
{
    private readonly IMvxNavigationService _navigationService;
    private SelectionDialogVMParameters _parameters;
    /// <summary>
    /// A single dispatcher per instance lets rapid filter edits collapse into one rebuild.
    /// </summary>
    private DebounceDispatcher _debounceDispatcher = new DebounceDispatcher(500);

    private ObservableCollection<SelectionDialogItem> _selectionItems;
    private string _textFilter;

    public SelectionDialogVMParameters Parameters
    {
        get => _parameters;
        set => SetProperty(ref _parameters, value);
    }

    public ObservableCollection<SelectionDialogItem> SelectionItems
    {
        get => _selectionItems;
        set => SetProperty(ref _selectionItems, value);
    }

    public string TextFilter
    {
        get => _textFilter;
        set
        {
            // The filter rebuild is queued even when SetProperty found the value unchanged.
            SetProperty(ref _textFilter, value);

            OnTextFilterChanged();
        }
    }

    public SelectionDialogViewModel(
        IMvxNavigationService navigationService)
    {
        _navigationService = navigationService
            ?? throw new ArgumentNullException(nameof(navigationService));
    }

    public override void Prepare(SelectionDialogVMParameters parameters)
    {
        Parameters = parameters;

        // Selections stays unmodified as the source for every later filter pass; a null Selections
        // makes this constructor throw.
        SelectionItems = new ObservableCollection<SelectionDialogItem>(Parameters.Selections);
    }

    public override Task Initialize()
    {
        return base.Initialize();
    }

    public IMvxCommand CloseCommand => new MvxCommand(Close);

    public async void Close()
    {
        await _navigationService.Close(this);
    }


    public IMvxCommand SelectCommand => new MvxCommand<object>(Select);

    public async void Select(object selection)
    {
        // Stores the argument as given, including null or an object of any type, with no check.
        Parameters.SelectedItem = selection;

        await _navigationService.Close(this);
    }

    private void OnTextFilterChanged()
    {
        _debounceDispatcher.Debounce(() =>
        {
            // An empty or whitespace filter restores the full list.
            if (string.IsNullOrWhiteSpace(TextFilter))
            {
                SelectionItems = new ObservableCollection<SelectionDialogItem>(Parameters.Selections);
            }
            else
            {
                // Case-insensitive substring match: filter "ab" keeps the label "Cabin". Null
                // items are skipped, but a null Label would throw. TextFilter is read when the
                // debounced action runs, so it uses the latest value.
                IEnumerable<SelectionDialogItem> filteredItems = Parameters.Selections
                    .Where(item => item != null && item.Label.Contains(TextFilter, StringComparison.OrdinalIgnoreCase));

                SelectionItems = new ObservableCollection<SelectionDialogItem>(filteredItems);
            }
        });
    }
}

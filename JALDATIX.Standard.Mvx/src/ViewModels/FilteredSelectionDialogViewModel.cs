/*
 * Shows a list of items in a dialog, lets the user narrow it with a text filter, and reports the
 * outcome through the parameters object given to Prepare. Prepare wraps each SelectionList entry
 * and runs the filter once. Each later TextFilter change reruns it on a background task, which
 * sets every wrapper's IsVisible and recounts the visible ones. Selecting stores the chosen item,
 * adding a new item stores the filter text and a flag, and cancelling writes nothing before
 * closing.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace JALDATIX.Standard.Mvx.ViewModels;

public class FilteredSelectionDialogViewModel : MvxViewModel<FilteredSelectionDialogVMParameters>
{
    private readonly IMvxNavigationService _navigationService;
    private FilteredSelectionDialogVMParameters _Parameters;

    public FilteredSelectionDialogVMParameters Parameters
    {
        get => _Parameters;
        set => SetProperty(ref _Parameters, value);
    }

    public FilteredSelectionDialogViewModel( IMvxNavigationService navigationService )
    {
        _navigationService = navigationService ?? throw new ArgumentNullException( nameof( navigationService ) );
    }

    public override void Prepare( FilteredSelectionDialogVMParameters parameters )
    {
        Parameters = parameters;
        ItemList = new System.ComponentModel.BindingList<SelectionWrapper>();
        foreach( var item in parameters.SelectionList ) ItemList.Add( new SelectionWrapper( item ) );
        // Runs once here so visibility and FilteredItemsCount are set before the view shows; with
        // TextFilter still null, every item starts visible.
        Filter();
    }

    public override Task Initialize()
    {
        return base.Initialize();
    }


    private System.ComponentModel.BindingList<SelectionWrapper> _ItemList;

    public System.ComponentModel.BindingList<SelectionWrapper> ItemList
    {
        get { return _ItemList; }
        set { SetProperty( ref _ItemList, value ); }
    }

    private string _TextFilter;

    public string TextFilter
    {
        get { return _TextFilter; }
        set { SetProperty( ref _TextFilter, value );
            Filter();
        }
    }

    private int _FilteredItemsCount;

    public int FilteredItemsCount
    {
        get { return _FilteredItemsCount; }
        set { SetProperty( ref _FilteredItemsCount, value ); }
    }


    public IMvxCommand AddNewItemCommand => new MvxCommand( AddNewItem );

    public async void AddNewItem()
    {
        Parameters.SelectedItem = null;
        Parameters.IsAddNewItemCommandSelected = true;
        // The typed filter text becomes the seed for the new item, and SelectedItem is cleared so
        // only the add flag describes the result.
        Parameters.AddNewItemCommandParameter = TextFilter;
        await _navigationService.Close( this );

    }

    public IMvxCommand CancelCommand => new MvxCommand( Cancel );

    public async void Cancel()
    {
        await _navigationService.Close( this );
    }

    public IMvxCommand SelectCommand => new MvxCommand<object>( Select );

    public async void Select( object param )
    {
        // A null argument keeps whatever SelectedItem the parameters already held, and the dialog
        // still closes.
        if( param != null ) Parameters.SelectedItem = param;
        await _navigationService.Close( this );
    }

    private readonly object _filterLock = new object();

    private async void Filter()
    {
        // Each filter change starts a new background task; the lock stops two runs from walking
        // ItemList at the same time.
        await Task.Run( () => { lock( _filterLock ) ApplyFilter(); } );
    }

    private void ApplyFilter()
    {
        if( TextFilter != null )
        {
            foreach( var item in ItemList )
            {

                // This is a case-insensitive substring match on the item's text, so the filter
                // "AB" shows "Cabin", and an empty filter matches every item.
                if( item.Value.ToString().ToLower().Contains( TextFilter.ToLower() ) )
                {
                    item.IsVisible = true;
                }
                else
                {
                    item.IsVisible = false;
                }
            }
        }
        else
        {
            foreach( var item in ItemList )
            {
                item.IsVisible = true;
            }
        }
        FilteredItemsCount = ItemList.Where( i => i.IsVisible ).Count();
        }



}

using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.Localization;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JALDATIX.Standard.Services;
using MvvmCross;

namespace CALLAREL.Standard.ViewModels;

/// <summary>
/// This <see cref="MvxViewModel"/> derived class is used for the ViewModel of the dialog view to
/// let the user select some items from a list of all items.
/// </summary>
public class TransferItemsSelectionDialogViewModel : MvxViewModel<TransferItemsSelectionDialogVMParameters>
{
    #region Attributes & Properties

    #region private

    /// <summary>
    /// Set once in the constructor; every close path depends on it.
    /// </summary>
    private readonly IMvxNavigationService _navigationService;
    /// <summary>
    /// Resolved in Prepare rather than injected, so UnselectItem only works once Prepare has run.
    /// </summary>
    private INotificationService _notificationService;

    #endregion

    #region public

    /// <summary>
    /// Data object with all parameters of this dialog.
    /// </summary>
    public TransferItemsSelectionDialogVMParameters Parameters { get => _parameters; set => SetProperty(ref _parameters, value); }
    /// <summary>
    /// The caller reads SelectedItems from this object after the dialog closes; it stays unset on
    /// Close.
    /// </summary>
    private TransferItemsSelectionDialogVMParameters _parameters;

    /// <summary>
    /// Collection of all items that are activated and will be used.
    /// </summary>
    public ObservableCollection<object> SelectedItems { get => _selectedItems; set => SetProperty(ref _selectedItems, value); }
    /// <summary>
    /// Kept as its own collection so that moves are visible in the view right away and the caller's
    /// lists stay unchanged until Accept.
    /// </summary>
    private ObservableCollection<object> _selectedItems;

    /// <summary>
    /// Collection of all items that are not activated or will not be used
    /// </summary>
    public ObservableCollection<object> UnselectedItems { get => _unselectedItems; set => SetProperty(ref _unselectedItems, value); }
    /// <summary>
    /// Together with SelectedItems this should hold each item exactly once, and the moves below
    /// keep it that way.
    /// </summary>
    private ObservableCollection<object> _unselectedItems;

    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="navigationService">The injected navigation service.</param>
    /// <exception cref="ArgumentNullException">Thrown when <paramref name="navigationService"/> is null.</exception>
    public TransferItemsSelectionDialogViewModel( IMvxNavigationService navigationService )
    {
        // Only the navigation service is injected; the notification service is looked up later, in
        // Prepare.
        _navigationService = navigationService ?? throw new ArgumentNullException( nameof(navigationService) );
    }

    /// <summary>
    /// Is called when the dialog window is created and loaded
    /// </summary>
    /// <param name="parameters">Data object with all parameters of this dialog.</param>
    public override void Prepare( TransferItemsSelectionDialogVMParameters parameters )
    {
        // Resolved before anything else, so the warning in UnselectItem always has a service to
        // use.
        _notificationService = Mvx.IoCProvider.Resolve<INotificationService>();

        // Receive parameters from the caller.
        Parameters = parameters;
            
        // Fill the collections with the items
        if( Parameters.PreselectedItems != null )
        {
            // Preselected items are copied as given, even ones that are not in Parameters.Items.
            SelectedItems = new ObservableCollection<object>( Parameters.PreselectedItems );
            // Except uses the default equality of the items and also drops duplicates, so each
            // remaining item appears only once in the left list.
            var unselectedItems = Parameters.Items.Except( Parameters.PreselectedItems );
            // Materialized here because Except is lazy, and later changes to Parameters.Items
            // would otherwise alter this list.
            UnselectedItems = new ObservableCollection<object>( unselectedItems );
        }
        else
        {
            // With no preselection the chosen list starts empty, and every item goes to the left
            // list.
            SelectedItems = new ObservableCollection<object>();
            // Parameters.Items must not be null here or in the branch above, since both read it.
            UnselectedItems = new ObservableCollection<object>( Parameters.Items );
        }
    }

    /// <summary>
    /// Is called when the dialog has been created and is ready for initialization.
    /// </summary>
    /// <returns>Task that indicates the successful initialization.</returns>
    public override Task Initialize()
    {
        // Both lists are already filled in Prepare, so there is nothing more to set up here.
        return base.Initialize();
    }

    #region Commands

    /// <summary>
    /// Property for publish the Close command.
    /// </summary>
    public IMvxCommand CloseCommand => new MvxCommand( Close );

    /// <summary>
    /// Performs the close command: Closes the window without taking over the selection
    /// </summary>
    public async void Close()
    {
        // Parameters.SelectedItems is not touched, so the caller sees no new selection.
        await _navigationService.Close( this );
    }

    /// <summary>
    /// Property for publish the Accept command.
    /// </summary>
    public IMvxCommand AcceptCommand => new MvxCommand( Accept );

    /// <summary>
    /// Performs the "accept" command: Sets the result to the dialog parameters and closes the window
    /// </summary>
    public async void Accept()
    {
        // Sets the selection to the parameters object
        Parameters.SelectedItems = SelectedItems.ToList(); //copy to a new list - otherwise the selection will not be passed

        // Close the dialog
        await _navigationService.Close( this );
    }

    /// <summary>
    /// Property for publish the SelectItem command.
    /// </summary>
    public IMvxCommand SelectItemCommand => new MvxCommand<object>( SelectItem );

    /// <summary>
    /// Performs the SelectItem command: Moves item from the left list of all items (=UnselectedItems) to the right list (=SelectedItems).
    /// </summary>
    /// <param name="parameter">Item to be moved.</param>
    public void SelectItem( object parameter )
    {
        // Adds first and then removes; the item is not checked against the left list, so repeated
        // calls could add it twice.
        SelectedItems.Add( parameter );
        // Remove takes out only the first equal entry and does nothing if the item is not found.
        UnselectedItems.Remove( parameter );
    }

    /// <summary>
    /// Property for publish the UnselectItem command.
    /// </summary>
    public IMvxCommand UnselectItemCommand => new MvxCommand<object>( UnselectItem );

    /// <summary>
    /// Performs the UnselectItem command: Moves item from the right list of the selected items (=SelectedItems) to the left list (=UnselectedItems).
    /// </summary>
    /// <param name="parameter">Item to be moved.</param>
    public void UnselectItem( object parameter )
    {
        // At least one item must stay activated

        if( SelectedItems.Count == 1 )
        {
            // Builds the warning from the shared format text, with a minimum of 1 item.
            var infoText = string.Format( StatusMessages.FormatText_AtLeastNumberActivated, 1, UIText.Label_Item );
            // The warning shows for 5 seconds and is the only feedback the user gets that the move
            // was refused.
            _notificationService.ShowNotification( NotificationSeverity.Warning, infoText, 5 );

            // The move is refused whenever one item is left, whichever item was asked for, so the
            // chosen list never becomes empty through this command.
            return;
        }

        // Moving back item to unselected list
        UnselectedItems.Add( parameter );
        // The item goes back to the end of the left list, not to its original position.
        SelectedItems.Remove( parameter );
    }

    #endregion
        
    #endregion

}

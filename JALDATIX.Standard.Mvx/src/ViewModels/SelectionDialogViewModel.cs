/*
 * Shows a choice dialog and, on selection, copies the chosen value and the AskAgain state into the
 * parameters object given to Prepare before closing itself. Cancelling closes without touching the
 * parameters, so their earlier values stay as the result. The lifecycle overrides only pass
 * through to the base class.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace JALDATIX.Standard.Mvx.ViewModels;

public class SelectionDialogViewModel : MvxViewModel<SelectionDialogVMParameters>
{
    private readonly IMvxNavigationService _navigationService;
    private SelectionDialogVMParameters _Parameters;

    /// <summary>
    /// Exposes the injected navigation service, which is the same one the commands use to close
    /// this dialog.
    /// </summary>
    public IMvxNavigationService NavigationService => _navigationService;

    public SelectionDialogVMParameters Parameters
    {
        get => _Parameters;
        private set => SetProperty( ref _Parameters, value );
    }

    private bool _AskAgain;
    public bool AskAgain
    {
        get { return _AskAgain; }
        set { SetProperty( ref _AskAgain, value ); }
    }
    public IMvxCommand SelectCommand => new MvxCommand<object>( async ( returnValue ) =>
                                        {
                                            Parameters.ReturnValue = returnValue;
                                            // AskAgain reaches ResultShowDontAskMeAgain only on
                                            // selection; it is dropped when the dialog is
                                            // cancelled.
                                            Parameters.ResultShowDontAskMeAgain = AskAgain;
                                            await _navigationService.Close( this );
                                        } );

    public IMvxCommand CancelCommand => new MvxCommand( async () =>
    {
        await _navigationService.Close( this );
    } );



    public SelectionDialogViewModel( IMvxNavigationService navigationService )
    {
        _navigationService = navigationService ?? throw new ArgumentNullException( nameof( navigationService ) );
    }

    public override void Prepare( SelectionDialogVMParameters parameters )
    {
        // Holds the caller's own object, so the results written by SelectCommand are seen by
        // whoever passed it in.
        Parameters = parameters;
    }

    public override Task Initialize()
    {
        return base.Initialize();
    }
    public override void ViewCreated()
    {
        base.ViewCreated();
    }

    public override void ViewAppearing()
    {
        base.ViewAppearing();
    }



    public override void ViewAppeared()
    {
        base.ViewAppeared();
    }

    public override void ViewDisappearing()
    {
        base.ViewDisappearing();
    }

    public override void ViewDisappeared()
    {
        base.ViewDisappeared();
    }
}

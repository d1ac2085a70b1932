/*
 * Shows the parameters handed in through navigation to a dialog and offers only a close action.
 * Prepare stores the parameters where bindings can read them. CloseCommand asks the navigation
 * service to close this view model without returning a result.
 */
using System;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace CALLAREL.Standard.ViewModels;

public class ShowProductReportGroupsDialogViewModel : MvxViewModel<ShowProductReportGroupsDialogVMParameters>
{
    readonly IMvxNavigationService _navigationService;

    #region Properties

    public ShowProductReportGroupsDialogVMParameters Parameters
    {
        get
        {
            return _parameters;
        }
        set
        {
            SetProperty(ref _parameters, value, nameof(Parameters));
        }
    }
    private ShowProductReportGroupsDialogVMParameters _parameters;

    #endregion

    #region Constructor

    public ShowProductReportGroupsDialogViewModel(IMvxNavigationService navigationService)
    {
        _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
    }

    #endregion

    #region LifeTime

    public override void Prepare(ShowProductReportGroupsDialogVMParameters parameters)
    {
        // SetProperty raises change notification, so a bound view picks up the new parameters.
        Parameters = parameters;
    }

    public override Task Initialize()
    {
        return base.Initialize();
    }

    public override void ViewAppeared()
    {
        base.ViewAppeared();
    }

    public IMvxCommand CloseCommand
    {
        // A new command object is built on each read, and each one calls Close.
        get { return new MvxCommand(Close); }
    }

    public async void Close()
    {
        await _navigationService.Close(this);
    }

    #endregion
}

/*
 * Shows every ProductVisual value as a choice and writes the one the user picks into the
 * parameters object passed in by the opener. Prepare stores that object before Initialize fills
 * the list. Accept sets ResultVisual on the shared object and then closes the dialog. Cancel
 * closes without touching it, so ResultVisual keeps whatever value it had before the dialog
 * opened.
 */
using JALDATIX.Standard.Helpers;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels;

public class ProductVisualSelectionDialogViewModel : MvxViewModel<ProductVisualSelectionDialogVMParameters>
{
    private readonly IMvxNavigationService _navigationService;
    private ProductVisualSelectionDialogVMParameters _parameters;
    private IEnumerable<ProductVisual> _visuals;

    public ProductVisualSelectionDialogVMParameters Parameters
    {
        get => _parameters;
        set => SetProperty(ref _parameters, value);
    }

    public IEnumerable<ProductVisual> Visuals
    {
        get => _visuals;
        set => SetProperty(ref _visuals, value);
    }

    public ProductVisualSelectionDialogViewModel(
        IMvxNavigationService navigationService)
    {
        _navigationService = navigationService
            ?? throw new ArgumentNullException(nameof(navigationService));
    }

    public override void Prepare(ProductVisualSelectionDialogVMParameters parameters)
    {
        Parameters = parameters;
    }

    public override Task Initialize()
    {
        // Lists every value of the enum from EnumHelper; nothing in Parameters narrows the set.
        Visuals = EnumHelper.GetAllValues<ProductVisual>();

        return base.Initialize();
    }

    public override void ViewAppeared()
    {
        base.ViewAppeared();
    }

    /// <summary>
    /// Each read of this property builds a new command instance.
    /// </summary>
    public IMvxCommand AcceptCommand => new MvxCommand<object>(Accept);

    public async void Accept(object parameter)
    {
        // A null argument or one that is not a ProductVisual is ignored, and the dialog stays
        // open.
        if (parameter is ProductVisual productVisual)
        {
            // Relies on Prepare having set Parameters; if it is null, this line throws before the
            // dialog closes.
            Parameters.ResultVisual = productVisual;
            await _navigationService.Close(this);
        }
    }

    public IMvxCommand CancelCommand => new MvxCommand(Cancel);

    public async void Cancel()
    {
        await _navigationService.Close(this);
    }
}

/*
 * Lets the user pick skin concerns during an analysis session, then moves on to the next screen.
 * Prepare stores the navigation parameters and reads the current customer from the session
 * inventory, which is resolved from the IoC container. ViewAppeared stores that inventory in a
 * field, and the back and continue commands use it. Both of those commands first write
 * SelectedSkinConcerns into the inventory and then choose where to navigate.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels;
public class SelectSkinConcernsViewModel : MvxViewModel<SelectSkinConcernsVMParameters>
{
    /// <summary>
    /// Set only in ViewAppeared, and read by the commands, so they expect the view to have appeared
    /// first.
    /// </summary>
    private AnalysisSessionInventory sessionInventory;
    private readonly IMvxNavigationService _NavigationService;
    private SelectSkinConcernsVMParameters _Parameters;
    private ObservableCollection<SkinConcern> _AllSkinConcerns;
    private ObservableCollection<SkinConcern> _SelectedSkinConcerns;
    private ESubjectViewModel _CurrentCustomer;

    public IMvxNavigationService NavigationService => this._NavigationService;
    public SelectSkinConcernsVMParameters Parameters { get => _Parameters; set => SetProperty(ref _Parameters, value); }

    public ObservableCollection<SkinConcern> AllSkinConcerns { get => _AllSkinConcerns; set => SetProperty(ref _AllSkinConcerns, value); }

    public ObservableCollection<SkinConcern> SelectedSkinConcerns { get => _SelectedSkinConcerns; set => SetProperty(ref _SelectedSkinConcerns, value); }

    public ESubjectViewModel CurrentCustomer { get => _CurrentCustomer; set => SetProperty(ref _CurrentCustomer, value); }

    /// <summary>
    /// Saving first keeps the selection in the inventory whichever way back goes. If only a single
    /// analysis is possible and the session came from customer data, the helper is asked to quit to
    /// customer data. If only a single analysis is possible otherwise, it goes to PreAnalysis. In
    /// every other case it goes to AnalysisSelection.
    /// </summary>
    public IMvxCommand NavigateBackCommand => new MvxCommand(async () =>
    {
        SaveSelectedSkinConcerns();

        if (AnalysisSessionHelper.IsOnlySingleAnalysisPossible)
        {
            if (sessionInventory.NavigatedFromCustomerData)
            {
                AnalysisSessionHelper.AskUserQuitSessionAndNavigateCustomerData(_NavigationService, sessionInventory, CurrentCustomer.ESubject);
            } else
            {
                await _NavigationService.Navigate<PreAnalysisViewModel>();
            }
        } else {
            await _NavigationService.Navigate<AnalysisSelectionViewModel>();
        }
    });

    /// <summary>
    /// Unlike back and continue, this does not save the selection before handing the inventory to
    /// the helper.
    /// </summary>
    public IMvxCommand NavigateHomeCommand => new MvxCommand(() =>
    {
        AnalysisSessionHelper.AskUserQuitSessionAndNavigateHome(_NavigationService, sessionInventory);
    });

    public IMvxCommand NavigateContinueCommand => new MvxCommand(async () =>
    {
        SaveSelectedSkinConcerns();

        // The destination comes from the parameters stored in Prepare. Any AnalysisType not listed
        // matches no case, so nothing navigates, though the selection was already saved.
        switch (this.Parameters.NavigateContinueDestination)
        {
            case AnalysisType.FacialSkinTour:
                await _NavigationService.Navigate<FacialSkinTourAnalysisViewModel>();
                return;
            case AnalysisType.FaceBodyMeasurements:
                await _NavigationService.Navigate<FaceBodyMeasurementsViewModel>();
                return;
            case AnalysisType.Porphyrine:
                await _NavigationService.Navigate<PorphyrinAnalysisViewModel>();
                return;

            case AnalysisType.Visioface:
                await _NavigationService.Navigate<VisioFaceCaptureViewModel>();
                return;
        }
    });



    public SelectSkinConcernsViewModel(IMvxNavigationService navigationService)
    {
        // Fails at construction rather than at the first navigation.
        this._NavigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
    }
    public override void Prepare(SelectSkinConcernsVMParameters parameters)
    {
        Parameters = parameters;

        // This local shadows the field, so the field stays unset until ViewAppeared.
        AnalysisSessionInventory sessionInventory = Mvx.IoCProvider.Resolve<AnalysisSessionInventory>();
        CurrentCustomer = sessionInventory.CurrentCustomer;
    }

    public override Task Initialize()
    {
        return base.Initialize();
    }

    public override void ViewAppeared()
    {
        base.ViewAppeared();

        this.sessionInventory = Mvx.IoCProvider.Resolve<AnalysisSessionInventory>();
    }

    private void SaveSelectedSkinConcerns()
    {
        // Stores whatever collection the view bound; this is null if SelectedSkinConcerns was
        // never set.
        this.sessionInventory.SetSelectedSkinConcerns(this.SelectedSkinConcerns);
    }
}

/// <summary>
/// Carries the analysis type that NavigateContinueCommand switches on.
/// </summary>
public class SelectSkinConcernsVMParameters
{
    public AnalysisType NavigateContinueDestination { get; set; }

    public SelectSkinConcernsVMParameters(AnalysisType navigateContinueDestination)
    {
        NavigateContinueDestination = navigateContinueDestination;
    }
}

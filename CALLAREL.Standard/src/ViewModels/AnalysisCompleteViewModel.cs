/*
 * Shows the end of an analysis and offers two ways on: continue to saving, or go back to analysis
 * selection. Prepare gets the shared AnalysisSessionInventory from the MvvmCross IoC container and
 * copies its current customer into a bindable property. Both navigation commands call
 * FinalizeAllCurrentSessions on that inventory before they navigate, so Prepare has to have run
 * before either command executes.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using System;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
    public class AnalysisCompleteViewModel : MvxViewModel
    {
        #region private Readonly field(s)
        /// <summary>
        /// Set only in Prepare, not in the constructor, so it stays null until MvvmCross has
        /// prepared the view model.
        /// </summary>
        private AnalysisSessionInventory _inventory;
        public IMvxNavigationService NavigationService => _navigationService;

        #endregion

        #region public properties

        public ESubjectViewModel CurrentCustomer
        {
            get => _currentCustomer;
            set => SetProperty(ref _currentCustomer, value);
        }

        #endregion

        #region private Backing field(s)

        private readonly IMvxNavigationService _navigationService;

        private ESubjectViewModel _currentCustomer;

        #endregion

        /// <summary>
        /// Each read builds a new command. Its handler finalizes the sessions before navigation to
        /// the save screen starts.
        /// </summary>
        public IMvxCommand NavigateContinueCommand => new MvxCommand(NavigateContinue);

        private async void NavigateContinue()
        {
            _inventory.FinalizeAllCurrentSessions();
            
            await _navigationService.Navigate<SaveAnalysisViewModel>();
        }

        public IMvxCommand NavigateAnalysisSelectionCommand => new MvxCommand(NavigateAnalysisSelection);

        private async void NavigateAnalysisSelection()
        {
            _inventory.FinalizeAllCurrentSessions();
            await _navigationService.Navigate<AnalysisSelectionViewModel>();
        }

        public AnalysisCompleteViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        public override void Prepare()
        {
            _inventory = Mvx.IoCProvider.Resolve<AnalysisSessionInventory>();
            
            CurrentCustomer = _inventory.CurrentCustomer;
        }

        public override Task Initialize()
        {
            return base.Initialize();
        }
        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

    }
}

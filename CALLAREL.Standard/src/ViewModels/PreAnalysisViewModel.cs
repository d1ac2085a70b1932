/*
 * Sets up the customer for an analysis session before any analysis starts. Prepare offers every
 * AgeGroup value for selection. It uses the inventory's current customer, or a guest placeholder
 * when none is stored. Continue stores the customer in the inventory and then moves on, either to
 * the only possible analysis or to analysis selection.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Localization;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using CALLAREL.Standard.Helpers;
using System.Collections.Generic;

namespace CALLAREL.Standard.ViewModels
{
    public class PreAnalysisViewModel : MvxViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private AnalysisSessionInventory analysisSessionInventory;

        private List<AgeGroup> _selectableAgeGroups;
        private ESubjectViewModel currentCustomer;

        public IMvxNavigationService NavigationService
        {
            get => _navigationService;
        }

        public List<AgeGroup> SelectableAgeGroups
        {
            get => _selectableAgeGroups;
            set => SetProperty(ref _selectableAgeGroups, value);
        }

        public ESubjectViewModel CurrentCustomer
        {
            get => currentCustomer;
            set => SetProperty(ref currentCustomer, value);
        }

        /// <summary>
        /// Back leads to the quit-session prompt without storing the edited customer first.
        /// </summary>
        public IMvxCommand NavigateBackCommand => new MvxCommand(() => AnalysisSessionHelper.AskUserQuitSessionAndNavigateHome(_navigationService, analysisSessionInventory));
        public IMvxCommand NavigateContinueCommand => new MvxCommand(async () =>
        {
            // Stores the customer before navigating, because later screens such as the porphyrin
            // analysis read CurrentCustomer from the inventory in their Prepare.
            SyncToInventory();
            if (AnalysisSessionHelper.IsOnlySingleAnalysisPossible)
            {
                AnalysisSessionHelper.NavigateToSinglePossibleAnalysis(_navigationService);
            }
            else
            {
                _ = await _navigationService.Navigate<AnalysisSelectionViewModel>();
            }
        });

        public PreAnalysisViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        public override void Prepare()
        {
            analysisSessionInventory = MvvmCross.Mvx.IoCProvider.Resolve<AnalysisSessionInventory>();

            List<AgeGroup> tmpSelectableAgeGroups = new List<AgeGroup>();
            // Built from every declared AgeGroup value, so the selectable list follows the enum
            // without upkeep.
            foreach (var item in Enum.GetValues(typeof(AgeGroup)))
            {
                tmpSelectableAgeGroups.Add((AgeGroup)item);
            }

            SelectableAgeGroups = tmpSelectableAgeGroups;

            var tmpCustomer = analysisSessionInventory.CurrentCustomer;

            if (tmpCustomer != null)
            {
                CurrentCustomer = tmpCustomer;
            }
            else
            {
                // Guest placeholder with undefined gender, the 20 to 29 age group and data
                // processing not accepted. It reaches the inventory only when Continue syncs it.
                CurrentCustomer = new ESubjectViewModel()
                {
                    FirstName = UIText.Label_Guest,
                    Gender = Gender.Undefined,
                    AgeGroup = AgeGroup.AgeGroup20to29,
                    IsDataProcessingAccepted = false

                };
            }
        }

        public override System.Threading.Tasks.Task Initialize()
        {
            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

        /// <summary>
        /// Updates the inventory entry for the current customer.
        /// </summary>
        private void SyncToInventory()
        {
            analysisSessionInventory.SetCustomer(CurrentCustomer);
        }
    }
}

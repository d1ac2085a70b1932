/*
 * Lists the analysis types offered for the current session, preselects one and routes the user to
 * the screen that runs it. Prepare fills the list and the current customer from the shared session
 * inventory. The begin command records the chosen analysis in that same inventory, then opens
 * either the skin-concern selection screen or the analysis screen itself. The back and home
 * commands either hand off to helper routines that ask about quitting the session or return to the
 * pre-analysis screen.
 */
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Inventories;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JALDATIX.Standard.Services;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// Represents the view model for analysis selection presentation logic and state.
    /// </summary>
    public class AnalysisSelectionViewModel : MvxViewModel
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly AnalysisSessionInventory _sessionInventory;

        private List<AnalysisType> _selectableAnalyses;
        private AnalysisType _selectedAnalysis;
        private ESubjectViewModel _currentCustomer;

        public List<AnalysisType> SelectableAnalyses
        {
            get { return _selectableAnalyses; }
            set { SetProperty(ref _selectableAnalyses, value); }
        }

        public AnalysisType SelectedAnalysis
        {
            get { return _selectedAnalysis; }
            set { SetProperty(ref _selectedAnalysis, value); }
        }

        public ESubjectViewModel CurrentCustomer
        {
            get { return _currentCustomer; }
            set { SetProperty(ref _currentCustomer, value); }
        }

        /// <summary>
        /// A new command is built on each read. When the session began from customer data, this
        /// needs CurrentCustomer, which is set in Prepare, because its subject is passed to the
        /// quit prompt.
        /// </summary>
        public IMvxCommand NavigateBackCommand => new MvxCommand(async () =>
        {
            if (_sessionInventory.NavigatedFromCustomerData)
            {
                AnalysisSessionHelper.AskUserQuitSessionAndNavigateCustomerData(_navigationService, _sessionInventory, CurrentCustomer.ESubject);
            }
            else
            {
                await _navigationService.Navigate<PreAnalysisViewModel>();
            }
        });

        public IMvxCommand NavigateHomeCommand => new MvxCommand(() =>
            AnalysisSessionHelper.AskUserQuitSessionAndNavigateHome(_navigationService, _sessionInventory));

        public IMvxCommand NavigateBeginCommand => new MvxCommand(async () =>
        {
            // Concerns are hidden only when advanced settings are active and their concern setting
            // is off. Without advanced settings, the concern screen stays eligible.
            bool conceal = false;
            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                var concernSetting = SettingsHelper.LoadApplicationSetting<ConcernSettings>();
                conceal = !concernSetting.UseConcerns;
            }

            // The analysis is stored in the inventory before any navigation starts, so it is
            // already there when the next screen opens.
            _sessionInventory.SetCurrentAnalysis(SelectedAnalysis);
            // Every case follows the same rule: open the concern selection screen, passing the
            // analysis type, unless concerns are already finalized or hidden. For example, with
            // advanced settings on and UseConcerns false, conceal is true and FacialSkinTour goes
            // straight to its analysis screen.
            switch (SelectedAnalysis)
            {
                case AnalysisType.FacialSkinTour:
                    if (!_sessionInventory.IsSelectedSkinConcernsFinalized && !conceal) await _navigationService.Navigate<SelectSkinConcernsViewModel, SelectSkinConcernsVMParameters>(new SelectSkinConcernsVMParameters(AnalysisType.FacialSkinTour));
                    else await _navigationService.Navigate<FacialSkinTourAnalysisViewModel>();
                    break;

                case AnalysisType.FaceBodyMeasurements:
                    if (!_sessionInventory.IsSelectedSkinConcernsFinalized && !conceal) await _navigationService.Navigate<SelectSkinConcernsViewModel, SelectSkinConcernsVMParameters>(new SelectSkinConcernsVMParameters(AnalysisType.FaceBodyMeasurements));
                    else await _navigationService.Navigate<FaceBodyMeasurementsViewModel>();
                    break;

                case AnalysisType.Porphyrine:
                    if (!_sessionInventory.IsSelectedSkinConcernsFinalized && !conceal) await _navigationService.Navigate<SelectSkinConcernsViewModel, SelectSkinConcernsVMParameters>(new SelectSkinConcernsVMParameters(AnalysisType.Porphyrine));
                    else await _navigationService.Navigate<PorphyrinAnalysisViewModel>();
                    break;

                case AnalysisType.Visioface:
                    if (!_sessionInventory.IsSelectedSkinConcernsFinalized && !conceal) await _navigationService.Navigate<SelectSkinConcernsViewModel, SelectSkinConcernsVMParameters>(new SelectSkinConcernsVMParameters(AnalysisType.Visioface));
                    else await _navigationService.Navigate<VisioFaceCaptureViewModel>();
                    break;

                // Any other type is still recorded as the current analysis but leads to no
                // navigation.
                default:
                    break;
            }
        });

        /// <summary>
        /// Either dependency being null throws ArgumentNullException at construction.
        /// </summary>
        public AnalysisSelectionViewModel(IMvxNavigationService navigationService, AnalysisSessionInventory sessionInventory)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            _sessionInventory = sessionInventory ?? throw new ArgumentNullException(nameof(sessionInventory));
        }

        public override void Prepare()
        {
            SelectableAnalyses = AnalysisSessionHelper.GetPossibleAnalyses();
            // With an empty list, SelectedAnalysis keeps whatever value it already had.
            if (SelectableAnalyses.Any())
            {
                SelectedAnalysis = SelectableAnalyses.First();
            }
            CurrentCustomer = _sessionInventory.CurrentCustomer;
        }

        /// <summary>
        /// Adds nothing to the base initialization.
        /// </summary>
        public override Task Initialize()
        {
            return base.Initialize();
        }

        /// <summary>
        /// Only passes through to the base behavior.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }
    }
}

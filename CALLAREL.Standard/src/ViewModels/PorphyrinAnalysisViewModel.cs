/*
 * Runs the porphyrin analysis screen around one take held in the session inventory. When the view
 * appears, it reuses the stored take. If there is none and a porphyrin camera is connected, it
 * builds a new take with a single forehead measure point for the customer's age group. The take is
 * active only while the view is shown. Each navigation command writes the take back to the
 * inventory before leaving, and the take's progress event keeps IsReportAvailable current.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using CALLAREL.Standard.ViewModels.Entities.Take;
using System;
using System.Threading.Tasks;
using JALDATIX.Device.Camera;

namespace CALLAREL.Standard.ViewModels
{
    public class PorphyrinAnalysisViewModel : MvxViewModel
    {
        private DeviceManager _deviceManager;
        private AnalysisSessionInventory analysisSessionInventory;
        private readonly IMvxNavigationService _navigationService;
        private PorphyrinFreeAnalysisETakeViewModel _currentTake;
        private ESubjectViewModel currentCustomer;

        public IMvxNavigationService NavigationService
        {
            get => _navigationService;
        }

        public PorphyrinFreeAnalysisETakeViewModel CurrentTake
        {
            get => _currentTake;
            set
            {
                // Unhooks the outgoing take first, so a replaced take can no longer raise
                // report-availability updates on this view model or keep it referenced through the
                // event.
                if (_currentTake != null)
                {
                    _currentTake.AnalysisProgressChanged -= CurrentTake_AnalysisProgressChanged;
                }

                _ = SetProperty(ref _currentTake, value);

                if (value != null)
                {
                    value.AnalysisProgressChanged += CurrentTake_AnalysisProgressChanged;
                }

                // Availability depends on which take is current, so it is re-raised on every
                // assignment, including a switch to null.
                _ = RaisePropertyChanged(() => IsReportAvailable);
            }
        }

        public ESubjectViewModel CurrentCustomer
        {
            get => currentCustomer;
            set => SetProperty(ref currentCustomer, value);
        }

        /// <summary>
        /// False with no take; otherwise it mirrors the take's AnyMeasurePointPopulated flag, which
        /// the progress handler re-raises as measuring advances.
        /// </summary>
        public bool IsReportAvailable
        {
            get
            {
                if (CurrentTake == null)
                {
                    return false;
                }

                return CurrentTake.AnyMeasurePointPopulated;
            }
        }

        /// <summary>
        /// Each read of a command property builds a new MvxCommand. Syncing first lets the report
        /// screen read this take from the inventory.
        /// </summary>
        public IMvxCommand NavigateReportCommand => new MvxCommand(async () =>
        {
            SyncToInventory();
            _ = await _navigationService.Navigate<AnalysisReportViewModel>();
        });
        public IMvxCommand NavigateBackCommand => new MvxCommand(async () =>
        {
            SyncToInventory();

            // With advanced settings on and concerns off, leaving happens only when a single
            // analysis is possible. It returns to customer data after a quit prompt if the session
            // started there, and to pre-analysis otherwise. In every other case it goes back to
            // skin concern selection for the porphyrin type.
            if (SettingsHelper.IsAdvancedSettingsActive && !SettingsHelper.LoadApplicationSetting<ConcernSettings>().UseConcerns)
            {
                if (AnalysisSessionHelper.IsOnlySingleAnalysisPossible)
                {
                    if (analysisSessionInventory.NavigatedFromCustomerData)
                    {
                        AnalysisSessionHelper.AskUserQuitSessionAndNavigateCustomerData(_navigationService, analysisSessionInventory, CurrentCustomer.ESubject);
                    }
                    else
                    {
                        _ = await _navigationService.Navigate<PreAnalysisViewModel>();
                    }
                }
            }
            else
            {
                _ = await _navigationService.Navigate<SelectSkinConcernsViewModel, SelectSkinConcernsVMParameters>(new SelectSkinConcernsVMParameters(AnalysisType.Porphyrine));
            }
        });
        public IMvxCommand NavigateAnalysisSelectCommand => new MvxCommand(async () =>
        {
            SyncToInventory();
            _ = await _navigationService.Navigate<AnalysisSelectionViewModel>();
        });
        public IMvxCommand NavigateHomeCommand => new MvxCommand(NavigateHome);

        public PorphyrinAnalysisViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        /// <summary>
        /// Resolves the services that ViewAppeared and the commands rely on. MvvmCross calls
        /// Prepare before the view lifecycle methods run.
        /// </summary>
        public override void Prepare()
        {
            _deviceManager = MvvmCross.Mvx.IoCProvider.Resolve<DeviceManager>();
            analysisSessionInventory = MvvmCross.Mvx.IoCProvider.Resolve<AnalysisSessionInventory>();

            CurrentCustomer = analysisSessionInventory.CurrentCustomer;
        }

        public override System.Threading.Tasks.Task Initialize()
        {
            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            var tmpCurrentTake = analysisSessionInventory.PorphyrinAnalysisTake;
            // A new take is created only when the inventory has none and a porphyrin camera is
            // connected. Without a camera, CurrentTake stays null and IsReportAvailable is false.
            if (tmpCurrentTake == null)
            {
                GenericCamera porphCam = _deviceManager.GetConnectedPorphyrinCamera();

                if (porphCam != null)
                {
                    // Starts from an empty PorphyrinAnalysisETake, scaled by the customer's age
                    // group and bound to the found camera.
                    var viewModel = new PorphyrinFreeAnalysisETakeViewModel(new PorphyrinAnalysisETake(), CurrentCustomer.AgeGroup, porphCam);

                    viewModel.AddMeasurePoint(PhysicalMeasurePoint.Forehead);

                    tmpCurrentTake = viewModel;
                }

            }
            // Applies to both reused and new takes, so every visit starts at the first measure
            // point.
            tmpCurrentTake?.ResetToFirstMeasurePoint();

            // Assigning through the property subscribes to progress events and refreshes
            // IsReportAvailable.
            CurrentTake = tmpCurrentTake;
            if (CurrentTake != null)
            {
                CurrentTake.IsActive = true;
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            // Deactivates the take when the view leaves. The take is written to the inventory only
            // by the navigation commands.
            UnregisterPorphyryCam();
        }

        private void NavigateHome()
        {
            AnalysisSessionHelper.AskUserQuitSessionAndNavigateHome(_navigationService, analysisSessionInventory);
        }

        /// <summary>
        /// Updates the inventory entry for the current take object.
        /// </summary>
        private void SyncToInventory()
        {
            analysisSessionInventory.SetPorphyrinAnalysisTake(CurrentTake);
        }

        private void UnregisterPorphyryCam()
        {
            if (CurrentTake != null)
            {
                CurrentTake.IsActive = false;
            }
        }

        private void CurrentTake_AnalysisProgressChanged(object sender, EventArgs e)
        {
            // Progress can populate measure points, so the report availability is re-evaluated on
            // each change.
            _ = RaisePropertyChanged(() => IsReportAvailable);
        }
    }
}

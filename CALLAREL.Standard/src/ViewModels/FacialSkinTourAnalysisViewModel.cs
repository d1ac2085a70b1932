/*
 * Builds and manages the list of skin-analysis takes for a facial tour, based on which measuring
 * devices are connected. Prepare resolves the device manager and the session inventory. Initialize
 * creates an empty Takes collection, and each ViewAppeared refills it from the devices, swapping
 * in takes the session already holds. Event handlers keep the pigmentation and complexion takes
 * mutually exclusive and, when the setting is on, copy readings between the pigmentation and
 * redness takes. ViewDisappearing removes those handlers and deactivates the takes, and the
 * navigation commands first store the completed takes in the session inventory.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json.Linq;
using CALLAREL.DataModel.Definitions;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using CALLAREL.Standard.ViewModels.Entities.Take;
using System.Collections.ObjectModel;
using MvvmCross;
using CALLAREL.Standard.Inventories;
using CALLAREL.DataModel;
using System;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Extensions;

namespace CALLAREL.Standard.ViewModels
{
    public class FacialSkinTourAnalysisViewModel : MvxViewModel
    {

        #region fields

        /// <summary>
        /// Resolved in Prepare, so it must not be used before that call; ViewAppeared and
        /// ViewDisappearing rely on it.
        /// </summary>
        private DeviceManager _deviceManager;

        private AnalysisSessionInventory _analysisSessionInventory;

        /// <summary>
        /// Set in ViewAppeared to the first take of type Pigmentation; _visioTakeViewModel is set
        /// to the first Complexion take, and the two are kept mutually exclusive.
        /// </summary>
        private SkinAnalysisETakeViewModelBase _mdsTakeViewModel;
        private SkinAnalysisETakeViewModelBase _visioTakeViewModel;
        /// <summary>
        /// These two are filled only when SyncPigmentationRedness is on and the casts succeed, so
        /// the pairing handlers are attached only when both are non-null.
        /// </summary>
        private PigmentationSkinTypeAnalysisETakeViewModel _pigmentationViewModel;
        private RednessSkinTypeAnalysisETakeViewModel _rednessViewModel;
        private readonly IMvxNavigationService _navigationService;
        private ObservableCollection<SkinAnalysisETakeViewModelBase>? _takes;


        private SkinAnalysisETakeViewModelBase _currentTake;
        private ESubjectViewModel? _currentCustomer;

        #endregion fields
        #region properties

        public IMvxNavigationService NavigationService => _navigationService;

        /// <summary>
        /// Clear and Add on the collection do not go through this setter, so ViewAppeared raises
        /// IsReportAvailable itself after refilling.
        /// </summary>
        public ObservableCollection<SkinAnalysisETakeViewModelBase>? Takes { get => _takes; set
            {
                SetProperty(ref _takes, value);
                RaisePropertyChanged(() => IsReportAvailable);
            } }

        public SkinAnalysisETakeViewModelBase CurrentTake
        {
            get { return _currentTake; }
            set
            {
                // The selected take becomes the active one, which takes the device's values.
                if (_currentTake != null && _currentTake != value)
                    _currentTake.IsActive = false;
                // SetProperty returns false when the same take is assigned again, so IsActive is
                // only set here on a real change.
                if (SetProperty(ref _currentTake, value) && value != null)
                    value.IsActive = true;
            }
        }

        public ESubjectViewModel? CurrentCustomer
        {
            get { return _currentCustomer; }
            set { SetProperty(ref _currentCustomer, value); }
        }

        /// <summary>
        /// True as soon as any single take reports AnalysisComplete, for example one finished
        /// pigmentation take among several unfinished ones.
        /// </summary>
        public bool IsReportAvailable { get {

                if (Takes.Any(a => a.AnalysisComplete))
                    return true;
                else
                    return false;
                    
            } }
        #endregion properties

        /// <summary>
        /// Each navigation command except Home first pushes the completed takes into the session
        /// inventory, so the next view sees the current results.
        /// </summary>
        public IMvxCommand NavigateReportCommand => new MvxCommand(async () =>
        {
            ManageSkinTypeAnalysisEnabled();

            
            await _navigationService.Navigate<AnalysisReportViewModel>();
        });

        public IMvxCommand NavigateBackCommand => new MvxCommand(async () =>
        {
            ManageSkinTypeAnalysisEnabled();
            await _navigationService.Navigate<AnalysisSelectionViewModel>();
        });

        public IMvxCommand NavigateAnalysisSelectCommand => new MvxCommand(async () =>
        {
            ManageSkinTypeAnalysisEnabled();
            await _navigationService.Navigate<AnalysisSelectionViewModel>();
        });

        /// <summary>
        /// Home leaves the session question and navigation to AnalysisSessionHelper and does not
        /// store completed takes first.
        /// </summary>
        public IMvxCommand NavigateHomeCommand => new MvxCommand(() =>
        {
            AnalysisSessionHelper.AskUserQuitSessionAndNavigateHome(_navigationService, _analysisSessionInventory);
        });

        public FacialSkinTourAnalysisViewModel(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
        }

        /// <summary>
        /// The services are resolved from the IoC container here, and CurrentCustomer is copied
        /// from the session; ViewAppeared reads its AgeGroup.
        /// </summary>
        public override void Prepare()
        {
            _deviceManager = Mvx.IoCProvider.Resolve<DeviceManager>();
            _analysisSessionInventory = Mvx.IoCProvider.Resolve<AnalysisSessionInventory>();
            CurrentCustomer = _analysisSessionInventory.CurrentCustomer;
        }

        /// <summary>
        /// The collection is created once, and later appearances clear and refill this same
        /// instance.
        /// </summary>
        public override Task Initialize()
        {
            Takes = new ObservableCollection<SkinAnalysisETakeViewModelBase>();

            return base.Initialize();
        }

        /// <summary>
        /// A fresh take list is built on every appearance, so reconnecting or changing devices
        /// between visits changes the takes offered.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();


            var takes = new List<SkinAnalysisETakeViewModelBase>();

            // These are the takes the session inventory already holds; further down they replace
            // new takes of the same runtime type.
            var existingTakes = _analysisSessionInventory.FacialSkinTourTakes;

            // Device choice is a priority chain: MDS3k probes first, then the MDS device, then
            // probe wrappers. The hand camera is checked in every branch.
            var tcpClient = _deviceManager.GetConnectedMDS3kProbes();
            if (tcpClient != null)
            {
                foreach (var take in tcpClient.GetSkinTakes(CurrentCustomer.AgeGroup))
                {
                    takes.Add(take);
                }
                var handCamera = _deviceManager.GetConnectedHandCamera();
                if (handCamera != null)
                {
                    foreach (var take in handCamera.GetGenericCameraProbeTakes(CurrentCustomer.AgeGroup))
                    {
                        takes.Add(take);
                    }
                }
            }
            else
            {
                // This branch runs only when no MDS3k probe was returned.
                var mdsDevice = _deviceManager.GetConnectedMDSDevice();

                if (mdsDevice != null)
                {

                    foreach (var take in mdsDevice.GetSkinTakes(CurrentCustomer.AgeGroup))
                    {
                        takes.Add(take);
                    }

                    var handCamera = _deviceManager.GetConnectedHandCamera();
                    if (handCamera != null)
                    {
                        foreach (var take in handCamera.GetGenericCameraProbeTakes(CurrentCustomer.AgeGroup))
                        {
                            takes.Add(take);
                        }
                    }
                    else
                    {
                        // Melanin-only takes are added only when an MDS device is connected and no
                        // hand camera is.
                        foreach (var take in mdsDevice.GetMelaninOnlyTakes(CurrentCustomer.AgeGroup))
                        {
                            takes.Add(take);
                        }
                    }
                }
                else
                {
                    // This is the last choice, reached only when neither MDS3k probes nor an MDS
                    // device are connected.
                    var pWrappers = _deviceManager.GetConnectedProbeWrappers();

                    if (pWrappers != null)
                    {
                        // The MPA device is activated only on this path, and ViewDisappearing
                        // deactivates it without checking which path ran.
                        _deviceManager.ActivateMpaDevice();
                        foreach (var take in pWrappers.GetSkinTakes(CurrentCustomer.AgeGroup))
                        {
                            takes.Add(take);
                        }
                    }

                    var handCamera = _deviceManager.GetConnectedHandCamera();

                    if (handCamera != null)
                    {
                        foreach (var take in handCamera.GetGenericCameraProbeTakes(CurrentCustomer.AgeGroup))
                        {
                            takes.Add(take);
                        }
                    }
                }
            }

            // The porphyrin camera is checked apart from the device chain, so its takes are added
            // with any device combination.
            var porphyrinCamera = _deviceManager.GetConnectedPorphyrinCamera();

            if (porphyrinCamera != null)
            {
                foreach (var take in porphyrinCamera.GetGenericCameraProbeTakes(CurrentCustomer.AgeGroup))
                {
                    takes.Add(take);
                }
            }

            if (existingTakes?.Count > 0)
            {
                foreach (var existingTake in existingTakes)
                {
                    // Takes are matched by exact runtime type, and only the first match is
                    // removed. For example, if the new list holds a take of type T and the session
                    // also holds a T, the new one is dropped and the session's T, with its
                    // progress, is appended below.
                    var take = takes?.Where(w => w.GetType().Equals(existingTake.GetType())).FirstOrDefault();
                    if (take != null)
                        takes.Remove(take);
                }
                // Session takes that had no match in the new list are appended too, so they stay
                // visible even if their device is no longer connected.
                takes.AddRange(existingTakes);
            }

            this.Takes.Clear();

            if (takes.Count > 0)
            {

                // The sort key comes from SortOrderHelper, so display order does not depend on the
                // order in which the devices were queried.
                takes.Sort(((x, y) => SortOrderHelper.SortSkinTypeAnalysisViewModelsOnType(x).CompareTo(SortOrderHelper.SortSkinTypeAnalysisViewModelsOnType(y))));

                foreach (SkinAnalysisETakeViewModelBase take in takes)
                {
                    // Each take restarts at its first measure point and is subscribed so that
                    // progress changes re-evaluate IsReportAvailable.
                    take.ResetToFirstMeasurePoint();
                    take.AnalysisProgressChanged += AnalysisProgressChanged;
                    this.Takes.Add(take);
                }

                this._mdsTakeViewModel = Takes.Where(w => w.SkinAnalysisType == SkinAnalysisType.Pigmentation).FirstOrDefault();
                this._visioTakeViewModel = Takes.Where(w => w.SkinAnalysisType == SkinAnalysisType.Complexion).FirstOrDefault();

                if (_mdsTakeViewModel != null && _visioTakeViewModel != null)
                {
                    // On appearance only one of the pair can be disabled. If pigmentation is
                    // complete, complexion is disabled; otherwise a complete complexion disables
                    // pigmentation. If neither is complete, both keep their current IsEnabled.
                    if (_mdsTakeViewModel.AnalysisComplete)
                        _visioTakeViewModel.IsEnabled = false;
                    else if (_visioTakeViewModel.AnalysisComplete)
                        _mdsTakeViewModel.IsEnabled = false;

                    // From here on the two handlers keep the exclusion current as either take's
                    // progress changes.
                    _mdsTakeViewModel.AnalysisProgressChanged += _mdsTakeViewModel_AnalysisProgressChanged;
                    _visioTakeViewModel.AnalysisProgressChanged += _visioTakeViewModel_AnalysisProgressChanged;
                }

                var settings = SettingsHelper
                        .LoadApplicationSetting<DeviceSettings>();

                // The setting is reloaded on every appearance, so turning it on or off takes
                // effect the next time the view appears.
                if (settings.SyncPigmentationRedness)
                {
                    // The "as" casts yield null if the Pigmentation or Redness take has a
                    // different concrete type, and then the pairing is skipped.
                    this._pigmentationViewModel = Takes.Where(w => w.SkinAnalysisType == SkinAnalysisType.Pigmentation).FirstOrDefault()
           as PigmentationSkinTypeAnalysisETakeViewModel;
                    this._rednessViewModel = Takes.Where(w => w.SkinAnalysisType == SkinAnalysisType.Redness).FirstOrDefault()
            as RednessSkinTypeAnalysisETakeViewModel;

                    if (_pigmentationViewModel != null && _rednessViewModel != null)
                    {
                        _pigmentationViewModel.ProbeMeasurement += _pigmentationViewModel_ProbeMeasurement;
                        _rednessViewModel.ProbeMeasurement += _rednessViewModel_ProbeMeasurement;

                        _pigmentationViewModel.AnalysisProgressChanged += _pigmentationViewModel_AnalysisProgressChanged;
                        _rednessViewModel.AnalysisProgressChanged += _rednessViewModel_AnalysisProgressChanged;
                    }
                }

                // The first enabled take in sorted order becomes current, so a complexion or
                // pigmentation take disabled above is skipped.
                CurrentTake = Takes.Where(w => w.IsEnabled).First();
                // Set again explicitly because the setter leaves IsActive alone when this take was
                // already current, and DeactivateTakes cleared it on the last disappearance.
                CurrentTake.IsActive = true;

                RaisePropertyChanged(() => IsReportAvailable);
            }





        }

        /// <summary>
        /// Shared by every take, so progress on any take refreshes the report availability.
        /// </summary>
        private void AnalysisProgressChanged(object? sender, EventArgs e)
        {
            RaisePropertyChanged(()=> IsReportAvailable);
        }

        /// <summary>
        /// Completing pigmentation disables complexion, and losing that completion enables it
        /// again.
        /// </summary>
        private void _mdsTakeViewModel_AnalysisProgressChanged(object? sender, EventArgs e)
        {
            if (_mdsTakeViewModel.AnalysisComplete)
            {
                if (_visioTakeViewModel != null)
                    _visioTakeViewModel.IsEnabled = false;
            }
            else
            {
                if (_visioTakeViewModel != null)
                    _visioTakeViewModel.IsEnabled = true;
            }

        }

        /// <summary>
        /// This is the mirror of the pigmentation handler: completing complexion disables
        /// pigmentation, and losing that completion enables it again.
        /// </summary>
        private void _visioTakeViewModel_AnalysisProgressChanged(object? sender, EventArgs e)
        {
            if (_visioTakeViewModel.AnalysisComplete)
            {
                if (_mdsTakeViewModel != null)
                    _mdsTakeViewModel.IsEnabled = false;
            }
            else
            {
                if (_mdsTakeViewModel != null)
                    _mdsTakeViewModel.IsEnabled = true;
            }
        }

        private void _pigmentationViewModel_ProbeMeasurement(object? sender, ProbeMeasurementEventArgsBase e)
        {
            // Only MX18 events carry the erythema and melanin values, so other measurement events
            // are ignored.
            if (e is MX18MeasurementEventArgs mx18Eventargs)
            {

                //Redness = erythema
                int pigmentationindex = this._pigmentationViewModel.MeasurePoints.IndexOf(this._pigmentationViewModel.CurrentMeasurePoint);
                // The index of the current pigmentation point is used directly in the redness
                // list, so both takes must hold their measure points in the same order and count.
                // The sample's erythema value is stored as the redness reading.
                _rednessViewModel.MeasurePoints[pigmentationindex].SetValue(mx18Eventargs.MeasuredSample.Erythema);

            }
        }

        private void _rednessViewModel_ProbeMeasurement(object? sender, ProbeMeasurementEventArgsBase e)
        {
            if (e is MX18MeasurementEventArgs mx18Eventargs)
            {

                //Pigmentation = MelaninLevel
                int rednessindex = this._rednessViewModel.MeasurePoints.IndexOf(this._rednessViewModel.CurrentMeasurePoint);
                // Likewise, the melanin value from a redness measurement is stored in the
                // pigmentation point at the same index.
                _pigmentationViewModel.MeasurePoints[rednessindex].SetValue(mx18Eventargs.MeasuredSample.Melanin);
            }
        }



        private void _pigmentationViewModel_AnalysisProgressChanged(object? sender, EventArgs e)
        {
            // The redness handler is detached while redness points are trimmed. If that trimming
            // raises redness progress, the mirror handler then cannot delete from pigmentation in
            // turn.
            this._rednessViewModel.AnalysisProgressChanged -= this._rednessViewModel_AnalysisProgressChanged;


            //Check for Pigmentation missing measurepoints.
            for (var i = 0; i < this._pigmentationViewModel.MeasurePoints.Count; i++)
            {
                var measurePoint = this._pigmentationViewModel.MeasurePoints[i];
                // A pigmentation point with no defining value makes the redness point at the same
                // index drop its last value, keeping the pair aligned.
                if (!measurePoint.DefiningValue.HasValue)
                {
                    _rednessViewModel.MeasurePoints[i].DeleteLastValue();
                }
            }



            // The redness handler is attached again so later redness progress syncs back as
            // before.
            this._rednessViewModel.AnalysisProgressChanged += this._rednessViewModel_AnalysisProgressChanged;

        }

        private void _rednessViewModel_AnalysisProgressChanged(object? sender, EventArgs e)
        {
            // The same guard runs in the other direction: pigmentation progress is ignored while
            // pigmentation points are trimmed to match missing redness values.
            this._pigmentationViewModel.AnalysisProgressChanged -= this._pigmentationViewModel_AnalysisProgressChanged;

            //Check for Redness missing measurepoints.
            for (var i = 0; i < this._rednessViewModel.MeasurePoints.Count; i++)
            {
                var measurePoint = _rednessViewModel.MeasurePoints[i];
                if (!measurePoint.DefiningValue.HasValue)
                {
                    _pigmentationViewModel.MeasurePoints[i].DeleteLastValue();
                }
            }
            this._pigmentationViewModel.AnalysisProgressChanged += this._pigmentationViewModel_AnalysisProgressChanged;

        }

        /// <summary>
        /// Every handler attached in ViewAppeared is detached here, so the next appearance does not
        /// attach them twice to the takes kept in the session.
        /// </summary>
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            // The pigmentation and redness handlers are removed here too; on the next ViewAppeared
            // they are attached again and Takes is refilled with the new set.
            foreach (var take in Takes)
            {
                take.AnalysisProgressChanged -= AnalysisProgressChanged;
            }

            if (this._mdsTakeViewModel != null)
                this._mdsTakeViewModel.AnalysisProgressChanged -= _mdsTakeViewModel_AnalysisProgressChanged;

            if(this._visioTakeViewModel != null)
                this._visioTakeViewModel.AnalysisProgressChanged -= _visioTakeViewModel_AnalysisProgressChanged;

            if (this._pigmentationViewModel != null)
            {
                this._pigmentationViewModel.ProbeMeasurement -= _pigmentationViewModel_ProbeMeasurement;
                this._pigmentationViewModel.AnalysisProgressChanged -= _pigmentationViewModel_AnalysisProgressChanged;
            }

            if (this._rednessViewModel != null)
            {
                this._rednessViewModel.ProbeMeasurement -= _rednessViewModel_ProbeMeasurement;
                this._rednessViewModel.AnalysisProgressChanged -= _rednessViewModel_AnalysisProgressChanged;
            }



            // All takes are set inactive, so none keeps the active flag set by CurrentTake while
            // the view is hidden.
            DeactivateTakes();
            _deviceManager.DeactivateMpaDevice();


            

        }

        private void DeactivateTakes()
        {
            foreach (var take in this.Takes)
            {
                take.IsActive = false;
            }
        }

        /// <summary>
        /// Only takes with AnalysisComplete are passed, so the inventory's skin-type takes are
        /// replaced by the currently completed set, which can be empty.
        /// </summary>
        private void ManageSkinTypeAnalysisEnabled()
        {

            var completedTakes = Takes.Where(w => w.AnalysisComplete);
            _analysisSessionInventory.SetSkinTypeAnalysisTakes(completedTakes);
        }

    }
}

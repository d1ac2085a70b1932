/*
 * Coordinates a face and body measurement screen that holds one wrapper per selected physical
 * measure point, each filled with takes built from whichever devices, probes and cameras are
 * connected. Prepare resolves the device manager and session inventory, Initialize creates an
 * empty Wrappers collection, and ViewAppeared then fills it from the inventory or from a
 * measure-point dialog, in that order. The CurrentWrapper and CurrentTake setters keep one
 * analysis type selected across all wrappers and move the progress subscription to the selected
 * take. Navigation commands prune empty takes and hand the wrappers back to the session inventory
 * before leaving, and ViewDisappearing deactivates takes and the MPA device.
 */
using JALDATIX.Device.Camera;
using JALDATIX.ProbeFramework;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Interfaces;
using JALDATIX.ProbeFramework.Serializables;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Localization;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Extensions;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Inventories;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.ViewModels.Entities.Subject;
using CALLAREL.Standard.ViewModels.Entities.Take;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// The view model for the area wrappers to measure faces and body
    /// </summary>
    public class FaceBodyMeasurementsViewModel : MvxViewModel
    {
        #region Private fields

        private DeviceManager _deviceManager;
        private AnalysisSessionInventory _analysisSessionInventory;
        /// <summary>
        /// Last non-null value given to CurrentWrapper; a null assignment to CurrentWrapper selects
        /// this wrapper instead.
        /// </summary>
        private FaceBodyMeasurementViewModel _currentFreeAnalysisWrapper;
        private readonly IMvxNavigationService _navigationService;
        private ObservableCollection<FaceBodyMeasurementViewModel> _wrappers;
        private FaceBodyMeasurementViewModel _currentWrapper;
        private List<SkinAnalysisETakeViewModelBase> _currentTakes;
        private SkinAnalysisETakeViewModelBase _currentTake;
        private ESubjectViewModel _currentCustomer;

        #endregion

        #region Public properties
        public IMvxNavigationService NavigationService => _navigationService;
        /// <summary>
        /// Replacing the collection re-raises IsReportAvailable, which depends on it; adding to or
        /// removing from the existing collection does not go through this setter.
        /// </summary>
        public ObservableCollection<FaceBodyMeasurementViewModel> Wrappers
        {
            get => _wrappers;
            set
            {
                SetProperty(ref _wrappers, value);
                RaisePropertyChanged(() => IsReportAvailable);
            }
        }
        /// <summary>
        /// Selecting a wrapper carries over the analysis type of the previous take, deactivates
        /// every take, deselects the old wrapper and then activates the matching take of the new
        /// one. Wrappers must already exist, which Initialize ensures.
        /// </summary>
        public FaceBodyMeasurementViewModel CurrentWrapper
        {
            get => _currentWrapper;
            set
            {
                if (value != null)
                {
                    _currentFreeAnalysisWrapper = value;
                }

                SkinAnalysisType? typeBackup = null;

                if(CurrentTake != null)
                {
                    typeBackup = CurrentTake.SkinAnalysisType;
                }

                // Clearing CurrentTake first unhooks the progress handler from the old take before
                // any wrapper state changes.
                CurrentTakes = null;
                CurrentTake = null;

                foreach (var wrapper in Wrappers)
                {
                    wrapper?.DeactivateAllTakes();
                }

                if(CurrentWrapper != null)
                {
                    CurrentWrapper.IsSelected = false;
                }

                // A null value resolves to the last non-null wrapper, so the property only becomes
                // null if it was never given one.
                SetProperty(ref _currentWrapper, value == null ? _currentFreeAnalysisWrapper : value);

                if(typeBackup != null)
                {
                    // Example: the old take was Redness; if the new wrapper has a Redness take it
                    // is chosen, otherwise its first take is.
                    SkinAnalysisETakeViewModelBase take = CurrentWrapper.Takes.Where(x => x.SkinAnalysisType.Equals(typeBackup.Value)).FirstOrDefault();

                    if (take != null)
                    {
                        CurrentWrapper.CurrentTake = take;
                    }
                    else
                    {
                        CurrentWrapper.CurrentTake = CurrentWrapper.Takes.First();
                    }
                }

                // Going through the CurrentTake setter aligns all wrappers to this take's type and
                // hooks its progress event.
                CurrentTakes = CurrentWrapper?.Takes;
                CurrentTake = CurrentWrapper?.CurrentTake;
                // The selected wrapper may have no current take, for example when no takes
                // were generated.
                if (CurrentTake != null)
                {
                    CurrentTake.IsActive = true;
                }

                if (CurrentWrapper != null)
                {
                    CurrentWrapper.IsSelected = true;
                }
            }
        }
        public List<SkinAnalysisETakeViewModelBase> CurrentTakes
        {
            get => _currentTakes;
            set
            {
                SetProperty(ref _currentTakes, value);
            }
        }
        /// <summary>
        /// Setting a take selects the take of the same SkinAnalysisType in every wrapper, or null
        /// where a wrapper has none, so switching type in one area switches all areas. The given
        /// instance is then made the current wrapper's active take.
        /// </summary>
        public SkinAnalysisETakeViewModelBase CurrentTake
        {
            get => _currentTake; set
            {
                if (value != null)
                {
                    foreach(FaceBodyMeasurementViewModel wrapper in Wrappers)
                    {
                        SkinAnalysisType type = value.SkinAnalysisType;

                        SkinAnalysisETakeViewModelBase take = wrapper.Takes.Where(t => t.SkinAnalysisType.Equals(type)).FirstOrDefault();

                        if (take != null)
                        {
                            wrapper.CurrentTake = take;
                        }
                        else
                        {
                            wrapper.CurrentTake = null;
                        }
                    }
                }

                if (CurrentWrapper != null && value != null)
                {
                    CurrentWrapper.CurrentTake = value;
                    CurrentWrapper.CurrentTake.IsActive = true;
                }

                // Unhooking runs before SetProperty so it still reaches the old take;
                // InitCurrentTakeProgress then hooks the new one.
                DeInitCurrentTakeProgress();

                SetProperty(ref _currentTake, value);

                InitCurrentTakeProgress();
            }
        }
        public ESubjectViewModel CurrentCustomer
        {
            get => _currentCustomer; set
            {
                SetProperty(ref _currentCustomer, value);
            }
        }

        /// <summary>
        /// Computed on each read; notifications come from the Wrappers setter, ViewAppeared and
        /// progress changes of the current take.
        /// </summary>
        public bool IsReportAvailable => Wrappers.Any(f => f.AnyAnalysisPopulated);
        /// <summary>
        /// Empty takes are pruned and the wrappers stored in the session inventory before the
        /// report view model is shown.
        /// </summary>
        public IMvxCommand NavigateReportCommand => new MvxCommand(async () =>
        {
            RemoveEmptyMeasurements();

            await _navigationService.Navigate<AnalysisReportViewModel>();
        });
        public IMvxCommand NavigateBackCommand => new MvxCommand(NavigateBack);
        public IMvxCommand NavigateAnalysisSelectCommand => new MvxCommand(async () =>
        {
            RemoveEmptyMeasurements();

            await _navigationService.Navigate<AnalysisSelectionViewModel>();
        });
        /// <summary>
        /// Leaving for home is delegated to a helper that asks the user to quit the session.
        /// </summary>
        public IMvxCommand NavigateHomeCommand => new MvxCommand(() =>
                {
                    AnalysisSessionHelper.AskUserQuitSessionAndNavigateHome(_navigationService, _analysisSessionInventory);
                });
        /// <summary>
        /// Adds wrappers for further measure points; a null dialog result means nothing is added.
        /// Each new wrapper is built like those in ViewAppeared: delete hook, takes from devices,
        /// probes and cameras in that order, then sorting and readying.
        /// </summary>
        public IMvxCommand AddMeasurePointsCommand => new MvxCommand(async () =>
        {
            IEnumerable<PhysicalMeasurePoint> newMps = await DialogHelper.SelectMeasurePointsAsync(AnalysisSessionHelper.GetCurrentlyPossibleFaceBodyMeasurePoints(), null, CurrentCustomer.Gender, StatusMessages.Text_SelectSkinAreasMeasure);

            if (newMps != null)
            {
                foreach (PhysicalMeasurePoint point in newMps)
                {
                    FaceBodyMeasurementViewModel vm = new FaceBodyMeasurementViewModel(point);
                    vm.DeleteRequest += new EventHandler(OnDeleteWrapperRequestedHandler);
                    GenerateTakesFromDevices(vm);
                    GenerateTakesFromProbes(vm);
                    GenerateTakesFromCameras(vm);
                    vm.SortTakes();
                    vm.ReadyTakes();

                    // Example: with Wrappers [A, B, A2] where A and A2 share a point, a new
                    // wrapper for that point lands at index 3, right after A2, keeping wrappers of
                    // one point together; unknown points are appended.
                    FaceBodyMeasurementViewModel existingWrapper = Wrappers.Where(w => w.PhysicalMeasurePoint == point).LastOrDefault();

                    if (existingWrapper != null)
                    {
                        int index = Wrappers.IndexOf(existingWrapper);
                        Wrappers.Insert(index + 1, vm);
                    }
                    else
                    {
                        Wrappers.Add(vm);
                    }

                    // Marks the new wrapper selected without changing CurrentWrapper.
                    vm.IsSelected = true;
                }
            }
        });

        #endregion

        #region ViewModel lifecycle

        public FaceBodyMeasurementsViewModel(IMvxNavigationService navigationService)
        {
            // A null navigation service throws ArgumentNullException.
            _navigationService = navigationService ?? throw new ArgumentNullException("FreeAnalysisVM");
        }
        public override void Prepare()
        {
            // Both services and CurrentCustomer are read here, before ViewAppeared and the
            // commands use them; CurrentCustomer is the inventory's customer at this moment.
            this._deviceManager = Mvx.IoCProvider.Resolve<DeviceManager>();
            this._analysisSessionInventory = Mvx.IoCProvider.Resolve<AnalysisSessionInventory>();
            this.CurrentCustomer = _analysisSessionInventory.CurrentCustomer;
        }
        public async override Task Initialize()
        {
            // An empty collection lets the setters and IsReportAvailable run before ViewAppeared
            // supplies the real wrappers.
            Wrappers = new ObservableCollection<FaceBodyMeasurementViewModel>();

            await base.Initialize();
        }
        public async override void ViewAppeared()
        {
            base.ViewAppeared();

            // Wrappers kept in the session inventory are reused; only when there are none is the
            // user asked for measure points, and cancelling that dialog navigates back.
            List<FaceBodyMeasurementViewModel> wrappers = _analysisSessionInventory.FaceBodyAnalysisWrappers;

            if (wrappers == null || wrappers.Count <= 0)
            {
                IEnumerable<PhysicalMeasurePoint> points = await DialogHelper.SelectMeasurePointsAsync(AnalysisSessionHelper.GetCurrentlyPossibleFaceBodyMeasurePoints(), null, CurrentCustomer.Gender, StatusMessages.Text_SelectSkinAreasMeasure);

                if (points != null)
                {
                    wrappers = new List<FaceBodyMeasurementViewModel>();

                    foreach (PhysicalMeasurePoint point in points)
                    {
                        wrappers.Add(new FaceBodyMeasurementViewModel(point));
                    }
                }
                else
                {
                    NavigateBack();
                    return;
                }
            }

            // Reused wrappers may already hold takes; AddTakes skips take types already present,
            // so reappearing does not duplicate them.
            foreach (FaceBodyMeasurementViewModel wrapper in wrappers)
            {
                wrapper.DeleteRequest += new EventHandler(OnDeleteWrapperRequestedHandler);

                GenerateTakesFromDevices(wrapper);
                GenerateTakesFromProbes(wrapper);
                GenerateTakesFromCameras(wrapper);

                wrapper.SortTakes();
                wrapper.ReadyTakes();
                // Redness and pigmentation are linked only when the setting is on and the wrapper
                // has both take types; ViewDisappearing detaches these handlers so they do not
                // pile up over several appearances.
                if (SettingsHelper.LoadApplicationSetting<DeviceSettings>().SyncPigmentationRedness)
                {
                    PigmentationFreeAnalysisETakeViewModel pigmentationFreeAnalysisVM = wrapper.Takes.Where(t => t.SkinAnalysisType == SkinAnalysisType.Pigmentation).FirstOrDefault() as PigmentationFreeAnalysisETakeViewModel;
                    RednessFreeAnalysisETakeViewModel rednessFreeAnalysisVM = wrapper.Takes.Where(t => t.SkinAnalysisType == SkinAnalysisType.Redness).FirstOrDefault() as RednessFreeAnalysisETakeViewModel;

                    if (pigmentationFreeAnalysisVM != null && rednessFreeAnalysisVM != null)
                    {
                        pigmentationFreeAnalysisVM.ProbeMeasurement += PigmentationFreeAnalysisVM_ProbeMeasurement;
                        rednessFreeAnalysisVM.ProbeMeasurement += RednessFreeAnalysisVM_ProbeMeasurement;
                    }
                }
            }

            // Assigning through the Wrappers setter raises IsReportAvailable, and selecting the
            // first wrapper activates its current take.
            Wrappers = new ObservableCollection<FaceBodyMeasurementViewModel>(wrappers);
            CurrentWrapper = Wrappers.First();

            await RaisePropertyChanged(() => IsReportAvailable);
        }
        /// <summary>
        /// A wrapper asking to be deleted is unhooked and removed; if it was the current wrapper,
        /// the first remaining wrapper is selected.
        /// </summary>
        private void OnDeleteWrapperRequestedHandler(object sender, EventArgs e)
        {
            FaceBodyMeasurementViewModel wrapper = sender as FaceBodyMeasurementViewModel;

            if (wrapper != null)
            {
                // Removing a new delegate works because delegates compare equal by target and
                // method.
                wrapper.DeleteRequest -= new EventHandler(OnDeleteWrapperRequestedHandler);

                if (CurrentWrapper.Equals(wrapper))
                {
                    Wrappers.Remove(wrapper);
                    // FirstOrDefault gives null when no wrappers remain, and the setter then falls
                    // back to the last non-null wrapper it was given.
                    this.CurrentWrapper = Wrappers.FirstOrDefault();
                }
                else
                {
                    Wrappers.Remove(wrapper);
                }
            }
        }
        /// <summary>
        /// Leaving the view deactivates every take and the MPA device, which
        /// GenerateTakesFromDevices may have activated, and unhooks the sync handlers.
        /// </summary>
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            DeactivateAllCurrentTakes();
            _deviceManager.DeactivateMpaDevice();

            // The pigmentation and redness sync handlers are attached again on the next ViewAppeared.
            foreach (FaceBodyMeasurementViewModel wrapper in Wrappers)
            {
                foreach (SkinAnalysisETakeViewModelBase take in wrapper.Takes)
                {
                    if (take is PigmentationFreeAnalysisETakeViewModel pigmentation)
                        pigmentation.ProbeMeasurement -= PigmentationFreeAnalysisVM_ProbeMeasurement;
                    else if (take is RednessFreeAnalysisETakeViewModel redness)
                        redness.ProbeMeasurement -= RednessFreeAnalysisVM_ProbeMeasurement;
                }
            }
        }
        /// <summary>
        /// Unhooking before hooking keeps a take from being subscribed twice when the same take is
        /// set again.
        /// </summary>
        private void InitCurrentTakeProgress()
        {
            DeInitCurrentTakeProgress();

            if (CurrentTake != null)
            {
                CurrentTake.AnalysisProgressChanged += CurrentTake_AnalysisProgressChanged;
            }
        }
        private void DeInitCurrentTakeProgress()
        {
            if (CurrentTake != null)
            {
                CurrentTake.AnalysisProgressChanged -= CurrentTake_AnalysisProgressChanged;
            }
        }
        /// <summary>
        /// Progress on the current take may populate an analysis, so report availability is
        /// re-evaluated; the returned task is not awaited.
        /// </summary>
        private void CurrentTake_AnalysisProgressChanged(object sender, EventArgs e)
        {
            _ = RaisePropertyChanged(() => IsReportAvailable);
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Advanced settings active with concerns off: navigation happens only when a single
        /// analysis is possible, going either to customer data after a quit prompt or to
        /// pre-analysis; otherwise the view stays. Concerns on, or advanced settings off: goes to
        /// concern selection for face and body measurements.
        /// </summary>
        private async void NavigateBack()
        {
            RemoveEmptyMeasurements();

            if (SettingsHelper.IsAdvancedSettingsActive)
            {
                if (!SettingsHelper.LoadApplicationSetting<ConcernSettings>().UseConcerns)
                {
                    if (AnalysisSessionHelper.IsOnlySingleAnalysisPossible)
                    {
                        if (_analysisSessionInventory.NavigatedFromCustomerData)
                        {
                            AnalysisSessionHelper.AskUserQuitSessionAndNavigateCustomerData(_navigationService, _analysisSessionInventory, CurrentCustomer.ESubject);
                        }
                        else
                        {
                            await _navigationService.Navigate<PreAnalysisViewModel>();
                        }
                    }
                }
                else
                {
                    await _navigationService.Navigate<SelectSkinConcernsViewModel, SelectSkinConcernsVMParameters>(new SelectSkinConcernsVMParameters(AnalysisType.FaceBodyMeasurements));
                }
            }
            else
            {
                await _navigationService.Navigate<SelectSkinConcernsViewModel, SelectSkinConcernsVMParameters>(new SelectSkinConcernsVMParameters(AnalysisType.FaceBodyMeasurements));
            }
        }
        /// <summary>
        /// Uses one source only, in priority order: the MDS3k probe client, then the MDS device,
        /// then the connected probe wrappers, which also activate the MPA device that
        /// ViewDisappearing deactivates.
        /// </summary>
        private void GenerateTakesFromDevices(FaceBodyMeasurementViewModel wrapper)
        {
            List<SkinAnalysisETakeViewModelBase> takes = new List<SkinAnalysisETakeViewModelBase>();

            MeasurementTcpClient mdsProbe = _deviceManager.GetConnectedMDS3kProbes();

            if (mdsProbe != null)
            {
                takes.AddRange(mdsProbe.ToSkinAnalysisETakeViewModelList(CurrentCustomer.AgeGroup, wrapper.PhysicalMeasurePoint));
            }
            else
            {
                MDSDevice mds = _deviceManager.GetConnectedMDSDevice();

                if (mds != null)
                {
                    takes.AddRange(mds.ToSkinAnalysisETakeViewModel(CurrentCustomer.AgeGroup, wrapper.PhysicalMeasurePoint));
                }
                else
                {
                    List<IProbeWrapper> wrappers = _deviceManager.GetConnectedProbeWrappers();

                    if (wrappers != null && wrappers.Count > 0)
                    {
                        _deviceManager.ActivateMpaDevice();

                        takes.AddRange(wrappers.ToSkinAnalysisETakeViewModelList(CurrentCustomer.AgeGroup, wrapper.PhysicalMeasurePoint));
                    }
                }
            }


            if (takes.Count > 0)
            {
                AddTakes(takes, wrapper);
            }
        }
        /// <summary>
        /// A connected hand camera takes precedence; without one the MDS device supplies a take
        /// list. Take types the wrapper already has are dropped by AddTakes.
        /// </summary>
        private void GenerateTakesFromProbes(FaceBodyMeasurementViewModel wrapper)
        {
            List<SkinAnalysisETakeViewModelBase> takes = new List<SkinAnalysisETakeViewModelBase>();

            GenericCamera cam = _deviceManager.GetConnectedHandCamera();

            if (cam != null)
            {
                takes.AddRange(new[] { cam }.ToSkinAnalysisETakeViewModelList(CurrentCustomer.AgeGroup, wrapper.PhysicalMeasurePoint));
            }
            else
            {
                MDSDevice mds = _deviceManager.GetConnectedMDSDevice();

                if (mds != null)
                {
                    takes.AddRange(mds.ToSkinAnalysisETakeViewModelList(CurrentCustomer.AgeGroup, wrapper.PhysicalMeasurePoint));
                }
            }

            if (takes.Count > 0)
            {
                AddTakes(takes, wrapper);
            }
        }
        /// <summary>
        /// Adds takes only when a porphyrin camera is connected.
        /// </summary>
        private void GenerateTakesFromCameras(FaceBodyMeasurementViewModel wrapper)
        {
            GenericCamera cam = _deviceManager.GetConnectedPorphyrinCamera();

            if (cam != null)
            {
                List<SkinAnalysisETakeViewModelBase> takes = new[] { cam }.ToSkinAnalysisETakeViewModelList(CurrentCustomer.AgeGroup, wrapper.PhysicalMeasurePoint);

                AddTakes(takes, wrapper);
            }
        }
        /// <summary>
        /// Drops from takesToAdd every take whose exact runtime type already exists in the wrapper,
        /// then adds the rest; the passed list is changed. Example: the wrapper holds a redness
        /// take and takesToAdd has redness and pigmentation, so only pigmentation is added.
        /// Duplicates within takesToAdd itself are kept.
        /// </summary>
        private void AddTakes(List<SkinAnalysisETakeViewModelBase> takesToAdd, FaceBodyMeasurementViewModel wrapper)
        {
            List<SkinAnalysisETakeViewModelBase> toRemove = new List<SkinAnalysisETakeViewModelBase>();

            foreach (SkinAnalysisETakeViewModelBase take in takesToAdd)
            {
                foreach (SkinAnalysisETakeViewModelBase t in wrapper.Takes)
                {
                    if (take.GetType().Equals(t.GetType()))
                    {
                        toRemove.Add(take);
                    }
                }
            }

            // Removal happens after the scan because changing takesToAdd while enumerating it
            // would throw.
            foreach (SkinAnalysisETakeViewModelBase take in toRemove)
            {
                takesToAdd.Remove(take);
            }

            wrapper.AddTakes(takesToAdd);
        }
        private void DeactivateAllCurrentTakes()
        {
            foreach (FaceBodyMeasurementViewModel wrapper in Wrappers)
            {
                foreach (SkinAnalysisETakeViewModelBase take in wrapper.Takes)
                {
                    take.IsActive = false;
                }
            }
        }
        /// <summary>
        /// Prunes takes without data in each wrapper and passes the collection to the session
        /// inventory; callers run this before every navigation away.
        /// </summary>
        private void RemoveEmptyMeasurements()
        {
            if (this.Wrappers != null)
            {
                foreach (FaceBodyMeasurementViewModel wrapper in this.Wrappers)
                {
                    wrapper.RemoveEmptyTakes();
                }

                _analysisSessionInventory.SetFreeAnalysisWrappers(this.Wrappers);
            }
        }

        /// <summary>
        /// One reading fills two analyses: the Melanin value of a redness measurement is written to
        /// the pigmentation take of the wrapper whose point matches the redness take's current
        /// measure point.
        /// </summary>
        private void RednessFreeAnalysisVM_ProbeMeasurement(object sender, ProbeMeasurementEventArgsBase e)
        {
            if (e is MX18MeasurementEventArgs measurementEventArgs)
            {
                if (sender is RednessFreeAnalysisETakeViewModel rednessAnalysisTake)
                {
                    var pigmentationTake = (Wrappers.Where(f => f.PhysicalMeasurePoint == rednessAnalysisTake.CurrentMeasurePoint.PhysicalMeasurePoint).FirstOrDefault())?.Takes.Where(w => w.SkinAnalysisType == SkinAnalysisType.Pigmentation).FirstOrDefault();

                    if (pigmentationTake is PigmentationFreeAnalysisETakeViewModel pigmentationAnalysisTake)
                    {
                        // Measure points are matched by position: if the redness take is at its
                        // third point, index 2, the pigmentation take's point at index 2 gets the
                        // value.
                        var index = rednessAnalysisTake.MeasurePoints.IndexOf(rednessAnalysisTake.CurrentMeasurePoint);
                        pigmentationAnalysisTake.MeasurePoints[index].SetValue(measurementEventArgs.MeasuredSample.Melanin);
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors the redness handler: the Erythema value of a pigmentation measurement goes to
        /// the matching wrapper's redness take at the same measure-point index.
        /// </summary>
        private void PigmentationFreeAnalysisVM_ProbeMeasurement(object sender, ProbeMeasurementEventArgsBase e)
        {
            if (e is MX18MeasurementEventArgs measurementEventArgs)
            {
                if (sender is PigmentationFreeAnalysisETakeViewModel pigmentationAnalysisTake)
                {
                    var rednessTake = (Wrappers.Where(f => f.PhysicalMeasurePoint == pigmentationAnalysisTake.CurrentMeasurePoint.PhysicalMeasurePoint).FirstOrDefault())?.Takes.Where(w => w.SkinAnalysisType == SkinAnalysisType.Redness).FirstOrDefault();

                    if (rednessTake is RednessFreeAnalysisETakeViewModel rednessAnalysisTake)
                    {
                        var index = pigmentationAnalysisTake.MeasurePoints.IndexOf(pigmentationAnalysisTake.CurrentMeasurePoint);
                        rednessAnalysisTake.MeasurePoints[index].SetValue(measurementEventArgs.MeasuredSample.Erythema);
                    }
                }
            }
        }

        #endregion
    }
}

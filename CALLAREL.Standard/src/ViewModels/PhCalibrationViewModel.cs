/*
 * Runs a two-buffer pH probe calibration wizard with five steps: preparation, first buffer,
 * cleaning, second buffer and result. Each measuring step subscribes to the probe wrapper's
 * measurement events and collects 30 readings while a busy dialog shows progress. It then writes
 * the reference pH to the probe and waits for the probe's calibration event, which moves the
 * wizard on. After the second buffer, the offset and gain from that event are checked against
 * fixed bands and combined into one CalibrationResult, which is stored in settings under the
 * probe's serial number. Prepare must run before ViewAppeared, which fetches the probe. If the
 * view disappears after only the first buffer was written, ViewDisappearing writes a one-point
 * value back to the probe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using MvvmCross;
using CALLAREL.Localization;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.Services;
using CALLAREL.Standard.Managers;
using CALLAREL.Standard.Definitions.Enums;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.ViewModels.Serializables.MeasurementInterpretation;
using CALLAREL.Standard.ViewModels.Serializables.Settings;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.Standard.Services;
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeCalibrationEventArgs;

namespace CALLAREL.Standard.ViewModels
{
    /// <summary>
    /// MvvmCross drives the lifecycle: Prepare resolves services and builds the ranges,
    /// ViewAppeared binds the probe, and ViewDisappearing releases it. The handlers share
    /// CurrentStep, the two reading lists and the cancel flag.
    /// </summary>
    public class PhCalibrationViewModel : MvxViewModel
    {
        /// <summary>
        /// Step size passed to every offset and gain interpretation band.
        /// </summary>
        private const double PH_MIN_STEP_SIZE = 0.1;

        private ISettingsService _settingsService;
        private INotificationService _notificationService;
        private ISCSDialogService _dialogService;
        private DeviceManager _deviceManager;
        /// <summary>
        /// Null until ViewAppeared fetches the connected probe, and still null if none is
        /// connected.
        /// </summary>
        private PH905Wrapper _phWrapper;
        /// <summary>
        /// Set by CancelCalibration and polled by the waiting loop in PerformMeasurements.
        /// PerformMeasurementsAndWriteCheckCalDataToProbe clears it again so the next attempt does
        /// not start out cancelled.
        /// </summary>
        private bool _isCalibrationCancelled;
        /// <summary>
        /// Together with _isSecondStepComplete, this lets ViewDisappearing detect that only the
        /// first buffer value reached the probe.
        /// </summary>
        private bool _isFirstStepComplete;
        private bool _isSecondStepComplete;
        /// <summary>
        /// Stays null until the first buffer produces a reading, and ViewDisappearing then falls
        /// back to FirstPhReferenceValue.
        /// </summary>
        private double? _originalFirstPhReferenceValue;
        private readonly IMvxNavigationService _navigationService;
        /// <summary>
        /// When true, the measuring steps take no readings and write the reference value to the
        /// probe straight away.
        /// </summary>
        private bool _isRescueMode;
        private List<PhCalibrationStep> _allSteps;
        private PhCalibrationStep _currentStep;
        private double _firstPhReferenceValue;
        private double _secondPhReferenceValue;
        private bool _isComplete;
        private bool _canGoBack;
        private bool _canGoNext;
        private MeasurementInterpretationRangeViewModel _offsetRange;
        private MeasurementInterpretationRangeViewModel _gainRange;
        private InterpretationValueTripleRangeViewModel _offsetValueRange;
        private InterpretationValueQuadRangeViewModel _gainValueRange;
        private CalibrationResult _calibrationResult;

        public IMvxNavigationService NavigationService
        {
            get
            {
                return _navigationService;
            }
        }

        public bool IsRescueMode
        {
            get
            {
                return _isRescueMode;
            }
            set
            {
                SetProperty(ref _isRescueMode, value);
            }
        }

        public List<PhCalibrationStep> AllSteps
        {
            get
            {
                return _allSteps;
            }
            set
            {
                SetProperty(ref _allSteps, value);
            }
        }

        public PhCalibrationStep CurrentStep
        {
            get
            {
                return _currentStep;
            }
            set
            {
                SetProperty(ref _currentStep, value);
                // Every step change recomputes both navigation flags, so the view's buttons follow
                // the step.
                UpdateNavigationConditions();
            }
        }

        public double FirstPhReferenceValue
        {
            get
            {
                return _firstPhReferenceValue;
            }
            set
            {
                // Clamped to 3.5 to 4.5 around the 4.01 default, so setting 4.6 stores 4.5 and
                // setting 3.2 stores 3.5.
                if (value > 4.5)
                {
                    value = 4.5;
                }

                if (value < 3.5)
                {
                    value = 3.5;
                }

                SetProperty(ref _firstPhReferenceValue, value);
            }
        }

        public double SecondPhReferenceValue
        {
            get
            {
                return _secondPhReferenceValue;
            }
            set
            {
                // Clamped to 6.5 to 7.5 around the 7.00 default, so setting 8 stores 7.5.
                if (value > 7.5)
                {
                    value = 7.5;
                }

                if (value < 6.5)
                {
                    value = 6.5;
                }

                SetProperty(ref _secondPhReferenceValue, value);
            }
        }

        /// <summary>
        /// Set to true only in SetResultValues and back to false in Reset.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return _isComplete;
            }
            set
            {
                SetProperty(ref _isComplete, value);
            }
        }

        public bool CanGoBack
        {
            get
            {
                return _canGoBack;
            }
            set
            {
                SetProperty(ref _canGoBack, value);
            }
        }

        public bool CanGoNext
        {
            get
            {
                return _canGoNext;
            }
            set
            {
                SetProperty(ref _canGoNext, value);
            }
        }

        public MeasurementInterpretationRangeViewModel OffsetRange
        {
            get
            {
                return _offsetRange;
            }
            set
            {
                SetProperty(ref _offsetRange, value);
            }
        }

        public MeasurementInterpretationRangeViewModel GainRange
        {
            get
            {
                return _gainRange;
            }
            set
            {
                SetProperty(ref _gainRange, value);
            }
        }

        public InterpretationValueTripleRangeViewModel OffsetValueRange
        {
            get
            {
                return _offsetValueRange;
            }
            set
            {
                SetProperty(ref _offsetValueRange, value);
            }
        }

        public InterpretationValueQuadRangeViewModel GainValueRange
        {
            get
            {
                return _gainValueRange;
            }
            set
            {
                SetProperty(ref _gainValueRange, value);
            }
        }

        /// <summary>
        /// Recomputed whenever an interpretation changes. Reset sets it back to Failed, and
        /// StoreCalibrationInfoForProbe persists it.
        /// </summary>
        public CalibrationResult CalibrationResult
        {
            get
            {
                return _calibrationResult;
            }
            set
            {
                SetProperty(ref _calibrationResult, value);
            }
        }

        public IMvxCommand NavigateBackCommand
        {
            get
            {
                // Each read of the property creates a new command instance; the commands below do
                // the same.
                return new MvxCommand(NavigateBack);
            }
        }

        private async void NavigateBack()
        {
            // Leaves the wizard from any step and does not cancel a running measurement.
            await _navigationService.Navigate<DeviceManagerViewModel>();
        }

        public IMvxCommand PerformCurrentStepCommand
        {
            get
            {
                return new MvxCommand(PerformCurrentStep);
            }
        }

        /// <summary>
        /// Preparation and CleanProbe advance at once. The measuring steps only start sampling, and
        /// OnCalibrationPerformedInProbe advances them later. Result restarts the wizard.
        /// </summary>
        private void PerformCurrentStep()
        {
            switch (CurrentStep)
            {
                case PhCalibrationStep.Preparation:
                    PerformPreparationStep();
                    break;
                case PhCalibrationStep.MeasureFirstPh:
                    PerformMeasureFirstPhStep();
                    break;
                case PhCalibrationStep.CleanProbe:
                    PerformCleanProbeStep();
                    break;
                case PhCalibrationStep.MeasureSecondPh:
                    PerformMeasureSecondPhStep();
                    break;
                case PhCalibrationStep.Result:
                    PerformResultStep();
                    break;
                default:
                    break;
            }
        }

        public IMvxCommand GoToPreviousStepCommand
        {
            get
            {
                return new MvxCommand(GoToPreviousStep);
            }
        }

        private void GoToPreviousStep()
        {
            // Maps each step to its predecessor. Preparation maps to itself, so going back from
            // the first step does nothing.
            var previousStep = CurrentStep switch
            {
                PhCalibrationStep.Preparation => PhCalibrationStep.Preparation,
                PhCalibrationStep.MeasureFirstPh => PhCalibrationStep.Preparation,
                PhCalibrationStep.CleanProbe => PhCalibrationStep.MeasureFirstPh,
                PhCalibrationStep.MeasureSecondPh => PhCalibrationStep.CleanProbe,
                PhCalibrationStep.Result => PhCalibrationStep.MeasureSecondPh,
                _ => CurrentStep,
            };

            // Skips the assignment when nothing changes, so the setter does not recompute the
            // navigation flags needlessly.
            if (previousStep != CurrentStep)
            {
                CurrentStep = previousStep;
            }
        }

        public IMvxCommand CancelCalibrationCommand
        {
            get
            {
                return new MvxCommand(CancelCalibration);
            }
        }

        private void CancelCalibration()
        {
            // Setting the flag first lets the loop in PerformMeasurements exit and close the busy
            // dialog. The awaiting measuring step then returns false.
            _isCalibrationCancelled = true;
            UnsubscribeFromPhWrapperEvents();
            _phWrapper.StopMeasurement();

            // Only the list for the step being measured is cleared; readings from the other buffer
            // are kept.
            switch (CurrentStep)
            {
                case PhCalibrationStep.MeasureFirstPh:
                    _firstMeasurements.Clear();
                    break;
                case PhCalibrationStep.MeasureSecondPh:
                    _secondMeasurements.Clear();
                    break;
                default:
                    break;
            }
        }

        public IMvxCommand ResetCommand
        {
            get
            {
                return new MvxCommand(Reset);
            }
        }

        /// <summary>
        /// Returns to Preparation and clears both step flags, completion and the result. The
        /// reference values, the range values and _originalFirstPhReferenceValue are kept.
        /// </summary>
        private void Reset()
        {
            _isFirstStepComplete = false;
            _isSecondStepComplete = false;
            IsComplete = false;
            CurrentStep = PhCalibrationStep.Preparation;
            CalibrationResult = CalibrationResult.Failed;
            _firstMeasurements.Clear();
            _secondMeasurements.Clear();
        }

        public IMvxCommand AddFirstPhReferenceValueCommand
        {
            get
            {
                return new MvxCommand(AddFirstPhReferenceValue);
            }
        }

        private void AddFirstPhReferenceValue()
        {
            // Moves in steps of 0.01, and the setter's clamp stops it at 4.5. The same holds for
            // the other three adjust commands, at their own limits.
            FirstPhReferenceValue += 0.01;
        }

        public IMvxCommand SubtractFirstPhReferenceValueCommand
        {
            get
            {
                return new MvxCommand(SubtractFirstPhReferenceValue);
            }
        }

        private void SubtractFirstPhReferenceValue()
        {
            FirstPhReferenceValue -= 0.01;
        }

        public IMvxCommand AddSecondPhReferenceValueCommand
        {
            get
            {
                return new MvxCommand(AddSecondPhReferenceValue);
            }
        }

        private void AddSecondPhReferenceValue()
        {
            SecondPhReferenceValue += 0.01;
        }

        public IMvxCommand SubtractSecondPhReferenceValueCommand
        {
            get
            {
                return new MvxCommand(SubtractSecondPhReferenceValue);
            }
        }

        private void SubtractSecondPhReferenceValue()
        {
            SecondPhReferenceValue -= 0.01;
        }

        public PhCalibrationViewModel(IMvxNavigationService navigationService)
        {
            // The navigation service is the only injected dependency; the other services come from
            // the IoC container in Prepare.
            if (navigationService == null) throw new ArgumentNullException(nameof(navigationService));
            _navigationService = navigationService;
        }

        /// <summary>
        /// Filled by OnMeasurementPerformedInProbe according to CurrentStep, and counted by
        /// PerformMeasurements to decide when sampling is done.
        /// </summary>
        private List<double> _firstMeasurements = new List<double>();
        private List<double> _secondMeasurements = new List<double>();

        public override void Prepare()
        {
            _settingsService = Mvx.IoCProvider.Resolve<ISettingsService>();
            _notificationService = Mvx.IoCProvider.Resolve<INotificationService>();
            _dialogService = Mvx.IoCProvider.Resolve<ISCSDialogService>();
            _deviceManager = Mvx.IoCProvider.Resolve<DeviceManager>();
            IsRescueMode = false;
            CanGoBack = false;
            CanGoNext = true;

            // Lists every PhCalibrationStep value in the enum's declaration order.
            AllSteps = Enum.GetValues(typeof(PhCalibrationStep)).OfType<PhCalibrationStep>().ToList();
            FirstPhReferenceValue = 4.01;
            SecondPhReferenceValue = 7.00;

            // Both ranges must exist before the next two lines, which index their bands.
            InitializeOffsetRange();
            InitializeGainRange();

            // The indexes match the three offset bands and four gain bands built above, so adding
            // or removing a band means changing these constructors.
            OffsetValueRange = new InterpretationValueTripleRangeViewModel(OffsetRange.Ranges[0], OffsetRange.Ranges[1], OffsetRange.Ranges[2]);
            GainValueRange = new InterpretationValueQuadRangeViewModel(GainRange.Ranges[0], GainRange.Ranges[1], GainRange.Ranges[2], GainRange.Ranges[3]);
        }

        public override Task Initialize()
        {
            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Fetched each time the view appears. Without a probe the user is sent back to the
            // device manager; otherwise the probe is put in sample mode.
            _phWrapper = _deviceManager.GetConnectedPhDevice();
            if (_phWrapper == null)
            {
                _navigationService.Navigate<DeviceManagerViewModel>();
            }
            else
            {
                _phWrapper.CurrentMeasurementMode = ProbeMeasurementMode.Sample;
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            // Applies when the first buffer was written and the second was not. The probe then
            // gets the last raw first-buffer reading if there is one, or else the first reference
            // value.
            if (!_isSecondStepComplete && _isFirstStepComplete)
            {
                if (_originalFirstPhReferenceValue.HasValue)
                {
                    _phWrapper.WriteCheckCalDataToProbe(_originalFirstPhReferenceValue.Value);
                }
                else
                {
                    _phWrapper.WriteCheckCalDataToProbe(FirstPhReferenceValue);
                }
            }

            if (_phWrapper != null)
            {
                _phWrapper.CurrentMeasurementMode = ProbeMeasurementMode.Stopped;
            }

            // Runs on every disappearance, matching the ActivateMpaDevice call at the start of
            // each measuring step.
            _deviceManager.DeactivateMpaDevice();
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
        }

        /// <summary>
        /// Back is allowed only on the two measuring steps, so a written first buffer or a final
        /// result cannot be stepped back over. CanGoNext is true for every step.
        /// </summary>
        private void UpdateNavigationConditions()
        {
            switch (CurrentStep)
            {
                case PhCalibrationStep.Preparation:
                    CanGoBack = false;
                    break;
                case PhCalibrationStep.MeasureFirstPh:
                    CanGoBack = true;
                    break;
                case PhCalibrationStep.CleanProbe:
                    CanGoBack = false;
                    break;
                case PhCalibrationStep.MeasureSecondPh:
                    CanGoBack = true;
                    break;
                case PhCalibrationStep.Result:
                    CanGoBack = false;
                    break;
                default:
                    CanGoBack = true;
                    break;
            }

            switch (CurrentStep)
            {
                case PhCalibrationStep.Preparation:
                    CanGoNext = true;
                    break;
                case PhCalibrationStep.MeasureFirstPh:
                    CanGoNext = true;
                    break;
                case PhCalibrationStep.CleanProbe:
                    CanGoNext = true;
                    break;
                case PhCalibrationStep.MeasureSecondPh:
                    CanGoNext = true;
                    break;
                case PhCalibrationStep.Result:
                    CanGoNext = true;
                    break;
                default:
                    CanGoNext = true;
                    break;
            }
        }

        private void InitializeOffsetRange()
        {
            // Offset bands: -70 to -35 Failed, -35 to 35 Success and 35 to 70 Failed. For example,
            // an offset of 20 lands in Success and 50 lands in Failed. Success is marked as the
            // ideal value, at the middle position.
            var offsetRange = new MeasurementInterpretationRange(new List<InterpretationValueRange>()
            {
                new InterpretationValueRange<CalibrationResult>(-70, -35, CalibrationResult.Failed, PH_MIN_STEP_SIZE),
                new InterpretationValueRange<CalibrationResult>(-35, 35, CalibrationResult.Success, PH_MIN_STEP_SIZE),
                new InterpretationValueRange<CalibrationResult>(35, 70, CalibrationResult.Failed, PH_MIN_STEP_SIZE)
            },
            PhCalibrationResult.Offset, PhysicalMeasurePoint.Undefined, CalibrationResult.Success, IdealInterpretationPosition.Mid);

            OffsetRange = new MeasurementInterpretationRangeViewModel(offsetRange);
            // Each time the offset's interpretation changes, CalibrationResult is recomputed.
            OffsetRange.CurrentInterpretationChanged += OnValueInterpretationsChanged;
        }

        private void InitializeGainRange()
        {
            // Gain bands: 46 to 49 Failed, 49 to 52 Warning, 52 to 64 Success and 64 to 68 Failed.
            // For example, a gain of 50 gives Warning and 58 gives Success.
            var gainRange = new MeasurementInterpretationRange(new List<InterpretationValueRange>()
            {
                new InterpretationValueRange<CalibrationResult>(46, 49, CalibrationResult.Failed, PH_MIN_STEP_SIZE),
                new InterpretationValueRange<CalibrationResult>(49, 52, CalibrationResult.Warning, PH_MIN_STEP_SIZE),
                new InterpretationValueRange<CalibrationResult>(52, 64, CalibrationResult.Success, PH_MIN_STEP_SIZE),
                new InterpretationValueRange<CalibrationResult>(64, 68, CalibrationResult.Failed, PH_MIN_STEP_SIZE)
            },
            PhCalibrationResult.Gain, PhysicalMeasurePoint.Undefined, CalibrationResult.Success, IdealInterpretationPosition.Mid);

            GainRange = new MeasurementInterpretationRangeViewModel(gainRange);
            GainRange.CurrentInterpretationChanged += OnValueInterpretationsChanged;
        }

        private void OnValueInterpretationsChanged(object sender, EventArgs eventArgs)
        {
            CalibrationResult = DetermineCalibrationResultFromInterpretations();
        }

        /// <summary>
        /// Any Failed band wins. A Success offset combined with a Warning gain gives Warning, and
        /// both Success gives Success. Any other combination, such as an offset with no
        /// interpretation yet, falls through to Failed. For example, offset 10 with gain 50 gives
        /// Success plus Warning, so the result is Warning.
        /// </summary>
        private CalibrationResult DetermineCalibrationResultFromInterpretations()
        {
            if (OffsetRange.CurrentInterpretation is CalibrationResult.Failed ||
                GainRange.CurrentInterpretation is CalibrationResult.Failed)
            {
                return CalibrationResult.Failed;
            }

            if (OffsetRange.CurrentInterpretation is CalibrationResult.Success)
            {
                if (GainRange.CurrentInterpretation is CalibrationResult.Warning)
                {
                    return CalibrationResult.Warning;
                }

                if (GainRange.CurrentInterpretation is CalibrationResult.Success)
                {
                    return CalibrationResult.Success;
                }
            }

            return CalibrationResult.Failed;
        }

        private void PerformPreparationStep()
        {
            CurrentStep = PhCalibrationStep.MeasureFirstPh;
        }

        private async void PerformMeasureFirstPhStep()
        {
            // The flag records only that the reference was written. The step advances later, when
            // the probe raises its calibration event.
            _isFirstStepComplete = await PerformMeasurementsAndWriteCheckCalDataToProbe(_firstMeasurements, FirstPhReferenceValue, 30);
        }

        private void PerformCleanProbeStep()
        {
            CurrentStep = PhCalibrationStep.MeasureSecondPh;
        }

        private async void PerformMeasureSecondPhStep()
        {
            // Same flow as the first buffer, but with the second reading list and the second
            // reference value.
            _isSecondStepComplete = await PerformMeasurementsAndWriteCheckCalDataToProbe(_secondMeasurements, SecondPhReferenceValue, 30);
        }

        /// <summary>
        /// Clears old readings and activates the device. Outside rescue mode it also subscribes to
        /// the probe's events, starts sampling, shows a cancellable busy dialog and waits until
        /// enough readings arrive. On cancel it returns false and clears the flag;
        /// CancelCalibration has already unsubscribed and stopped the probe. Otherwise it
        /// unsubscribes and stops the probe itself.
        /// </summary>
        private async Task<bool> PerformMeasurementsAndWriteCheckCalDataToProbe(List<double> measurements, double refPhValue, int amountMeasurements)
        {
            measurements.Clear();

            _deviceManager.ActivateMpaDevice();

            if (!IsRescueMode)
            {
                SubscribeToPhWrapperEvents();

                _phWrapper.StartMeasurement();

                _dialogService.ShowBusyDialog(UIText.Label_Calibrating, CalibrationText.Text_PhCalibration_KeepProbeInSolution, 0, CancelCalibrationCommand);

                await PerformMeasurements(measurements, amountMeasurements);

                if (_isCalibrationCancelled)
                {
                    _isCalibrationCancelled = false;
                    return false;
                }

                UnsubscribeFromPhWrapperEvents();

                _phWrapper.StopMeasurement();
            }

            // Subscribed before the write, so a calibration event raised in reply is not missed.
            // The handler removes itself after one event.
            _phWrapper.CalibrationEvent += OnCalibrationPerformedInProbe;

            _phWrapper.WriteCheckCalDataToProbe(refPhValue);

            // True means the reference value was sent, not that the probe accepted the
            // calibration.
            return true;
        }

        private Task PerformMeasurements(List<double> measurements, int amountMeasurements)
        {
            // Loops on a thread-pool thread until the reading count reaches the target or the
            // cancel flag is set. Either way it closes the busy dialog.
            return Task.Run(() =>
            {
                while (!_isCalibrationCancelled)
                {
                    // Reports the progress fraction: with 15 of 30 readings it sends 1 / 30 * 15 =
                    // 0.5.
                    _dialogService.UpdateBusyDialogProgress(((double)1 / amountMeasurements * measurements.Count));

                    if (measurements.Count >= amountMeasurements)
                    {
                        break;
                    }
                }

                _dialogService.CloseBusyDialog();
            });
        }

        private void PerformResultStep()
        {
            // Acting on the Result step starts a new calibration from Preparation.
            Reset();
        }

        private void OnCalibrationPerformedInProbe(object? sender, PH905CalibrationEventArgs eventArgs)
        {
            // Unsubscribes first, so each write to the probe is handled once. Events that arrive
            // on any other step are ignored.
            _phWrapper.CalibrationEvent -= OnCalibrationPerformedInProbe;
            if (CurrentStep == PhCalibrationStep.MeasureFirstPh)
            {
                CurrentStep = PhCalibrationStep.CleanProbe;
            }
            else if (CurrentStep == PhCalibrationStep.MeasureSecondPh)
            {
                // Only the second buffer's event carries the offset and gain that are judged. The
                // first buffer's event just moves the wizard to cleaning.
                SetResultValues(eventArgs.Offset, eventArgs.Gain);
                CurrentStep = PhCalibrationStep.Result;
            }
        }

        /// <summary>
        /// Setting both range values can raise their change events and so update CalibrationResult.
        /// StoreCalibrationInfoForProbe runs after both calls and saves whatever result they left.
        /// </summary>
        private void SetResultValues(double offset, double gain)
        {
            OffsetRange.SetValue(offset);
            GainRange.SetValue(gain);
            IsComplete = true;
            StoreCalibrationInfoForProbe();
        }

        private void StoreCalibrationInfoForProbe()
        {
            // If the setting is missing or not a List<CalibrationInfo>, the cast gives null and a
            // new list with only this probe's entry is saved.
            var calibrationInfos = _settingsService.GetSetting(Setting.PhCalibrationResults) as List<CalibrationInfo>;

            if (calibrationInfos != null)
            {
                var newCalibrationInfo = new CalibrationInfo
                {
                    CalibrationTime = DateTime.Now,
                    DeviceSerialNumber = _phWrapper.SerialNumber,
                    CalibrationResult = CalibrationResult
                };

                // Keeps one entry per serial number by removing the first existing match before
                // appending the new one, which records the current local time.
                var oldCalibrationInfo = calibrationInfos.Where(ci => ci.DeviceSerialNumber == _phWrapper.SerialNumber).FirstOrDefault();

                if (oldCalibrationInfo != null)
                {
                    calibrationInfos.Remove(oldCalibrationInfo);
                }

                calibrationInfos.Add(newCalibrationInfo);

                // The modified list is written back, so the stored setting gets the new entry.
                _settingsService.SetSetting(Setting.PhCalibrationResults, calibrationInfos);
            }
            else
            {
                var newCalibrationInfos = new List<CalibrationInfo>();

                var newCalibrationInfo = new CalibrationInfo
                {
                    CalibrationTime = DateTime.Now,
                    DeviceSerialNumber = _phWrapper.SerialNumber,
                    CalibrationResult = CalibrationResult
                };

                newCalibrationInfos.Add(newCalibrationInfo);

                _settingsService.SetSetting(Setting.PhCalibrationResults, newCalibrationInfos);
            }
        }

        /// <summary>
        /// Readings are filed by CurrentStep; readings on any other step are dropped. From the 11th
        /// reading on, every reading rechecks that the average is within 0.5 pH of the reference.
        /// For example, with reference 4.01 and an average of 5.2, 5.2 is above 4.51, so sampling
        /// stops and the user is asked to confirm the solution.
        /// </summary>
        private async void OnMeasurementPerformedInProbe(object sender, PH905MeasurementEventArgs eventArgs)
        {
            List<double> measurements;
            switch (CurrentStep)
            {
                case PhCalibrationStep.MeasureFirstPh:
                    measurements = _firstMeasurements;
                    break;
                case PhCalibrationStep.MeasureSecondPh:
                    measurements = _secondMeasurements;
                    break;
                default:
                    return;
            }

            // The check needs more than 10 stored readings, so a few early outliers do not trigger
            // the dialog.
            if (measurements.Count > 10)
            {
                double refPh;
                switch (CurrentStep)
                {
                    case PhCalibrationStep.MeasureFirstPh:
                        refPh = FirstPhReferenceValue;
                        break;
                    case PhCalibrationStep.MeasureSecondPh:
                        refPh = SecondPhReferenceValue;
                        break;
                    default:
                        return;
                }

                var average = measurements.Average();

                if (average < refPh - 0.5 || average > refPh + 0.5)
                {
                    _phWrapper.StopMeasurement();

                    // Shows the reference to two decimals. Yes clears the readings and restarts
                    // sampling; No cancels the whole measuring step.
                    if (await DialogHelper.PerformYesNoDialogAsync(string.Format(CalibrationText.FormatText_PhCalibration_RightSolution, refPh.ToString("F2"))))
                    {
                        measurements.Clear();
                        _phWrapper.StartMeasurement();
                    }
                    else
                    {
                        CancelCalibration();
                    }
                }
            }

            // This keeps the latest raw first-buffer reading. ViewDisappearing writes it to the probe if the
            // user leaves after the first buffer but before the second.
            if (measurements == _firstMeasurements)
            {
                _originalFirstPhReferenceValue = eventArgs.MeasuredSample.PHValue;
            }
            // Appended after the check, so the reading just received is not part of the average it
            // is checked against. It is also appended after a restart or a cancel.
            measurements.Add(eventArgs.MeasuredSample.PHValue);
        }

        /// <summary>
        /// Subscribe and unsubscribe must stay paired, because adding the same handler twice with
        /// += registers it twice.
        /// </summary>
        private void SubscribeToPhWrapperEvents()
        {
            if (_phWrapper != null)
            {
                _phWrapper.MeasurementEvent += OnMeasurementPerformedInProbe;
                _phWrapper.ErrorEvent += OnErrorOccured;
            }
        }

        /// <summary>
        /// Called from both the cancel path and the success path; removing a handler that is not
        /// registered has no effect.
        /// </summary>
        private void UnsubscribeFromPhWrapperEvents()
        {
            if (_phWrapper != null)
            {
                _phWrapper.MeasurementEvent -= OnMeasurementPerformedInProbe;

                _phWrapper.ErrorEvent -= OnErrorOccured;
            }
        }

        private void OnErrorOccured(object? sender, ProbeErrorEventArgsBase eventArgs)
        {
        }
    }
}

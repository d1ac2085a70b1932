/*
 * Records sebum readings for a free analysis take from the SM815 probe and from an optional MDS
 * device's OilMeasurement event. The device event is attached only while measurement is active.
 * Probe readings arrive as a timed sequence: a start event, one tick per countdown step, then an
 * end event. During this sequence a busy dialog shows a two-phase countdown: the configured
 * SebumTimer, followed by a fixed 20-step final phase. A sample is stored only if the reed switch
 * is active at the end and the current point holds fewer than 10 readings.
 */
using JALDATIX.ProbeFramework.Definitions.EventArgs.ProbeMeasurementEventArgs;
using JALDATIX.ProbeFramework.Definitions.Enums;
using JALDATIX.ProbeFramework.Serializables.ProbeSamples;
using JALDATIX.ProbeFramework.Serializables.ProbeWrapper;
using JALDATIX.Standard.Services;
using JALDATIX.Standard.Mvx.ViewModels;
using MvvmCross;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.DataModel.Serializables.Settings;
using CALLAREL.Standard.Containers;
using CALLAREL.Standard.Device;
using CALLAREL.Standard.Helpers;
using CALLAREL.Standard.Services;
using CALLAREL.Localization;

namespace CALLAREL.Standard.ViewModels.Entities.Take
{
    public class SebumFreeAnalysisETakeViewModel : ProbeSingleSkinAnalysisETakeViewModelBase<SM815Wrapper, BasicAnalysisValueContainer>
    {
        /// <summary>
        /// Null when no device is supplied; both subscription methods check it.
        /// </summary>
        private readonly MDSDevice _mdsDevice;

        /// <summary>
        /// Set when OverallCountdown reaches 20 and cleared on MeasurementEnded. It decides whether
        /// the seconds text goes to the dialog title or to its subtext.
        /// </summary>
        private bool _isFinalPhase;

        /// <summary>
        /// Starts at SebumTimer plus 20 and counts both phases, so it reaching 20 marks the switch
        /// to the final phase.
        /// </summary>
        private uint _overallCountdown;

        /// <summary>
        /// Length of the current phase, used as the progress denominator: SebumTimer at first, then
        /// 20.
        /// </summary>
        private uint _currentCountdown;

        /// <summary>
        /// Steps left in the current phase; reset to 20 when the final phase begins.
        /// </summary>
        private uint _countdown;

        public override SkinAnalysisType SkinAnalysisType => SkinAnalysisType.Sebum;

        public override bool AnalysisComplete => AnyMeasurePointPopulated;

        /// <summary>
        /// Bindable through SetProperty, which raises a change notification only when the value
        /// differs.
        /// </summary>
        public uint OverallCountdown
        {
            get
            {
                return _overallCountdown;
            }
            set
            {
                SetProperty(ref _overallCountdown, value);
            }
        }

        public uint CurrentCountdown
        {
            get
            {
                return _currentCountdown;
            }
            set
            {
                SetProperty(ref _currentCountdown, value);
            }
        }

        public uint Countdown
        {
            get
            {
                return _countdown;
            }
            set
            {
                SetProperty(ref _countdown, value);
            }
        }

        /// <summary>
        /// The MDS device and the countdown state are independent: device readings skip the timed
        /// sequence and the 10-reading limit below.
        /// </summary>
        public SebumFreeAnalysisETakeViewModel(SebumAnalysisETake eTake, AgeGroup ageGroup, SM815Wrapper wrapper = null, MDSDevice mdsDevice = null, MeasurementTcpClient mds3k = null)
            : base(eTake, ageGroup, wrapper, mds3k)
        {
            _mdsDevice = mdsDevice;
        }

        protected override void HandleMeasurementActivated()
        {
            base.HandleMeasurementActivated();
            if (_mdsDevice is not null)
            {
                _mdsDevice.OilMeasurement += HandleOilMeasurement;
            }
        }

        protected override void HandleMeasurementDeactivated()
        {
            base.HandleMeasurementDeactivated();
            if (_mdsDevice is not null)
            {
                _mdsDevice.OilMeasurement -= HandleOilMeasurement;
            }
        }

        /// <summary>
        /// Appends the device value directly, bypassing the dialog and the reedswitch check.
        /// </summary>
        private void HandleOilMeasurement(object? sender, MDSMeasurementEventArgs e)
        {
            AppendAnalysisValueToCurrentMeasurePointGeneric(new BasicAnalysisValueContainer(e.Value));
        }

        /// <summary>
        /// Handles only SM815 args, and does so without calling the base implementation; other
        /// advanced args are ignored here.
        /// </summary>
        protected override void HandleAdvancedProbeWrapperMeasurementEvent(AdvancedProbeMeasurementEventArgsBase eventArgs)
        {
            if (eventArgs is SM815MeasurementEventArgs sM815MeasurementEventArgs)
            {
                ISCSDialogService iCALLARELDialogService = Mvx.IoCProvider.Resolve<ISCSDialogService>();
                switch (sM815MeasurementEventArgs.MeasurementEventType)
                {
                case AdvancedProbeMeasurementEventType.MeasurementStarted:
                {
                    // Settings are reloaded on every start, so a changed SebumTimer applies from
                    // the next measurement.
                    DeviceSettings deviceSettings = SettingsHelper.LoadApplicationSetting<DeviceSettings>();
                    CurrentCountdown = deviceSettings.SebumTimer;
                    Countdown = deviceSettings.SebumTimer;
                    OverallCountdown = deviceSettings.SebumTimer + 20;
                    string secondsRemainingText = string.Format(StatusMessages.FormatText_SecondsRemaining, Countdown);
                    iCALLARELDialogService.ShowBusyDialog(secondsRemainingText, StatusMessages.Text_SebumMeasurementPerform, 0.0);
                    break;
                }
                // Example with SebumTimer 30: overall runs 50 to 20 over 30 ticks while Countdown
                // goes 30 to 0, progress climbing 1/30 per tick. On the 30th tick both counters
                // reset to 20, so progress drops back to 0 and the title switches to the end text.
                case AdvancedProbeMeasurementEventType.MeasurementTick:
                {
                    Countdown--;
                    OverallCountdown--;
                    if (OverallCountdown == 20)
                    {
                        _isFinalPhase = true;
                        Countdown = 20u;
                        CurrentCountdown = 20u;
                        iCALLARELDialogService.UpdateBusyDialogTitle(StatusMessages.Text_SebumMeasurementEnd);
                    }
                    // Progress is the fraction of the current phase elapsed: with CurrentCountdown
                    // 20 and Countdown 15 it is 5/20 = 0.25.
                    iCALLARELDialogService.UpdateBusyDialogProgress(1.0 / CurrentCountdown * (CurrentCountdown - Countdown));
                    string text = string.Format(StatusMessages.FormatText_SecondsRemaining, Countdown);
                    if (_isFinalPhase)
                    {
                        iCALLARELDialogService.UpdateBusyDialogSubtext(text);
                    }
                    else
                    {
                        iCALLARELDialogService.UpdateBusyDialogTitle(text);
                    }
                    break;
                }
                // Cleared first so the next measurement starts in the first phase whatever the
                // outcome.
                case AdvancedProbeMeasurementEventType.MeasurementEnded:
                {
                    _isFinalPhase = false;
                    // An inactive reed switch at the end means no reading is stored: a warning is
                    // shown and the dialog closed.
                    if (!eventArgs.ProbeState.isReedswitchActiv)
                    {
                        string message = StatusMessages.Text_CountdownTimedOut + StringResources.MessageSeparator() + StatusMessages.Text_PleaseTryAgain;
                        Mvx.IoCProvider.Resolve<INotificationService>().ShowNotification(NotificationSeverity.Warning, message);
                        iCALLARELDialogService.CloseBusyDialog();
                    }
                    else
                    {
                        // At 10 readings the sample is not stored and the busy dialog is closed
                        // before the break.
                        if (CurrentMeasurePoint.NumberOfMeasurements >= 10)
                        {
                            string maxReachedMessage = string.Format(StatusMessages.FormatText_ReachedMaxNumber, 10, UIText.Label_Measurements);
                            Mvx.IoCProvider.Resolve<INotificationService>().ShowNotification(NotificationSeverity.Info, maxReachedMessage);
                            iCALLARELDialogService.CloseBusyDialog();
                            break;
                        }
                        SM815Sample? measuredSample = sM815MeasurementEventArgs.MeasuredSample;
                        // A null sample stores nothing, but the dialog is still closed below.
                        if (measuredSample is not null)
                        {
                            AppendAnalysisValueToCurrentMeasurePointGeneric(new BasicAnalysisValueContainer(measuredSample.Sebum));
                        }
                        iCALLARELDialogService.CloseBusyDialog();
                    }
                    break;
                }
                }
            }
        }

        /// <summary>
        /// Range comes from the probe sebum interpretation for the age group and physical point.
        /// </summary>
        protected override SingleValueMeasurePoint CreateMeasurePoint(AgeGroup ageGroup, PhysicalMeasurePoint physicalMeasurePoint, PhysicalMeasurePoint? visualMeasurePoint = null)
        {
            MeasurementInterpretationRange requiredInterpretation = InterpretationsHelper.GetInterpretation(InterpretationCategory.Probe, SkinTypeInterpretation.Sebum, ageGroup, physicalMeasurePoint);
            return new SingleValueMeasurePoint(SkinAnalysisType, requiredInterpretation, physicalMeasurePoint, visualMeasurePoint);
        }

        /// <summary>
        /// A value with no current measure point is silently dropped.
        /// </summary>
        public override void AppendAnalysisValueToCurrentMeasurePoint(BasicAnalysisValueContainer newAnalysisValue)
        {
            if (base.CurrentMeasurePoint != null)
            {
                base.CurrentMeasurePoint.AppendValue(newAnalysisValue.Value);
            }
        }
    }
}
